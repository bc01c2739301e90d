/*
 * Shows a reward panel through a CanvasGroup and grants the shown amount when OK is pressed.
 * Display(score) stores the reward and fades the panel in over a second, making it interactable
 * only when the fade ends. OK hides the panel first and then adds the reward via
 * GameManager.Instance.IncrementScore.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NewVersionAlertUI : MonoBehaviour
{
	public static NewVersionAlertUI Instance;

    [SerializeField]
    private Button okButton;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private CanvasGroup canvasGroup;

    private double reward;

    public void Awake ()
    {
        Instance = this;
        Hide();

        okButton.onClick.AddListener(Hide);
        okButton.onClick.AddListener(GiveReward);
    }

    private void GiveReward()
    {
        GameManager.Instance.IncrementScore(reward);
    }

    public void Display(double score)
    {
        reward = score;
        scoreText.text = reward.ToShortString();

        canvasGroup.DOFade(1f, 1f).OnComplete(() =>
        {
            Display();
        });
    }

    public void Display()
    {
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    public void Hide()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}
