/*
 * A clickable star whose image colour shows on or off; it starts off, and callers add click
 * actions with SetBtnCallback, which accumulate rather than replace.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoteStar : MonoBehaviour
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private Color starOn;
    [SerializeField]
    private Color starOff;
    [SerializeField]
    private Image image;

	private void Start ()
    {
        SetStar(false);
	}

    public void SetBtnCallback(UnityEngine.Events.UnityAction action)
    {
        button.onClick.AddListener(action);
    }

    public void SetStar(bool enabled)
    {
        image.color = enabled ? starOn : starOff;
    }
}
