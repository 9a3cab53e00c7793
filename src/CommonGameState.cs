/*
 * Holds shared game services behind a static Instance, set to the last enabled object. It provides
 * an encryption helper built from the device's unique identifier and a key assembled from static
 * strings, plus a volume setting applied to the listed audio sources. Encrypt and Decrypt depend
 * on OnEnable having created the helper.
 */
using UnityEngine;
using System;

public class CommonGameState : MonoBehaviour
{
    static string key1 = "KEY_PART_1_BLAH";
    static string key2 = "KEY_PART_2_BLAH";
    static string key3 = "KEY_PART_3_BLAH";
    static string key4 = "KEY_PART_4_BLAH";

    private static string secret = (key1.Replace("BLAH", "PLACEHOLDER_A") + key2.Replace("BLAH", "PLACEHOLDER_B") + key3.Replace("BLAH", "PLACEHOLDER_C") + key4.Replace("BLAH", "PLACEHOLDER_D"));

    public static CommonGameState Instance;

    public AudioSource[] AudioSources;

    private bool firstFrame = true;

    [HideInInspector]
    public bool PackOpenAnimationIsActive;

    private EncryptionHelper _encryption;

    void OnEnable()
    {
        Instance = this;
        _encryption = new EncryptionHelper(SystemInfo.deviceUniqueIdentifier, secret);
    }

    // Update is called once per frame
    void Update()
    {
        if (firstFrame)
        {
            firstFrame = false;
        }
    }

    public void SetVolume(float value)
    {
        // Only the upper bound is clamped. The stored value stays linear, but each source gets its
        // square, so 0.5 plays at 0.25.
        if (value > 1)
            value = 1;

        PlayerState.Instance.Volume = value;
        foreach(var a in AudioSources)
        {
            a.volume = value * value;
        }
    }

    public string Encrypt(string input)
    {
        return _encryption.Encrypt(input);
    }

    public string Decrypt(string input)
    {
        return _encryption.Decrypt(input);
    }
}
