/*
 * Plays either of two clips on this object's AudioSource. Each call replaces the current clip and
 * restarts playback, so Start must have run first.
 */
using UnityEngine;

public class RumbleClipManager : MonoBehaviour
{
    public AudioClip rumble;    
    public AudioClip unrumble;

    AudioSource _audioSource;

    // Start is called before the first frame update
    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public void PlayRumble()
    {
        _audioSource.clip = rumble;
        _audioSource.Play();
    }

    public void PlayUnrumble()
    {
        _audioSource.clip = unrumble;
        _audioSource.Play();
    }
}
