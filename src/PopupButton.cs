/*
 * Fades a clicked image out over half a second, then fires OnClick and deactivates the object.
 * Reset brings it back active and fully opaque.
 */
using UnityEngine;
using UnityEngine.Events;

public class PopupButton : MonoBehaviour
{
    public UnityEvent OnClick;
    // Use this for initialization
    void Start()
    {
        fadeDurationInSeconds = 0.5f;
    }
    private float fadeDurationInSeconds;
    private float fadeStartTimeInSeconds;
    private bool isFadingOut;
    /// <summary>
    /// Clicks during a running fade are ignored, so the fade's start time stays fixed.
    /// </summary>
    void OnMouseDown()
    {
        if (isFadingOut == false)
        {
            fadeStartTimeInSeconds = Time.time;
            isFadingOut = true;
        }
    }
    // Update is called once per frame
    void Update()
    {
        UnityEngine.UI.Image img = gameObject.GetComponent<UnityEngine.UI.Image>();
        Color color = img.color;

        if (isFadingOut)
        {
            float secondsSinceStarted = Time.time - fadeStartTimeInSeconds;
            // This value is the remaining opacity: 0.2 seconds into the 0.5-second fade gives 1 -
            // 0.4 = 0.6.
            float percentageComplete = 1 - (secondsSinceStarted / fadeDurationInSeconds);
            // OnClick fires only once the fade has ended, not at the moment of the click.
            if (percentageComplete < 0)
            {
                isFadingOut = false;
                percentageComplete = 0;
                OnClick.Invoke();
                gameObject.SetActive(false);
            }
            color.a = percentageComplete;
            gameObject.GetComponent<UnityEngine.UI.Image>().color = color;
        }
    }

    internal void Reset()
    {
        gameObject.SetActive(true);

        var color = gameObject.GetComponent<UnityEngine.UI.Image>().color;
        color.a = 1;

        gameObject.GetComponent<UnityEngine.UI.Image>().color = color;
    }
}
