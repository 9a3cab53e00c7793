/*
 * Gives a background layer parallax: each TrackForeground call moves it by the virtual screen's
 * displacement since the previous call, scaled by paralaxRatio. With a ratio of 0.5, a 100-unit
 * screen move shifts the layer by 50.
 */
using UnityEngine;

public class BackgroundLayer : MonoBehaviour
{
    public float paralaxRatio;
    public bool activated;

    private Vector3 PreviousVirtualScreenOffset;
    // Use this for initialization
    void Start ()
    {
        GameObject virtualScreenSpace = ScreenNavigator.VirtualSpace;
        PreviousVirtualScreenOffset = virtualScreenSpace.GetComponent<RectTransform>().position;
        
    }

    public void TrackForeground()
    {
        GameObject virtualScreenSpace = ScreenNavigator.VirtualSpace;
        Vector3 CurrentVirtualScreenOffset = virtualScreenSpace.GetComponent<RectTransform>().position;

        RectTransform rt = GetComponent<RectTransform>();
        if (activated)
        {
            rt.position += (CurrentVirtualScreenOffset - PreviousVirtualScreenOffset) * paralaxRatio;
        }

        // This runs even while the layer is deactivated, so turning activated on later does not
        // replay the movement that happened in the meantime.
        PreviousVirtualScreenOffset = CurrentVirtualScreenOffset;

    }

}
