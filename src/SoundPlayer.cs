/*
 * Loads four sound clips at Start into a table keyed by SoundId and plays them as one-shots on
 * this object's AudioSource. The public handlers each map to one clip. They need Start to have run
 * first, since both the AudioSource and the clips are fetched there.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    private AudioSource _audioSource;

    private Dictionary<SoundId, AudioClip> _sounds = new Dictionary<SoundId, AudioClip>();

    public static SoundPlayer Instance;

    private void OnEnable()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Reads through Instance, the most recently enabled SoundPlayer, which is this one while
        // only one exists.
        _audioSource = Instance.gameObject.GetComponent<AudioSource>();

        _sounds[SoundId.TilePlacement] = Resources.Load<AudioClip>("Audio/SFX/SFX_Tile_Place");
        _sounds[SoundId.ButtonClick] = Resources.Load<AudioClip>("Audio/SFX/SFX_Button_Click");
        _sounds[SoundId.PackOpening] = Resources.Load<AudioClip>("Audio/SFX/SFX_PACKOPEN_FINAL_2");
        _sounds[SoundId.PackError] = Resources.Load<AudioClip>("Audio/SFX/SFX_UI_Packopened_Disarmed");
    }

    private void PlaySound(SoundId soundId)
    {
        // PlayOneShot lets clips overlap instead of cutting off one already playing.
        _audioSource.PlayOneShot(_sounds[soundId]);
    }

    public void HandleTilePlacement()
    {
        PlaySound(SoundId.TilePlacement);
    }


    public void HandleButtonClick()
    {
        PlaySound(SoundId.ButtonClick);
    }

    public void HandlePackOpening()
    {
        PlaySound(SoundId.PackOpening);
    }

    public void HandlePackError()
    {
        PlaySound(SoundId.PackError);
    }
}
