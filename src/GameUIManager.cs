/*
 * Holds the game screen's texts, progress bar and collect button, reached through a static
 * Instance set in Awake, and updates them with DOTween animations. A score change punches the
 * score label, completing any earlier punch first so scales don't pile up. A progress change
 * tweens the bar's fill, killing the earlier tween so the newest target wins.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameUIManager : MonoBehaviour
{
	public static GameUIManager Instance;
    public Text ScoreText;
    public Text TempScoreText;
    public Text RewardText;
    public Text LevelText;
    public Image ProgressBar;

    public TapZone TapZone;
    public Button CollectButton;

    public Color doubleColor;

    [SerializeField]
    private LocalizedString lvlString;

    private Tween _progressTween;
    private Tween _scoreTween;

    void Awake ()
    {
        Instance = this;       
        SetRewardText(string.Empty);
	}

    public void SetScoreText(string text)
    {
        if (ScoreText.text != text)
        {
            ScoreText.text = text;

            if (_scoreTween != null)
            {
                _scoreTween.Complete();
            }

            // The punch is 10 percent of scale over half a second with 8 vibrations, and it runs
            // only when the text actually changed.
            _scoreTween = ScoreText.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 8);
        }
    }

    public void SetCollectButton(bool enabled)
    {
        if (CollectButton != null)
        {
            CollectButton.interactable = enabled;
        }
    }

    public void SetTempScoreText(string text)
    {
        if (TempScoreText != null && TempScoreText.text != text)
        {
            TempScoreText.text = text;
        }
    }

    public void SetRewardText(string text)
    {
        if (RewardText != null)
        {
            RewardText.text = text;
        }
    }

    public void SetLevelText(string level)
    {
        // Any {0} in the translated pattern is replaced by level.
        LevelText.text = string.Format(lvlString.GetTranslatedItem(), level);
    }

    public void SetProgress(float percent)
    {
        if (_progressTween != null)
        {
            _progressTween.Kill();
        }
        _progressTween = ProgressBar.DOFillAmount(percent, 0.2f);
    }

    public void SetRevenueBonus(bool enabled)
    {
       
    }
}
