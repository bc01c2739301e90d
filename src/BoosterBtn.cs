/*
 * Drives how a booster button looks. Callers switch it between an enabled state with the active
 * icon color and a disabled state labelled with the unavailable text. They also set its label to
 * boost or extend, and fill its description either with a time in white or with plain text in the
 * inactive color.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterBtn : MonoBehaviour {

    [SerializeField]
    private Text descText;
    [SerializeField]
    private Button btn;
    [SerializeField]
    private Image btnImage;
    [SerializeField]
    private Text btnText;
    [SerializeField]
    private Image btnIcon;
    [SerializeField]
    private Color iconActiveColor;
    [SerializeField]
    private Color iconInactiveColor;
    [SerializeField]
    private Color descInactiveColor;

    [SerializeField]
    private LocalizedString extendString;
    [SerializeField]
    private LocalizedString boostString;
    [SerializeField]
    private LocalizedString unavailableString;

    /// <summary>
    /// Only this method sets the unavailable label, and SetActive never changes the label back, so
    /// re-enabling the button needs a following SetBoost or SetExtend call.
    /// </summary>
    public void SetInactive()
    {
        btn.interactable = false;
        btnIcon.color = iconInactiveColor;
        btnText.text = unavailableString.GetTranslatedItem();
    }

    /// <summary>
    /// White marks a running time; SetDescription instead uses the inactive color, and each call
    /// overwrites the other's text.
    /// </summary>
    public void SetTimeLeft(string time)
    {
        descText.color = Color.white;
        descText.text = time;
    }

    public void SetDescription(string desc)
    {
        descText.color = descInactiveColor;
        descText.text = desc;
    }

    public void SetActive()
    {
        btn.interactable = true;
        btnIcon.color = iconActiveColor;
    }

    public void SetBoost()
    {
        btnText.text = boostString.GetTranslatedItem();
    }

    public void SetExtend()
    {
        btnText.text = extendString.GetTranslatedItem();
    }
}
