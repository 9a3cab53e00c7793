/*
 * Plays a hint animation on the shop arrows every interval seconds while allowed, and pauses it
 * for disableTime seconds after a button is tapped. Start hooks child buttons not tagged "Ignore
 * Disable" to DoDisable, starts the loop and then clears _shouldAnimate. Nothing therefore plays
 * until ShouldAnimate(true) or another StartIdleAnimation call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class ShopMenuIdleAnimator : MonoBehaviour
{
    private bool _shouldAnimate;
    /// <summary>
    /// A counter rather than a flag, so overlapping pauses stack. Taps at 0 s and 5 s with
    /// disableTime 20 raise it to 2, and it only returns to 0 at 25 s.
    /// </summary>
    private int _disableCount = 0;

    public float interval = 3.0f;
    public float disableTime = 20.0f;

    public Animator LeftArrow;
    public Animator LeftBar;
    public Animator RightArrow;
    public Animator RightBar;
    public Animator SubMenu;

    // Use this for initialization
    void Start()
    {
        var buttons = this.GetComponentsInChildren<Button>();

        foreach (var button in buttons)
        {
            if (button.tag != "Ignore Disable")
            {
                button.onClick.AddListener(DoDisable);
            }
        }

        StartIdleAnimation();

        _shouldAnimate = false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ShouldAnimate(bool value)
    {
        _shouldAnimate = value;
    }

    /// <summary>
    /// Each call logs the event and starts another loop alongside any already running.
    /// </summary>
    public void StartIdleAnimation()
    {
        UnityEngine.Analytics.AnalyticsEvent.Custom("show_shoppingscreen", new System.Collections.Generic.Dictionary<string, object> { { "collection_Size", PlayerState.Instance.Collection.Count } });

        _shouldAnimate = true;
        StartCoroutine(IdleAnimation());
    }

    public void DoDisable()
    {
        StartCoroutine(DisableForPeriod());
    }

    IEnumerator IdleAnimation()
    {
        while (true)
        {
            // The check runs once per interval, so after a pause ends the hint can take up to
            // interval seconds to return.
            if (_shouldAnimate && _disableCount<=0)
            {
                LeftArrow.SetTrigger("left");
                LeftBar.SetTrigger("trigger");
                RightArrow.SetTrigger("right");
                RightBar.SetTrigger("trigger");
                SubMenu.SetTrigger("triggerRight");
            }
            yield return new WaitForSeconds(interval);
        }
    }

    IEnumerator DisableForPeriod()
    {
        _disableCount++;

        yield return new WaitForSeconds(disableTime);

        _disableCount--;
    }
}
