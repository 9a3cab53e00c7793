/*
 * Shows a Unity Ads ad unless the player has premium. ShowAd starts a coroutine that polls once
 * per frame until an ad is ready and then shows it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class Ads : MonoBehaviour
{
    public void ShowAd()
    {
        if (PlayerState.Instance.Premium)
            return;

        StartCoroutine(ShowAdWhenReady());
    }

    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
            yield return null;

        Time.timeScale = currentTimeScale;
    }

    IEnumerator ShowAdWhenReady()
    {
        // There is no timeout, so this keeps yielding for as long as no ad becomes ready.
        while (!Advertisement.IsReady())
        {
            yield return null;
        }

        Advertisement.Show();
    }
}
