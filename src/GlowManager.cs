using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This handles making an image glow or not glow... The glow effect is produced by modulating the alpha of the image, over the RGB of the image
/// Eg the image will turn all the way transparent at some point, but RGB will stay the same.
/// </summary>
public class GlowManager : MonoBehaviour
{
    public Image[] GlowableImages;
    public Color GlowColor;

    /// <summary>
    /// At 0.36 cycles per second one full pulse takes about 2.8 seconds.
    /// </summary>
    public float CyclesPerSecond = 0.36f;
    public float AlphaMin = 0.36f;

    private float _startTime;
    private bool _isGlowing;
    public bool IsGlowing
    {
        get
        {
            return _isGlowing;
        }
        set
        {
            // The phase restarts only on a real change, so setting the same value again does not
            // jump the pulse.
            if (_isGlowing != value)
            {
                _isGlowing = value;
                _startTime = Time.time;
            }
        }
    }
    void Start()
    {
        foreach (Image image in GlowableImages)
        {
            image.color = GlowColor;
        }
    }

    void Update()
    {
        // Clamped each frame so edits in the inspector stay within 0..1.
        AlphaMin = Mathf.Max(0, AlphaMin);
        AlphaMin = Mathf.Min(1.0f, AlphaMin);

        float timeSinceStart = Time.time - _startTime;
        float sinStep = timeSinceStart * Mathf.PI * 2.0f * CyclesPerSecond;

        //AlphaMin is the starting point and includes full possible range
        //r is the relative range
        float r = 1.0f - AlphaMin;

        //Sin is +/-1, so (Sin + 1) / 2 runs 0 to 1 across the relative range
        //AlphaMin has to be added back in
        float alpha = ((Mathf.Sin(sinStep) + 1.0f) * r / 2.0f + AlphaMin);

        foreach (Image image in GlowableImages)
        {
            Color color = image.color;
            // When not glowing the images are fully transparent but keep their RGB.
            color.a = IsGlowing ? alpha : 0.0f;
            image.color = color;
        }
    }
}
