/*
 * Owns the global mute flag: Awake loads it from PlayerPrefs, Start applies it, and the button
 * then toggles between MuteSound and UnmuteSound, each swapping its own click listener for the
 * other's. Each change is reported to MixpanelManager.Instance and raised through the static
 * OnSoundChange event that sound players subscribe to, and the icons and label are switched. The
 * flag is written back to PlayerPrefs only on application quit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MuteButton :MonoBehaviour
{
    [SerializeField]
    private Button btn;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image btnIcon;
    [SerializeField]
    private Text btnText;

    [SerializeField]
    private Sprite mutedSprite;
    [SerializeField]
    private Sprite unmutedSprite;
    [SerializeField]
    private Sprite muteBtnSprite;
    [SerializeField]
    private Sprite unmuteBtnSprite;

    [SerializeField]
    private LocalizedString turnOffString;
    [SerializeField]
    private LocalizedString turnOnString;

    public static event Action<bool> OnSoundChange;
    private const string k_muteSound = "SoundMuted";
    /// <summary>
    /// Static, so IsMuted can be read by components with no reference to the button; all instances
    /// share it.
    /// </summary>
    private static bool muted;

    private void Awake()
    {
        muted = LoadMuteState();
    }

    private void Start()
    {
        if (muted)
        {
            MuteSound();
        }
        else
        {
            UnmuteSound();
        }
    }

    public static bool IsMuted()
    {
        return muted;
    }

    private void MuteSound()
    {
        muted = true;

        MixpanelManager.Instance.SetPeopleMute(muted);

        if (OnSoundChange != null)
        {
            OnSoundChange(muted);
        }

        // Sets every active AudioSource to zero, including those that do not listen to
        // OnSoundChange.
        SetAudioVolume(0f);
        icon.sprite = mutedSprite;
        btnIcon.sprite = unmuteBtnSprite;
        btnText.text = turnOnString.GetTranslatedItem();

        btn.onClick.RemoveListener(MuteSound);
        btn.onClick.AddListener(UnmuteSound);
    }

    private void UnmuteSound()
    {
        muted = false;

        MixpanelManager.Instance.SetPeopleMute(muted);

        if (OnSoundChange != null)
        {
            OnSoundChange(muted);
        }

        icon.sprite = unmutedSprite;
        btnIcon.sprite = muteBtnSprite;
        btnText.text = turnOffString.GetTranslatedItem();

        btn.onClick.RemoveListener(UnmuteSound);
        btn.onClick.AddListener(MuteSound);
    }

    private void SetAudioVolume(float volume)
    {
        AudioSource[] audioSources = FindObjectsOfType<AudioSource>();

        foreach (AudioSource source in audioSources)
        {
            source.volume = volume;
        }
    }

    private static bool LoadMuteState()
    {
        // The key's presence alone means muted; its stored value is never read, and SaveMuteState
        // deletes the key on unmute.
        return PlayerPrefs.HasKey(k_muteSound);
    }

    private static void SaveMuteState()
    {
        if (muted)
        {
            PlayerPrefs.SetString(k_muteSound, "true");
        }
        else if (PlayerPrefs.HasKey(k_muteSound))
        {
            PlayerPrefs.DeleteKey(k_muteSound);
        }
    }

    private void OnApplicationQuit()
    {
        SaveMuteState();
    }
}
