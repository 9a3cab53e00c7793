/*
 * Runs an endlessly wrapping carousel of panels that are tracked by integer positions. Start
 * spreads the panels over positions centred on zero. Each move shifts the current position, and on
 * reaching an end it carries the far-end panel across to the near end. Premium players also get
 * the premium button hidden and the thanks shelf shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarouselController : MonoBehaviour {
    public delegate void ChangeEvent(int delta);

    public event ChangeEvent OnPanelChange;

    public int _currentPanel = 0;
    public CarouselPanel[] panels;
    public float panelWidth = 500f;

    public Button PremiumButton;
    public GameObject ThanksShelf;

    /// <summary>
    /// The lowest position across all panels and the current one; Max is the matching highest.
    /// </summary>
    private int Min
    {
        get {
            int min = _currentPanel;

            foreach (CarouselPanel panel in panels)
                min = Mathf.Min(min, panel.Position);

            return min;
        }
    }

    private int Max
    {
        get
        {
            int max = _currentPanel;

            foreach (CarouselPanel panel in panels)
                max = Mathf.Max(max, panel.Position);

            return max;
        }
    }

    private CarouselPanel GetPanelAtPosition(int p)
    {
        foreach (CarouselPanel panel in panels)
            if (panel.Position == p)
                return panel;

        return new CarouselPanel();
    }

    // Use this for initialization
    void Start ()
    {
        // Uses integer division: 5 panels get positions -2 to 2, and 4 panels get -2 to 1.
        int pos = -Mathf.FloorToInt(panels.Length / 2);

        if (PlayerState.Instance.Premium)
        {
            DisablePremiumButton();
        }


        foreach (CarouselPanel panel in panels)
        {
            panel.Width = panelWidth;
            panel.Position = pos;
            pos++;
        }

        // Checks again after 3 seconds, so premium status that is set after Start still hides the
        // button.
        Invoke("DisablePremiumButton", 3f);
    }

    public void DisablePremiumButton()
    {
        if (!PlayerState.Instance.Premium)
            return;

        ThanksShelf.SetActive(true);
        PremiumButton.enabled = false;
        var img = PremiumButton.GetComponent<Image>();
        var c = img.color;
        c.a = 0;
        img.color = c;
    }

    // Update is called once per frame
    void Update () {

        
    }

    public void MoveLeft()
    {
        _currentPanel--;
        RearrangePanels();
        // OnPanelChange is raised without a null check, so it needs a subscriber before any move.
        OnPanelChange(-1);
    }

    public void MoveRight()
    {
        _currentPanel++;
        RearrangePanels();
        OnPanelChange(1);
    }

    void RearrangePanels()
    {
        // With panels at -1, 0 and 1 and current at 0, MoveLeft makes current -1, which equals
        // Min, so the panel at 1 is moved to -2.
        if (_currentPanel == Min)
        {
            GetPanelAtPosition(Max).Reposition(_currentPanel - 1);
        }
        else if (_currentPanel == Max)
        {
            GetPanelAtPosition(Min).Reposition(_currentPanel + 1);
        }
    }
}
