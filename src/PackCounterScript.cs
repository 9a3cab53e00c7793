/*
 * Shows and spends the player's pack count. Update rewrites the label every frame. OpenPack does
 * nothing while a pack animation is active and plays an error sound when no packs remain.
 * Otherwise it sets the shared CommonGameState flag, reports an analytics event, takes one pack,
 * opens it against all skins, shows the result and starts the animation. The flag is cleared five
 * seconds later, and until then HideOpenedPackDisplay does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;

public class PackCounterScript : MonoBehaviour
{
	public Text display;
	public SoundPlayer SFX;
	public Animator OpenedPackAnimator;
	public static PackCounterScript Instance;

	private void OnEnable()
	{
		Instance = this;
	}

	void Update()
	{
		display.text = DisplayPackNumber();
	}

	private string DisplayPackNumber()
	{	string packCountText = ""+PlayerState.Instance.PackCount;
		// A count of 99 shows "99"; any count from 100 up shows "99+".
		if(PlayerState.Instance.PackCount > 99)
		{	packCountText = "99+";
		}
		return packCountText;
	}

	public void AddPacks(int n)
	{
		PlayerState.Instance.PackCount += n;
	}

	public void OpenPack(Animator anim)
	{
		if (CommonGameState.Instance.PackOpenAnimationIsActive)
		{
			return;
		}
		if (PlayerState.Instance.PackCount <= 0)
		{	SFX.HandlePackError();
			return;
		}

		// Set before the pack is opened, so a repeat call in the same five seconds returns at the
		// first check.
		CommonGameState.Instance.PackOpenAnimationIsActive = true;

		AnalyticsEvent.Custom("pack_opened", new Dictionary<string, object> { { "collection_Size", PlayerState.Instance.Collection.Count } });

		PlayerState.Instance.PackCount--;
		var pack = PackHelper.OpenPack(SkinResource.Instance.AllSkins.ToArray(), PlayerState.Instance);
		PackContentsDisplayHelper.Instance.Display(pack);

		SFX.HandlePackOpening();
		// Invoke finds the method by its name string, so renaming MarkPackAnimationFinished stops
		// the flag from ever clearing.
		Invoke("MarkPackAnimationFinished", 5);

		anim.SetTrigger("playAnimation");
	}

	void MarkPackAnimationFinished()
	{
		CommonGameState.Instance.PackOpenAnimationIsActive = false;
	}

	public void HideOpenedPackDisplay()
	{
		if (CommonGameState.Instance.PackOpenAnimationIsActive)
		{	return;
		}
		OpenedPackAnimator.SetTrigger("fadeOut");
	}

	public void SimulateClick(Button buttonIcon)
	{
		// Sends a submit event to the button, which acts like a press through the EventSystem.
		ExecuteEvents.Execute(buttonIcon.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
	}
}
