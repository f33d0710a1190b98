/*
 * Plays the tap or swipe clip through the object's AudioSource when asked by name; a request is
 * dropped while any sound is still playing, and unknown names play nothing.
 */
using UnityEngine;

public class BBMainMenuSoundController : MonoBehaviour
{
    private AudioSource _audio;

    public AudioClip clip_tap;
    public AudioClip clip_swipe;
    // Use this for initialization
    void Start()
    {
        _audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void playAudio(string s_clip)
    {
        if (_audio.isPlaying) return;
        switch (s_clip)
        {
            case "tap":
                _audio.PlayOneShot(clip_tap);
                break;

            case "swipe":
                _audio.PlayOneShot(clip_swipe);
                break;
        }
    }
}
