using UnityEngine;
using UnityEngine.UI;

public class VolumeSlider : MonoBehaviour
{
    public Slider SliderElement;

    // Start is called before the first frame update
    void Start()
    {
        // Initialises the slider from the saved volume once, when it starts.
        SliderElement.value = PlayerState.Instance.Volume;
    }
}
