/*
 * Shows a details panel for one skin, fades it in and out, and lets the player mark the skin as
 * one of two favorites. Show fills the panel and starts a fade, and Update drives the running fade
 * each frame. The fade's finish handler sets blocksRaycasts, which Show and Hide read as the
 * visible state. Only one fade runs at a time, because both methods return early while _fader is
 * set. Favorite changes are written straight into PlayerState.Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PreviewScreen : MonoBehaviour
{
    public GameObject SkinName;
    public Text FamilyName;
    public TriangleWidget PreviewWidget;
    
    private CanvasGroup canvasGroup;

    private Skin PreviewSkin;
    private Animator animator;

    public Text FavoriteText;
    public Toggle FavoriteToggler;
    public Slider LevelDisplay;

    public TrianglePreviewGlowChangeScript GlowHightlight;

    // Use this for initialization
    void Start()
    {
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();

        animator = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame

    void Update()
    {
        // The local copy keeps the checked reference and the animated one the same, even when the
        // finish handler clears _fader during Animate.
        var fader = _fader;
        if (fader != null)
        {
            fader.Animate();
        }
    }

    public void Show(Skin skin)
    {
        if (_fader != null)
        {
            return;
        }

        CanvasGroup group = GetComponent<CanvasGroup>();
        // Raycast blocking set means the panel is already shown.
        if (group.blocksRaycasts)
        {
            return;
        }

        PopulatePreview(skin);

        _fader = new LinearAnimation(0, 1, 0.35);

        _fader.OnAnimate += (double newAlpha) =>
        {
            // While the HardHide flag is set, this fade keeps the panel invisible. On finish it
            // leaves the panel non-interactive and clears the flag.
            if (_hardHide)
            {
                group.alpha = 0;
                PreviewWidget.setAlpha(0.0f);
            }
            else
            {
                group.alpha = (float)newAlpha;
                PreviewWidget.setAlpha((float)newAlpha);
            }
        };

        _fader.OnFinish += () =>
        {
            if (_hardHide)
            {
                group.blocksRaycasts = false;
                _hardHide = false;
            }
            else
            {
                group.blocksRaycasts = true;
            }
            _fader = null;

            // Syncs the favorite toggle with PlayerState once the panel is fully shown.
            UpdateFavorityButtonState();
        };
    }

    public void Hide()
    {
        if (_fader != null)
        {
            return;
        }

        CanvasGroup group = GetComponent<CanvasGroup>();
        // Raycast blocking off means the panel is already hidden.
        if (!group.blocksRaycasts)
        {
            return;
        }

        _fader = new LinearAnimation(1, 0, 0.35);

        _fader.OnAnimate += (double newAlpha) =>
        {
            group.alpha = (float)newAlpha;
            PreviewWidget.setAlpha((float)newAlpha);
        };

        _fader.OnFinish += () =>
        {
            group.blocksRaycasts = false;
            _fader = null;
        };
    }

    /// <summary>
    /// Read and cleared only by the handlers of a fade started in Show.
    /// </summary>
    bool _hardHide;
    private LinearAnimation _fader;

    public void HardHide()
    {
        _hardHide = true;
    }

    /// <summary>
    /// While set, FavoriteToggle returns at once, so toggle changes made while filling in the panel
    /// are not taken as player input.
    /// </summary>
    bool populating = true;
    private void PopulatePreview(Skin skin)
    {
        populating = true;
        PreviewSkin = skin;
        SkinName.GetComponent<Text>().text = skin.GetDisplayName().ToUpper();
        UpdateFavorityButtonState();
        PreviewWidget.Init(skin, Skin.Player.White, false, TriangleOrientation.Up);
        FamilyName.text = skin.Family.ToUpper();

        // Shows the collected count capped at 4, and an owned Legendary shows 4 straight away. A
        // count of 2 shows 2, a count of 6 shows 4, and an unowned skin shows 0.
        int level = 0;
        if (PlayerState.Instance.Collection.ContainsKey(skin.Name))
        {
            level = PlayerState.Instance.Collection[skin.Name].CollectedCount;

            if (skin.Rarity == Skin.SkinRarity.Legendary || level >= 4)
            {
                level = 4;
            }
        }
        LevelDisplay.value = level;

        GlowHightlight.SetGlow(skin.Rarity);
        populating = false;
    }

    public void OnMouseDown()
    {
        Hide();
    }

    bool IsFavorite
    {
        get
        {
            return PlayerState.Instance.SkinFavorite1.Name == PreviewSkin.Name || PlayerState.Instance.SkinFavorite2.Name == PreviewSkin.Name;
        }
    }

    public void FavoriteToggle()
    {
        if (populating)
        {
            return;
        }

        // A skin the player does not own cannot become a favorite, so the toggle is forced back
        // off.
        if (!PlayerState.Instance.Collection.ContainsKey(PreviewSkin.Name))
        {
            if (FavoriteToggler.isOn)
            {
                FavoriteToggler.isOn = false;
            }

            return;
        }

        if (!IsFavorite)
        {
            UnityEngine.Analytics.AnalyticsEvent.Custom("picked_favorite", new Dictionary<string, object>
            {
                { "skin_name", PreviewSkin.Name },
                { "collection_Size", PlayerState.Instance.Collection.Count }
            });

            PreviewSkin.LoadAnimations();

            // The new favorite takes slot 1, and the old slot 1 moves to slot 2, dropping the skin
            // that was there: favorites A, B followed by C become C, A.
            PlayerState.Instance.SkinFavorite2 = PlayerState.Instance.SkinFavorite1;
            PlayerState.Instance.SkinFavorite1 = PreviewSkin;
        }
        else
        {
            PreviewSkin.ClearAnimationResources();
            // Unfavoriting empties slot 2 to Classic, and a skin in slot 1 is first replaced by
            // slot 2. From C, A, removing C gives A, Classic, and removing A gives C, Classic.
            if (PlayerState.Instance.SkinFavorite1.Name == PreviewSkin.Name)
            {
                PlayerState.Instance.SkinFavorite1 = PlayerState.Instance.SkinFavorite2;
            }

            PlayerState.Instance.SkinFavorite2 = SkinResource.Instance.GetSkin("Classic");
        }

        FavoriteText.color = IsFavorite ? new Color(0.8f, 0.2f, 0.2f) : new Color(1f, 1f, 1f);
    }

    void UpdateFavorityButtonState()
    {
        FavoriteText.color = IsFavorite ? new Color(0.8f, 0.2f, 0.2f) : new Color(1f, 1f, 1f);
        FavoriteToggler.isOn = IsFavorite;
    }
}
