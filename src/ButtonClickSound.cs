/*
 * Plays a click clip on its button through an AudioSource it adds at start, and keeps that
 * source's volume in step with MuteButton's shared mute flag. The volume is zero if muted at
 * start, then 0 or 1 on each OnSoundChange event while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonClickSound : MonoBehaviour
{
    public AudioClip ClickSound;
    private AudioSource _audioSource;

    public bool AddListener = true;

    // Use this for initialization
    private void Start()
    {
        if (AddListener)
        {
            GetComponent<Button>().onClick.AddListener(PlaySound);
        }
        _audioSource = gameObject.AddComponent<AudioSource>();

        if (MuteButton.IsMuted())
        {
            _audioSource.volume = 0f;
        }
    }

    private void OnEnable()
    {
        MuteButton.OnSoundChange += ToggleSound;
    }

    private void OnDisable()
    {
        MuteButton.OnSoundChange -= ToggleSound;
    }

    private void ToggleSound(bool muted)
    {
        // OnEnable runs before Start, so a mute change can arrive before the source exists.
        if (_audioSource == null)
        {
            return;
        }

        if (muted)
        {
            _audioSource.volume = 0f;
        }
        else
        {
            _audioSource.volume = 1f;
        }
    }

    public void PlaySound()
    {
        _audioSource.PlayOneShot(ClickSound);
    }
}
