/*
 * Holds the curve settings and runtime state of one purchasable upgrade, and drives its UpgradeUI
 * panel. A level of -1 means locked. After SetLevel or a purchase, RefreshValues caches the next
 * cost, the current value and the next value. UpdateUI then shows these values scaled by
 * GetMultiplier, and each value carries a bonus factor that steps up at the levels in
 * BONUSES_LEVELS. SetUpgradeUI has to run before the methods that use _ui, because only
 * RefreshUpgradeText checks it for null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Upgrade
{
    public string Id;
    public LocalizedString Name;
    public Sprite Icon;
    public double BaseCost;
    public float CostMultiplier;
    public double BaseValue;
    public double ValueMultiplier;

    [Tooltip("If enabled, the power will be an exponential.")]
    public bool PowerIsExp;

    [Tooltip("If enabled, the next upgrade will always be higher than the previous one.")]
    public bool MinimumProgressEnabled = false;

    [Tooltip("If enabled, the first buy will be free.")]
    public bool FirstLevelFree = false;

    [Tooltip("If enabled, bonuses will be available.")]
    public bool BonusEnabled = true;

    public string[] TutorialTexts;
    public int[] TutorialLevels;

    public float BonusMultiplier = 2f;

    /// <summary>
    /// Ascending levels at which the value bonus steps up; GetBonusIndex returns 0 to 10, so the
    /// last entry, 1999, only serves as a next bonus level.
    /// </summary>
    private static int[] BONUSES_LEVELS = new int[] { 9, 24, 49, 99, 199, 499, 749, 999, 1249, 1499, 1999 };

    private double _currentCost;
    private double _currentValue;
    private double _nextValue;
    private int _currentLevel;
    private UpgradeUI _ui;

    /// <summary>
    /// The active multiplier bonuses; GetMultiplier adds them to 1, so entries 2 and 3 give a
    /// multiplier of 6.
    /// </summary>
    private List<int> multipliers = new List<int>();

    public event Action OnUpgradeBuy;

    public int GetMultiplier()
    {
        int multi = 0;
        foreach (var value in multipliers)
        {
            multi += value;
        }

        return 1 + multi;
    }

    public void AddMultiplier(int value)
    {
        multipliers.Add(value);
        UpdateMultiplierUI();
    }

    /// <summary>
    /// List.Remove drops only the first equal entry, so a value added twice needs two removals.
    /// </summary>
    public void RemoveMultiplier(int value)
    {
        multipliers.Remove(value);
        UpdateMultiplierUI();
    }

    public void UpdateMultiplierUI()
    {
        // The value text turns gold while any multiplier is active and white otherwise.
        if (multipliers.Count == 0) _ui.SetValueTextColor(Color.white);
        else _ui.SetValueTextColor(new Color(1, 0.8235f, 0.035f));
        UpdateUI();
    }

    public double GetCurrentValue()
    {
        // Any level at or below -1 reports 0, whatever the multipliers are.
        if (_currentLevel > -1) return _currentValue * GetMultiplier();
        return 0;
    }

    public float GetLevelPercent()
    {
        int previousBonus = GetPreviousBonusLevel();
        // Progress between bonus levels: at level 30 the previous bonus level is 24 and the next
        // is 49, giving 6 / 25 = 0.24.
        return (_currentLevel - previousBonus) / (float)(GetNextBonusLevel() - previousBonus);
    }

    public void SetLevel(int level)
    {
        _currentLevel = level;
        RefreshValues();
    }

    private void RefreshValues()
    {
        // Cost is always that of the next level, so at level -1 it is the unlock price GetCost(0).
        _currentCost = GetCost(_currentLevel+1);
        _currentValue = GetValue(_currentLevel);
        _nextValue = GetValue(_currentLevel+1);
    }

    private double GetCost(int level)
    {
        // FirstLevelFree makes the unlock at level 0 cost nothing; otherwise cost grows
        // geometrically, for example 10 * 1.15^2 = 13.225.
        if (FirstLevelFree && level <= 0) return 0;
        return BaseCost * System.Math.Pow(CostMultiplier, level);
    }

    private double GetValue(int level)
    {
        // bonusCoef is BonusMultiplier raised to the bonus index for this level, or 1 when bonuses
        // are disabled.
        int bonusCoef = GetBonus(level);

        if (!BonusEnabled)
        {
            bonusCoef = 1;
        }

        if (PowerIsExp)
        {
            // Exponential mode: with BaseValue 5, ValueMultiplier 1.1 and level 2, the value is 5
            // * 1.21 = 6.05 before the bonus.
            double mult = Math.Pow(ValueMultiplier, level);
            if (MinimumProgressEnabled)
            {
                // This floor makes BaseValue * mult at least BaseValue + level; with BaseValue 5
                // and ValueMultiplier 1, level 3 gives 8 instead of 5.
                mult = Math.Max(mult, (BaseValue + level) / BaseValue);
            }
            return BaseValue * mult * bonusCoef;
        }

        // Linear mode applies the bonus only to the growth term: BaseValue 5, ValueMultiplier 2
        // and level 10 (index 1, bonus 2) give 5 + 20 * 2 = 45.
        return BaseValue + (ValueMultiplier * level) * bonusCoef;
    }

    /// <summary>
    /// Counts how many of the first ten thresholds the level has reached; for example, level 24
    /// gives 2 and level 8 gives 0.
    /// </summary>
    public static int GetBonusIndex(int level)
    {
        int index = 0;
        for (int i = 0; i < BONUSES_LEVELS.Length - 1; ++i)
        {
            if (level >= BONUSES_LEVELS[i])
            {
                index = i + 1;
            }
            else
            {
                break;
            }
        }
        return index;
    }

    private int GetPreviousBonusLevel()
    {
        int index = GetBonusIndex(_currentLevel);
        if (index > 0) return BONUSES_LEVELS[index - 1];
        return 0;
    }

    private int GetNextBonusLevel()
    {
        int index = GetBonusIndex(_currentLevel);
        return BONUSES_LEVELS[index];
    }

    private int GetBonus(int level)
    {
        int index = GetBonusIndex(level);
        // The factor is rounded to an int, so with BonusMultiplier 1.5 the first factors are 1, 2,
        // 2 and 3.
        return Mathf.RoundToInt(Mathf.Pow(BonusMultiplier, index));
    }

    public double GetCurrentCost()
    {
        return _currentCost;
    }

    public int GetCurrentLevel()
    {
        return _currentLevel;
    }

    public void RefreshUpgradeText()
    {
        // This method skips its work until SetUpgradeUI has assigned a panel.
        if (_ui != null)
        {
            _ui.SetButton(CanBuyNextUpgrade());
            UpdateUpgradeArrow();
            UpdateTutorial();
        }
    }

    private Sprite GetIcon(GameObject parent)
    {
        // Falls back to the parent's sprite when no Icon is set, and returns null if the parent
        // has no SpriteRenderer.
        if (Icon != null) return Icon;
        if (parent.GetComponent<SpriteRenderer>()) return parent.GetComponent<SpriteRenderer>().sprite;
        return null;
    }

    public void SetUpgradeUI(GameObject parent, UpgradeUI ui, Color iconColor)
    {
        _ui = ui;
        // The panel's buy button calls BuyUpgrade through this callback, which returns whether the
        // purchase happened.
        _ui.SetUpgradeCallback(BuyUpgrade);
        _ui.SetIcon(GetIcon(parent), iconColor);
        _ui.SetName(Name);
        UpdateUI();
    }

    private bool CanBuyNextUpgrade()
    {
        // Compares the score with the cached cost, so RefreshValues must have run after any level
        // change.
        return GameManager.Instance.GetScore() >= _currentCost;
    }

    private void OnUnlock()
    {
        UpdateMultiplierUI();
        GameManager.Instance.RefreshAllUpgradeText();
    }

    private bool BuyUpgrade()
    {
        if (CanBuyNextUpgrade())
        {
            // The event fires before the score is spent and the level rises, so handlers still see
            // the old level and cost.
            if (OnUpgradeBuy != null) OnUpgradeBuy();
            GameManager.Instance.RemoveScore(_currentCost);
            _currentLevel += 1;
            // Moving from -1 to 0 is the unlock, which also refreshes the value colour and all
            // upgrade texts.
            if (_currentLevel == 0) OnUnlock();
            // RefreshValues must run before UpdateUI so that the panel shows the new level's cost
            // and values.
            RefreshValues();
            UpdateUI();
            return true;
        }
        return false;
    }

    public void Display()
    {
        _ui.gameObject.SetActive(true);
        UpdateUI();
    }

    public void Hide()
    {
        _ui.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the text paired with the first TutorialLevels entry that equals the current level, and
    /// only while the next upgrade is affordable; otherwise the tutorial is hidden. TutorialTexts
    /// needs at least as many entries as TutorialLevels.
    /// </summary>
    private void UpdateTutorial()
    {
        bool hideTutorial = true;
        for(int i =0; i < TutorialLevels.Length; ++i)
        {
            if (_currentLevel == TutorialLevels[i] && CanBuyNextUpgrade())
            {
                _ui.DisplayTutorial(TutorialTexts[i]);
                hideTutorial = false;
                break;
            }
        }

        if (hideTutorial) _ui.HideTutorial();
    }

    public void UpdateUpgradeArrow()
    {
        _ui.SetUpgradeArrow(_currentLevel < 0, CanBuyNextUpgrade());
    }

    public void UpdateUI()
    {
        UpdateTutorial();
        UpdateUpgradeArrow();
        // Only exactly -1 shows the locked view, with the unlock cost and the level-0 value times
        // the multipliers; when unlocked, the displayed level is one higher, so level 0 reads as
        // 1.
        if (_currentLevel == -1)
        {
            _ui.SetAsLocked(_currentCost, GetValue(0) * GetMultiplier());
        }
        else
        {
            _ui.SetCurrentValue(GetCurrentValue());
            _ui.SetLevel(_currentLevel + 1);
            _ui.SetUpgradeText(_currentCost, GetCurrentValue(), _nextValue * GetMultiplier());
        }
    }
}
