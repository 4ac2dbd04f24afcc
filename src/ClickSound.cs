/*
 * Plays a click clip through this object's AudioSource whenever its Button is clicked. Start sets
 * the clip on the source, turns off playOnAwake and adds the click listener.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This works off RequireComponent so if component missing it will add one when this script attaches
/// </summary>
[RequireComponent(typeof(Button))]
[RequireComponent(typeof(AudioSource))]
public class ClickSound : MonoBehaviour
{
    public AudioClip clickClip;
    private PlayerController controller;

    // The Button component attached to the GameObject
    private Button button
    {
        // Looks the component up on every access instead of keeping a reference to it.
        get { return GetComponent<Button>(); }
    }

    // The AudioSource component attached to the GameObject
    private AudioSource audioSource
    {
        get { return GetComponent<AudioSource>(); }
    }

    void Start()
    {
        // Set up the AudioSource component
        audioSource.clip = clickClip;
        audioSource.playOnAwake = false;

        // Add a listener to the button's click event
        button.onClick.AddListener(() => { PlaySound(clickClip); });
    }

    /// <summary>
    /// Plays the provided AudioClip
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        // PlayOneShot lets quick repeated clicks overlap instead of restarting the clip.
        audioSource.PlayOneShot(clip);
    }

}
