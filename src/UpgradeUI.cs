/*
 * Binds the widgets of one upgrade's panel: name, level, icon, current value, buy button text and
 * arrow, and an optional tutorial bubble. Upgrade pushes data in through the setters and receives
 * buy clicks through ButtonEvents. Until the player has seen the upgrade tutorial, each panel
 * counts clicks on its buy button. If more than five further clicks land within one second of the
 * first, the panel shows a tutorial bubble, records the tutorial as seen, and removes the click
 * listener from every panel it finds.
 */
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;

public class UpgradeUI : MonoBehaviour
{
    [SerializeField]
    private Text NameText;

    [SerializeField]
    private Text LevelText;

    [SerializeField]
    private TextMeshProUGUI BuyButtonText;

    [SerializeField]
    private Button BuyButton;

    [SerializeField]
    private ButtonEvents ButtonEvents;

    [SerializeField]
    private Image Icon;

    [SerializeField]
    private Image UpgradeIcon;

    [SerializeField]
    private UpgradeArrow UpgradeArrow;

    [SerializeField]
    private Text CurrentValueText;

    [SerializeField]
    private GameObject Tutorial;

    [SerializeField]
    private Text TutorialText;

    /// <summary>
    /// A format string whose {0}, {1} and {2} receive the short cost, current value and next value;
    /// SetAsLocked passes only the cost.
    /// </summary>
    [Multiline]
    [SerializeField]
    private string standardCostBtnText;

    [SerializeField]
    private bool NewUpgrade;

    [Header("Localization")]
    [SerializeField]
    private LocalizedString lvlString;

    /// <summary>
    /// Non-null while a one-second click-counting window is running.
    /// </summary>
    private Coroutine _upgradeTutorialCoroutine;
    private int _buttonsHits;

    private void Awake()
    {
        // The listener is added only for players who have not seen the tutorial yet, and
        // RemoveAllTutorials takes it off again.
        if (!PlayerData.HasSeenUpgradeTutorial())
            BuyButton.onClick.AddListener(UpgradeTutorial);
    }

    public void SetUpgradeCallback(Func<bool> buyCallback)
    {
        // The callback is added rather than replaced, so calling this twice registers it twice.
        ButtonEvents.Callback += buyCallback;
    }

    private void UpgradeTutorial()
    {
        // The first click opens the window with a count of zero; clicks during the window only
        // increase the count.
        if (_upgradeTutorialCoroutine == null)
        {
            _buttonsHits = 0;
            _upgradeTutorialCoroutine = StartCoroutine(UpgradeTutorialCoroutine());
        }
        else _buttonsHits += 1;
    }

    private System.Collections.IEnumerator UpgradeTutorialCoroutine()
    {
        yield return new WaitForSeconds(1f);

        if (_buttonsHits > 5)
        {
            // The bubble appears 50 units above the buy button.
            TutorialBubble.Instance.Display(BuyButton.transform.position + new Vector3(0, 50), 1f, 3f);
            PlayerData.UpgradeTutorialSeen();
            RemoveAllTutorials();
        }

        // Clearing the handle lets the next click start a new window, whether or not the tutorial
        // was shown.
        _upgradeTutorialCoroutine = null;
    }

    private void RemoveUpgradeTutorial()
    {
        BuyButton.onClick.RemoveListener(UpgradeTutorial);
    }

    private void RemoveAllTutorials()
    {
        // Detaches the tutorial listener from every panel that FindObjectsOfType returns, not only
        // from this one.
        UpgradeUI[] uis = FindObjectsOfType<UpgradeUI>();
        foreach (UpgradeUI ui in uis)
        {
            ui.RemoveUpgradeTutorial();
        }
    }

    public void SetName(LocalizedString name)
    {
        NameText.text = name.GetTranslatedItem();
        // Attaches a TranslationTextUI that carries the localized name; each call adds another
        // such component.
        TranslationTextUI translation = NameText.gameObject.AddComponent<TranslationTextUI>();
        translation.SetItem(name);
    }

    public void SetLevel(int level)
    {
        // The translation of lvlString is used as a format string, with {0} receiving the level.
        if (LevelText != null) LevelText.text = string.Format(lvlString.GetTranslatedItem(), level);
    }

    public void SetButton(bool interactable)
    {
        BuyButton.interactable = interactable;
    }

    public void SetCurrentValue(double value)
    {
        // Shown in short form, so 1234567 appears as 1.23m.
        if (CurrentValueText != null) CurrentValueText.text = value.ToShortString();
    }

    public void SetValueTextColor(Color color)
    {
        if (CurrentValueText != null) CurrentValueText.color = color;
    }

    public void SetUpgradeText(double cost, double current, double next)
    {
        BuyButtonText.text = string.Format(standardCostBtnText, cost.ToShortString(), current.ToShortString(), next.ToShortString());
    }

    public void SetIcon(Sprite icon, Color color)
    {
        Icon.sprite = icon;
        Icon.color = color;
    }

    public void DisplayTutorial(string text)
    {
        if (Tutorial == null) return;

        // An empty text hides the bubble instead of showing a blank one; when there is no Tutorial
        // object, both paths do nothing.
        if (text != string.Empty) {
            Tutorial.SetActive(true);
            TutorialText.text = text;
        } else {
            HideTutorial();
        }
    }

    public void HideTutorial()
    {
        if (Tutorial != null) Tutorial.SetActive(false);
    }

    public void SetUpgradeArrow(bool locked, bool canbuy)
    {
        // Locked panels show the lock variant of the arrow; both variants receive whether the next
        // purchase is affordable.
        if (locked)
        {
            UpgradeArrow.SetUpgradeLock(canbuy);
        }
        else
        {
            UpgradeArrow.SetUpgradeArrow(canbuy);
        }
    }

    /// <summary>
    /// LevelText may be missing, as in SetLevel. A NewUpgrade panel shows the greyed power it
    /// would unlock, and other panels clear the value.
    /// </summary>
    public void SetAsLocked(double cost, double power)
    {
        if (LevelText != null) LevelText.text = string.Empty;

        if (CurrentValueText != null)
        {
            if (NewUpgrade)
            {
                CurrentValueText.text = power.ToShortString();
                CurrentValueText.color = new Color(0.4f, 0.4f, 0.4f);
            }
            else
            {
                CurrentValueText.text = string.Empty;
                CurrentValueText.color = Color.white;
            }
        }

        // Only the cost is passed to the format, so the button text of a locked panel shows just
        // the price.
        BuyButtonText.text = string.Format(standardCostBtnText, cost.ToShortString());
    }
}
