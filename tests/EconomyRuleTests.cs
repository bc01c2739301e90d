/*
 * Checks the economy rules through the running game and through static helpers. These cover the
 * 120 s cap on boosters, a booster's countdown not losing time while another booster's video
 * plays, and booster time formatting. They also cover keeping or drawing an A/B group, the window
 * for passive income on return, that store purchases are never granted here, and that the mute
 * setting is written only on quit. Console capture, waits and taps come from the shared GameTest
 * base.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class EconomyRuleTests : GameTest
{
    private const string Boosters = "Canvas/BottomBar/Tabs/Booster/";

    [Fact]
    public void BoosterIsCappedAndItsCountdownPausesWhileAVideoPlays()
    {
        Launch(1);
        Click("Canvas/BottomBar/TabButtons/BoosterButton");
        // Five watches of 30 s would make 150 s, so the tap booster reading 118 to 120 shows the
        // cap.
        for (int i = 0; i < 5; i++)
        {
            Watch("TapBooster", 0);
        }
        Assert.InRange(SecondsLeft("TapBooster"), 118, 120);

        // The balls video is held on screen for 3 s of wall time. The tap booster still reads 118
        // to 120 afterwards, so those seconds were not taken off its countdown.
        Watch("BallsBooster", 3);
        Assert.InRange(SecondsLeft("TapBooster"), 118, 120);
        Assert.InRange(SecondsLeft("BallsBooster"), 29, 30);

        // These four add 120 s to the roughly 29 left, so 149 s is again capped to 118 to 120.
        Watch("BallsBooster", 0);
        Watch("BallsBooster", 0);
        Watch("BallsBooster", 0);
        Watch("BallsBooster", 0);
        Assert.InRange(SecondsLeft("BallsBooster"), 118, 120);
    }

    [Fact]
    public void BoosterTimesAreFormatted()
    {
        // 3725 s is 1 h, 2 min and 5 s. FormatHours drops a zero part, so 3605 gives "1h5s", and
        // FormatSeconds without hours keeps only "02:05".
        Assert.Equal("1h2m5s", BoosterManager.FormatHours(3725));
        Assert.Equal("1h5s", BoosterManager.FormatHours(3605));
        Assert.Equal("0s", BoosterManager.FormatHours(0));
        Assert.Equal("01:02:05", BoosterManager.FormatSeconds(3725, true));
        Assert.Equal("02:05", BoosterManager.FormatSeconds(3725, false));
        Assert.Equal("00:00:09", BoosterManager.FormatSeconds(9, true));
        Assert.Equal("10:00", BoosterManager.FormatSeconds(600, false));
    }

    [Fact]
    public void AbGroupIsKeptWhenSavedAndDrawnByCumulativeShares()
    {
        var applied = new Dictionary<string, int> { { "A", 0 }, { "B", 0 }, { "C", 0 } };
        void Register()
        {
            ABTestManager.Reset();
            ABTestManager.Instance.CreateABTest("A", 0.2f, () => applied["A"]++);
            ABTestManager.Instance.CreateABTest("B", 0.3f, () => applied["B"]++);
            ABTestManager.Instance.CreateABTest("C", 0.5f, () => applied["C"]++);
        }

        // A saved name that matches a registered group is applied and the call returns false. The
        // unknown name below makes a new draw that returns true and is saved in its place.
        PlayerPrefs.SetString("CurrentABTest", "B");
        Register();
        Assert.False(ABTestManager.Instance.GenerateOrApplyABTest());
        Assert.Equal(1, applied["B"]);

        PlayerPrefs.SetString("CurrentABTest", "Old group");
        Register();
        Assert.True(ABTestManager.Instance.GenerateOrApplyABTest());
        Assert.Equal(ABTestManager.Instance.GetCurrentABTestName(), PlayerPrefs.GetString("CurrentABTest"));

        applied = new Dictionary<string, int> { { "A", 0 }, { "B", 0 }, { "C", 0 } };
        // With shares of 0.2, 0.3 and 0.5, 400 fresh draws expect about 80, 120 and 200; each
        // range allows 40 either way.
        for (int i = 0; i < 400; i++)
        {
            PlayerPrefs.DeleteKey("CurrentABTest");
            Register();
            ABTestManager.Instance.GenerateOrApplyABTest();
        }
        Assert.InRange(applied["A"], 40, 120);
        Assert.InRange(applied["B"], 80, 160);
        Assert.InRange(applied["C"], 160, 240);
    }

    [Fact]
    public void PassiveIncomeNeedsMoreThanThreeSecondsAndStopsAtSevenDays()
    {
        Launch(2);
        Click(Content + "UpgradeUI(Clone)[1]/BuyButton");

        // An absence of 3 s gives no popup and one of 4 s does, so income needs more than three
        // seconds away.
        ComeBackAfter(3);
        Assert.False(Find("Canvas/PassiveIncomePopup").activeSelf);
        ComeBackAfter(4);
        Assert.True(Find("Canvas/PassiveIncomePopup").activeSelf);
        // Thirty days away pays only seven days: 2 × 7 × 24 × 3600 = 1,209,600, in the game's
        // short number format.
        ComeBackAfter(30 * 24 * 3600);
        EngineHost.Run(2.6f);
        Assert.Equal((1.0 * 2 * 7 * 24 * 3600).ToShortString(), TextOf("Canvas/PassiveIncomePopup/Reward"));
    }

    [Fact]
    public void StoreDeclinesAndValidatorRefusesEveryReceipt()
    {
        Launch(1);
        string buy = "Canvas/BottomBar/Tabs/Settings/NoAds";
        Click("Canvas/BottomBar/TabButtons/SettingsButton");
        // The flag is static and shared by every test, so the finally block turns it off again
        // whatever happens.
        FakeStore.PayPurchases = true;
        try
        {
            Click(buy);
            // Running 0.1 s lets the store's queued step answer on a later frame before the next
            // click.
            EngineHost.Run(0.1f);
            Click(buy);
            EngineHost.Run(0.1f);
        }
        finally
        {
            FakeStore.PayPurchases = false;
        }

        // The store paid, yet nothing is granted: no prefs key, the label unchanged and
        // interstitials still loaded.
        Assert.False(PlayerPrefs.HasKey("HasPurchasedNoAds"));
        Assert.False(InAppManager.HasPurchasedNoAds);
        Assert.Equal("Remove ads", TextOf(buy + "/Text"));
        Assert.True(AdManager.instance.HasIntersitialReady());
    }

    [Fact]
    public void MuteIsSavedOnQuitNotOnPause()
    {
        const string sound = "Canvas/BottomBar/Tabs/Settings/Sound";
        Launch(1);
        Click("Canvas/BottomBar/TabButtons/SettingsButton");
        Click(sound);
        EngineHost.Pause();
        // Pausing leaves the choice unsaved; only the quit writes it.
        Assert.False(PlayerPrefs.HasKey("SoundMuted"));
        EngineHost.Quit();
        Assert.True(PlayerPrefs.HasKey("SoundMuted"));

        // The new process reads the saved mute. Clicking unmutes it, the key stays until the quit,
        // and the quit then deletes it, so mute is kept as the key's presence.
        Boot();
        Launch(1);
        Click("Canvas/BottomBar/TabButtons/SettingsButton");
        Click(sound);
        Assert.True(PlayerPrefs.HasKey("SoundMuted"));
        EngineHost.Quit();
        Assert.False(PlayerPrefs.HasKey("SoundMuted"));
    }

    /// <summary>Goes to the background and comes back with the saved time set that many seconds back (early in a second).</summary>
    private static void ComeBackAfter(int seconds)
    {
        EngineHost.Pause();
        // The invariant-culture text of the saved time drops milliseconds, so starting early in a
        // second keeps the error small. At 10:00:00.150 with 4 s, the saved 09:59:56 reads as
        // about 4.15 s away, not nearly 5.
        while (DateTime.Now.Millisecond > 200)
        {
            Thread.Sleep(10);
        }
        PlayerPrefs.SetString("LastTimePlayed", DateTime.Now.AddSeconds(-seconds).ToString(CultureInfo.InvariantCulture));
        EngineHost.Resume();
        EngineHost.Frame();
    }

    private static void Watch(string booster, int videoSeconds)
    {
        Click(Boosters + booster + "/Button");
        WaitForVideoShown();
        // Sleeping runs no frames, so the video stays on screen for that much wall time.
        Thread.Sleep(videoSeconds * 1000);
        WaitFor(() => !PassiveGeneration.Instance.watchingAd && Get<Button>(Boosters + booster + "/Button").interactable, 1f);
    }

    private static int SecondsLeft(string booster)
    {
        // Same mm:ss reading as in the booster tests: "02:00" gives 120.
        string[] parts = TextOf(Boosters + booster + "/Description").Split(':');
        return int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
    }
}
