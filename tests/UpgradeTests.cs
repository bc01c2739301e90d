/*
 * Exercises the upgrade panels through their UI paths: purchases from seeded PlayerPrefs, repeat
 * buying while the button is held, unlocking the first ball, and the one-time hold hint. Panels
 * are addressed by index under the content list; index 0 is the tap upgrade and index 1 the first
 * ball.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class UpgradeTests : GameTest
{
    private const string Tap = Content + "UpgradeUI(Clone)[0]/";
    private const string Ball1 = Content + "UpgradeUI(Clone)[1]/";

    private static string Cost(string panel) => Get<TextMeshProUGUI>(panel + "BuyButton/Text").text;

    [Fact]
    public void UpgradesAreBoughtOnePerClickRepeatedWhileHeldAndUnlockBalls()
    {
        PlayerPrefs.SetString("score", "100000");
        PlayerPrefs.SetInt("tap_level", 7);
        Launch(1);
        // Saved level 7 shows as "Lvl 8".
        Assert.Equal("Lvl 8", TextOf(Tap + "Level"));
        // Worked: 10 × 1.15^8 ≈ 30.59, shown rounded as "31".
        Assert.Equal("31", Cost(Tap));

        Click(Tap + "BuyButton");
        EngineHost.Run(0.6f);
        Assert.Equal("Lvl 9", TextOf(Tap + "Level"));
        // The score drops by the unrounded cost, not the displayed "31".
        Assert.Equal(100000 - 10 * System.Math.Pow(1.15f, 8), Game.GetScore(), 3);
        Click(Tap + "BuyButton");
        Assert.Equal("19", TextOf(Tap + "Value"));
        // Two purchases later the cost is 10 × 1.15^10 ≈ 40.46, shown as "40".
        Assert.Equal("40", Cost(Tap));

        Assert.True(EngineHost.Hold(Find(Tap + "BuyButton"), 1f));
        EngineHost.Run(0.6f);
        int level = int.Parse(TextOf(Tap + "Level").Substring(4));
        // Holding buys repeatedly, so the level ends somewhere between 14 and 40.
        Assert.InRange(level, 14, 40);

        double score = Game.GetScore();
        Ball ball = Game.GetBalls()[0];
        Assert.False(ball.gameObject.activeSelf);
        Click(Ball1 + "BuyButton");
        // Buying the first ball activates it and launches it at speed 5.
        Assert.True(ball.gameObject.activeSelf);
        Assert.Equal(5f, ball.GetComponent<Rigidbody2D>().velocity.magnitude, 2);
        Assert.True(Game.GetScore() >= score, "the first ball is free; a hit in its first frame may pay");
        Assert.Equal("Lvl 1", TextOf(Ball1 + "Level"));
        Assert.Equal("17", Cost(Ball1));
    }

    [Fact]
    public void MoreThanFiveQuickClicksShowTheHoldHintOnce()
    {
        PlayerPrefs.SetString("score", "1000000");
        Launch(1);
        Transform bubble = Find("Canvas/TutorialBubble").transform;

        ClickTimes(6);
        // Six quick clicks do not show the bubble or store the tutorial key.
        Assert.Equal(0f, bubble.localScale.x);
        Assert.False(PlayerPrefs.HasKey("UPGRADE_TUTORIAL"));

        ClickTimes(7);
        // Seven quick clicks show the hint and store the key.
        WaitFor(() => bubble.localScale.x == 1f, 1f);
        Assert.Equal("Hold the button to buy faster!", TextOf("Canvas/TutorialBubble/Text"));
        Assert.True(PlayerPrefs.HasKey("UPGRADE_TUTORIAL"));

        WaitFor(() => bubble.localScale.x == 0f, 5f);
        ClickTimes(7);
        // Once the key is stored, a further burst of seven leaves the hint hidden.
        Assert.Equal(0f, bubble.localScale.x);
    }

    private static void ClickTimes(int count)
    {
        foreach (int i in Enumerable.Range(0, count))
        {
            Click(Tap + "BuyButton");
        }
        // The 1.1-second run after each burst gives the hint time to appear.
        EngineHost.Run(1.1f);
    }
}
