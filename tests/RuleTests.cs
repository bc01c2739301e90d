/*
 * Checks the game rules directly: the XP and block-life curves, multi-level gains, tap payment
 * limited to the life taken, upgrade cost and value formulas with bonus levels, and short-number
 * formatting. Most checks call static methods. Two tests launch scene 2 to see the rules on
 * screen.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void LevelAndXpCurveRaisesSeveralLevelsFromOneGain()
    {
        // The XP figures used here grow by 1.3 each level: 6.5, 8.45, then 10.985.
        Assert.Equal(6.5, GameManager.GetNextLevelXp(1), 4);
        Assert.Equal(8.45, GameManager.GetNextLevelXp(2), 4);
        Assert.Equal(10, GameManager.GetBlocksLife(1), 6);
        Assert.Equal(12.5, GameManager.GetBlocksLife(2), 6);

        Launch(2);
        Game.IncrementXp(30);
        Assert.Equal("Level 4", TextOf("Canvas/TopBar/Level"));
        // 30 XP passes three levels costing 25.935 in total, which leaves 4.065.
        Assert.Equal(30 - 6.5 - 8.45 - 10.985, Game.GetXp(), 4);
        Assert.Equal(GameManager.GetBlocksLife(4), Game.GetCurrentBlocksLife());
        Assert.Equal(GameManager.GetNextLevelXp(4), Game.GetCurrentNextLevelXp());
    }

    [Fact]
    public void ATapPaysOnlyTheLifeItTakes()
    {
        PlayerPrefs.SetInt("tap_level", 30);
        Launch(2);
        WaitFor(() => Play.Blocks().Length > 0, 1f);
        // Tap level 30 gives a tap value of 121, far above a block's 10 life.
        Assert.Equal("121", TextOf(Content + "UpgradeUI(Clone)[0]/Value"));

        Block block = Play.Blocks()[0];
        Play.Tap(block);
        EngineHost.Frame();
        Assert.True(block == null);
        // The tap pays only the 10 life the block had, so the score is 10 and the XP left is 10 −
        // 6.5 = 3.5.
        Assert.Equal("10", TextOf("Canvas/TopBar/TempScore"));
        Assert.Equal(10 - 6.5, Game.GetXp(), 6);
    }

    [Fact]
    public void UpgradeCostsAndValuesFollowTheCurveAndBonusLevels()
    {
        // Bonus indices step up at thresholds such as 9 and 24, clamp negatives to 0 and stop at
        // 10.
        Assert.Equal(new[] { 0, 0, 1, 1, 2, 4, 9, 10, 10 }, new[] { -1, 8, 9, 23, 24, 99, 1249, 1999, 5000 }.Select(Upgrade.GetBonusIndex));

        Upgrade ball = new Upgrade { BaseCost = 15, CostMultiplier = 2f, BaseValue = 1, ValueMultiplier = 1, FirstLevelFree = true };
        ball.SetLevel(-1);
        // With the first level free, level -1 costs 0, and level 0 costs 15 × 2 = 30 and is worth
        // 1.
        Assert.Equal((0.0, 0.0), (ball.GetCurrentCost(), ball.GetCurrentValue()));
        ball.SetLevel(0);
        Assert.Equal((30.0, 1.0), (ball.GetCurrentCost(), ball.GetCurrentValue()));
        ball.FirstLevelFree = false;
        ball.SetLevel(-1);
        Assert.Equal(15, ball.GetCurrentCost());
        ball.SetLevel(9);
        // At level 9 bonuses double each step, giving 19; with bonuses off the value is 10.
        Assert.Equal(1 + 9 * 2, ball.GetCurrentValue());
        ball.BonusEnabled = false;
        ball.SetLevel(9);
        Assert.Equal(1 + 9, ball.GetCurrentValue());

        Upgrade exp = new Upgrade { BaseValue = 10, ValueMultiplier = 1.01, PowerIsExp = true };
        exp.SetLevel(5);
        Assert.Equal(10 * Math.Pow(1.01, 5), exp.GetCurrentValue(), 6);
        exp.MinimumProgressEnabled = true;
        exp.SetLevel(5);
        // Minimum progress lifts level 5 to 15 and level 30 to 160, and level 500 carries a factor
        // of 64.
        Assert.Equal(15, exp.GetCurrentValue(), 6);
        exp.SetLevel(30);
        Assert.Equal(40 * 4, exp.GetCurrentValue(), 6);
        exp.SetLevel(500);
        Assert.Equal(10 * Math.Pow(1.01, 500) * 64, exp.GetCurrentValue(), 6);
    }

    [Fact]
    public void ShortNumbersKeepThreeDigitsAndAUnit()
    {
        // Values round to the nearest whole number, negatives show "0" and larger values keep
        // three digits plus a unit. For example, 999.6 rounds up to "1.00k", and 1e123 reaches the
        // two-letter unit "aa".
        Assert.Equal("0", 0.99.ToShortString());
        Assert.Equal("0", (-5.0).ToShortString());
        Assert.Equal("2", 1.5.ToShortString());
        Assert.Equal("999", 999.4.ToShortString());
        Assert.Equal("1.00k", 999.6.ToShortString());
        Assert.Equal("12.3k", 12345.0.ToShortString());
        Assert.Equal("123k", 123456.0.ToShortString());
        Assert.Equal("1.00m", 1e6.ToShortString());
        Assert.Equal("45.6Q", 45.6e18.ToShortString());
        Assert.Equal("1.00aa", 1e123.ToShortString());
        Assert.NotEqual(1e45.ToShortString(), 1e87.ToShortString());
        Assert.NotEqual(1e48.ToShortString(), 1e90.ToShortString());
        Assert.Equal("Inf", double.PositiveInfinity.ToShortString());
    }
}
