/*
 * Pops a tutorial bubble at a position, scaling it in with a back ease and hiding it again after a
 * given time. Display resets the text to what the label had at start and completes any running
 * scale tween and pending hide timer first, so a new display restarts the countdown. When the
 * timer ends it calls Hide, which scales the bubble to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialBubble : MonoBehaviour
{
	public static TutorialBubble Instance;
    [SerializeField]
    private Text tutorialText;

    private Tween tween;
    private Sequence seq;
    private string defaultText;
    private float _tweenDuration = 0.5f;

    private void Start()
    {
        Instance = this;
        defaultText = tutorialText.text;
        transform.localScale = Vector3.zero;
    }

    public void Hide()
    {
        if (tween != null)
        {
            tween.Complete();
        }

        tween = transform.DOScale(0f, _tweenDuration).SetEase(Ease.InBack);
    }

    public void SetText(string text)
    {
        tutorialText.text = text;
    }

    public void Display(Vector3 position, float tweenDuration, float duration)
    {
        SetText(defaultText);

        if (tween != null)
        {
            tween.Complete();
        }

        if (seq != null)
        {
            seq.Complete();
        }


        tween = transform.DOScale(1f, _tweenDuration).SetEase(Ease.OutBack);

        seq = DOTween.Sequence();
        seq.AppendInterval(duration);
        seq.OnComplete(() =>
        {
            Hide();
        });

        transform.position = position;
    }
}
