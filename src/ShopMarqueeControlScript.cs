/*
 * Draws one indicator dot per carousel panel and keeps the dot for the current panel lit. Start
 * spaces the dots apart, shifts the row so it is centered, subscribes Adjust to the carousel's
 * OnPanelChange and lights the starting dot. Adjust then moves the lit dot by each change,
 * wrapping through Filter.
 */
using UnityEngine;

public class ShopMarqueeControlScript : MonoBehaviour
{
    public CarouselController SourceCarousel;
    public Animator MarqueeDotPrefab;
    public float offset = 50;
    int _currentPosition;

    System.Collections.Generic.List<Animator> _dots = new System.Collections.Generic.List<Animator>();

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < SourceCarousel.panels.Length; i++)
        {
            var instance = Instantiate(MarqueeDotPrefab, this.transform);
            instance.transform.localPosition += new Vector3(offset * i, 0, 0);
            _dots.Add(instance);
        }

        // Offset so central dot is under the center of the screen
        int recenter = (_dots.Count - 1) / -2;
        // Integer division truncates toward zero. With five dots, 4 / -2 = -2 shifts the row 100
        // left at an offset of 50, putting the middle dot at 0. With four dots, the shift is -1,
        // so the dots sit at -50, 0, 50 and 100.
        this.transform.localPosition += new Vector3(recenter * offset, 0, 0);

        SourceCarousel.OnPanelChange += Adjust;
        // Starts on the second-to-last panel, which is index 3 for five panels.
        _currentPosition = SourceCarousel.panels.Length - 2;

        _dots[Filter(_currentPosition)].SetBool("active", true);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Adjust(int delta)
    {
        if (delta != 0)
        {
            _dots[Filter(_currentPosition)].SetBool("active", false);

            // The raw position grows without bounds, and Filter maps it back onto a dot.
            _currentPosition += delta;
            _dots[Filter(_currentPosition)].SetBool("active", true);
        }
    }

    /// <summary>
    /// Wraps any int into 0..panels-1: with five panels, -1 becomes 4 and 7 becomes 2.
    /// </summary>
    internal int Filter(int input)
    {
        while (input < 0)
            input += SourceCarousel.panels.Length;

        return input % SourceCarousel.panels.Length;
    }
}
