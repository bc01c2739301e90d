/*
 * Shows or hides a bar through its canvas group alpha, starting hidden, and displays a time string
 * the caller supplies.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Obsolete]
public class BoosterBar : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup group;

	[SerializeField]
	private Text text;

	private Tween tween;

	void Awake()
	{
		SetVisible(false);
	}

	public void SetVisible(bool visible)
	{
		group.alpha = visible ? 1 : 0;
	}

	public void SetTimeLeft(string time)
	{
		text.text = time;
	}
}
