/*
 * Plays a one-shot touch effect. It uses DOTween to grow the object from 30% to full scale while
 * fading the child sprite out, and it destroys the object after Duration seconds.
 */
using DG.Tweening;
using UnityEngine;

public class TouchEffect : MonoBehaviour
{
    public float Duration;

    private SpriteRenderer _spriteRenderer;

    // Start is called before the first frame update
    private void Start()
    {
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        Destroy(gameObject, Duration);

        transform.localScale = 0.3f * Vector3.one;
        transform.DOScale(1.0f, Duration);
        _spriteRenderer.DOFade(0, Duration);
    }
}
