/*
 * Plays the clips from Resources/Audio/Music one after another, forever. Start shuffles the
 * playlist and begins at wherever "Triangulate" landed. PlayNextTrack plays a clip, waits for its
 * length, advances the index and then restarts itself.
 */
using UnityEngine;
using System.Collections;

public class BackgroundMusicLooper : MonoBehaviour
{
    private int _currentTrack;
    private AudioSource _player;

    private string[] _playlist = { "Abdicate", "Initiate", "Oscillate", "Regenerate", "Somnambulate", "Triangulate" };
    // Use this for initialization
    void Start()
    {
        // Swaps each slot with a randomly chosen slot anywhere in the array.
        for (int i = 0; i < _playlist.Length; i++)
        {
            int rand = UnityEngine.Random.Range(0, _playlist.Length);
            string tmp = _playlist[rand];
            _playlist[rand] = _playlist[i];
            _playlist[i] = tmp;
        }

        for (int i = 0; i < _playlist.Length; i++)
        {
            if (_playlist[i] == "Triangulate")
            {
                _currentTrack = i;
                break;
            }
        }

        _player = GetComponent<AudioSource>();
        StartCoroutine(PlayNextTrack());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator PlayNextTrack()
    {
        _player.clip = Resources.Load<AudioClip>("Audio/Music/" + _playlist[_currentTrack]);
        _player.Play();
        yield return new WaitForSeconds(_player.clip.length);
        _currentTrack++;
        // Wraps back to the start, so index 5 of 6 becomes 0.
        _currentTrack %= _playlist.Length;

        StartCoroutine(PlayNextTrack());
    }
}
