/*
 * Checks the passive-income popup that appears when the game is relaunched after time away, and
 * the top bar's collect button that moves the temporary score into the score. ReturnAfter prepares
 * each popup test: it buys the first ball, quits, backdates the saved last-played time and
 * launches again, so the popup offers a reward based on the gap. Each popup test reads that reward
 * from the popup text and compares it with the top bar and Game.GetScore after collecting. The
 * last test taps a block instead, then checks the collect button's ad call, its transfer and its
 * cooldown.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IncomeTests : GameTest
{
    /// <summary>
    /// Path prefix for the popup's children, joined with names such as "Reward" and "Collect".
    /// </summary>
    private const string Popup = "Canvas/PassiveIncomePopup/";
    private const string Score = "Canvas/TopBar/Score";

    [Fact]
    public void ReturningAfterTimeAwayPaysTheRewardShownInThePopup()
    {
        ReturnAfter(100);
        double reward = double.Parse(TextOf(Popup + "Reward"));
        // The bounds work out to 200 and 210, since 1 × 2 × 100 = 200 and 1 × 2 × 105 = 210. The
        // extra five seconds leave room for time that passes between backdating and the popup
        // computing its reward.
        Assert.InRange(reward, 1 * 2 * 100, 1 * 2 * 105);

        Click(Popup + "Collect");
        Assert.False(Find("Canvas/PassiveIncomePopup").activeSelf);
        // The top-bar label must be "+" followed by the reward exactly as double.ToString formats
        // it.
        Assert.Equal("+" + reward, TextOf("Canvas/TopBar/Reward"));
        // The 1.7 s run gives the collected amount time to reach the score before it is compared
        // to six decimals.
        EngineHost.Run(1.7f);
        Assert.Equal(reward, Game.GetScore(), 6);
    }

    [Fact]
    public void DoubleCollectPaysTwiceAfterARewardedVideo()
    {
        ReturnAfter(100);
        double reward = double.Parse(TextOf(Popup + "Reward"));
        Assert.True(Get<Button>(Popup + "DoubleCollect").interactable);
        Assert.Equal("Collect x2", TextOf(Popup + "DoubleCollect/Text"));

        Click(Popup + "DoubleCollect");
        // The popup closes after the video's reward, so the test polls for up to 4 s.
        WaitFor(() => !Find("Canvas/PassiveIncomePopup").activeSelf, 4f);

        // The popup keeps showing the doubled amount after closing, so a reward of 200 must read
        // "400".
        Assert.Equal((2 * reward).ToString(), TextOf(Popup + "Reward"));
        Assert.Equal("+" + 2 * reward, TextOf("Canvas/TopBar/Reward"));
    }

    [Fact]
    public void ARevenueMultiplierIsPaidOnceOnTheScoreWithoutTempScore()
    {
        PlayerPrefs.SetInt("RevenueMultiplier", 2);
        ReturnAfter(100, 1);
        double reward = double.Parse(TextOf(Popup + "Reward"));
        // With a multiplier of 2 the range becomes 400 to 420, twice the plain case, which shows
        // the multiplier enters the reward once.
        Assert.InRange(reward, 2 * 1 * 2 * 100, 2 * 1 * 2 * 105);

        // The score is read just before collecting so that only the gain is compared.
        double score = Game.GetScore();
        Click(Popup + "Collect");
        EngineHost.Run(1.7f);
        // The ball's own hits, 2 each, come on top.
        Assert.InRange(Game.GetScore() - score, reward, reward + 40);
    }

    [Fact]
    public void CollectButtonMovesTheTempScoreToTheScoreThenRests()
    {
        // A revenue multiplier of 2 doubles each hit, once.
        PlayerPrefs.SetInt("RevenueMultiplier", 2);
        Launch(2);
        WaitFor(() => UnityEngine.Object.FindObjectsOfType<Block>().Length > 0, 3f);
        Vector3 at = Camera.main.WorldToScreenPoint(UnityEngine.Object.FindObjectsOfType<Block>()[0].transform.position);
        // Each tap gets two frames to register, and three taps at 2 each give the expected "6",
        // while Score stays "0".
        for (int i = 0; i < 3; i++)
        {
            EngineHost.Touch(at);
            EngineHost.Frame();
            EngineHost.Frame();
        }
        Assert.Equal("6", TextOf("Canvas/TopBar/TempScore"));
        Assert.Equal("0", TextOf(Score));

        var log = new StringWriter();
        TextWriter stdout = Console.Out;
        // Standard output is captured around the click because the ad call is checked as printed
        // text. The finally block restores it even if the click throws.
        Console.SetOut(log);
        try
        {
            Click("Canvas/TopBar/CollectButton");
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.Contains("showInterstitialAd", log.ToString());
        EngineHost.Run(1.7f);
        Assert.Equal("6", TextOf(Score));
        Assert.Equal("0", TextOf("Canvas/TopBar/TempScore"));

        var button = Get<Button>("Canvas/TopBar/CollectButton");
        // The cooldown is checked 1.7 + 2.8 = 4.5 s after the click, when the button must still be
        // off. It must turn on within a further 1.5 s, so by 6 s at most.
        EngineHost.Run(2.8f);
        Assert.False(button.interactable);
        WaitFor(() => button.interactable, 1.5f);
    }

    /// <summary>Unlocks the first ball (power 1), quits, comes back seconds later and waits for the popup's buttons.</summary>
    private void ReturnAfter(int seconds, int scene = 2)
    {
        Launch(scene);
        Click(Content + "UpgradeUI(Clone)[1]/BuyButton");
        EngineHost.Quit();
        // Quit followed by Boot stands for a fresh start, so the next Launch reads the changed
        // preference.
        Boot();
        // The invariant culture keeps the saved time string independent of the test machine's
        // culture.
        PlayerPrefs.SetString("LastTimePlayed", DateTime.Now.AddSeconds(-seconds).ToString(CultureInfo.InvariantCulture));
        Launch(scene);
        WaitFor(() => Find(Popup + "Collect").activeSelf, 4f);
    }
}
