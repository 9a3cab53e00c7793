/*
 * Singleton, set on enable, that shows the skins from an opened pack. Display fills tiles and
 * skins in pairs and then makes the canvas group visible and able to receive clicks.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PackContentsDisplayHelper: MonoBehaviour
{
	public static PackContentsDisplayHelper Instance;
	CanvasGroup _canvasGroup;
	public PackTile[] _displays;

	private void OnEnable()
	{
		Instance = this;
	}

	private void Start()
	{
		// Display uses this, so it depends on Start having run.
		_canvasGroup = GetComponent<CanvasGroup>();
	}

	private void Update()
	{

	}

	public void Display(Skin[] contents)
	{
		// Stops at the shorter array: with 5 tiles and 3 skins only the first 3 tiles change, and
		// the other 2 keep their earlier content.
		for (int i = 0; i < Mathf.Min(_displays.Length, contents.Length); i++)
		{
			_displays[i].DisplaySkin(contents[i]);
		}

		_canvasGroup.alpha = 1;
		_canvasGroup.blocksRaycasts = true;
	}
}
