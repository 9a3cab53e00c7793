/*
 * Drives the settings screen: it shows the app version, dims the restore-purchase button, fires
 * triggers on the background Animator and shows or hides sub-panels. Panel changes run as
 * coroutines, so they take effect after a wait of fadeDuration seconds, or after a zero wait for
 * the Now variants.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsHandler : MonoBehaviour
{
    public Text SettingsText;
    public float fadeDuration = 0.3f;
    public Animator background;
    public Button RestorePurchaseButton;

    // Use this for initialization
    void Start()
    {
        SettingsText.text = "Version " + Application.version;
    }

    public void SetButtonStatuses()
    {
        UnityEngine.Analytics.AnalyticsEvent.Custom("settings_opened");

        // The button is disabled on every call, so the alpha that follows always works out to 0.5.
        RestorePurchaseButton.interactable = false;
        var restorePurchaseImageColor = RestorePurchaseButton.image.color;
        restorePurchaseImageColor.a = RestorePurchaseButton.interactable ? 1f : 0.5f;
        RestorePurchaseButton.image.color = restorePurchaseImageColor;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowBackground()
    {
        background.SetTrigger("fade in");
    }

    public void HideBackground()
    {
        background.SetTrigger("fade out");
    }

    public void ToggleVisibility()
    {
        background.SetTrigger("toggle");
    }

    /// <summary>
    /// The panel appears after fadeDuration seconds, 0.3 by default.
    /// </summary>
    public void MakeSubPanelVisible(CanvasGroup panel)
    {
        StartCoroutine(TurnPanelOnAfterDelay(panel, fadeDuration));
    }

    public void MakeSubPanelVisibleNow(CanvasGroup panel)
    {
        // Even with a zero wait, the change is applied after the coroutine resumes from its yield,
        // not inside this call.
        StartCoroutine(TurnPanelOnAfterDelay(panel, 0));
    }

    public void MakeSubPanelInvisible(CanvasGroup panel)
    {
        StartCoroutine(TurnPanelOffAfterDelay(panel, fadeDuration));
    }

    public void MakeSubPanelInvisibleNow(CanvasGroup panel)
    {
        StartCoroutine(TurnPanelOffAfterDelay(panel, 0));
    }

    IEnumerator TurnPanelOnAfterDelay(CanvasGroup panel, float time = 0.0f)
    {
        yield return new WaitForSeconds(time);

        panel.alpha = 1;
        panel.interactable = panel.blocksRaycasts = true;
    }

    IEnumerator TurnPanelOffAfterDelay(CanvasGroup panel, float time = 0.0f)
    {
        yield return new WaitForSeconds(time);

        panel.alpha = 0;
        // A hidden panel takes no input and does not block raycasts, so clicks pass through it.
        panel.interactable = panel.blocksRaycasts = false;
    }
}
