using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AdTests : GameTest
{
    private const string Collect = "Canvas/TopBar/CollectButton";

    [Fact]
    public void BannerAtStartAndFullScreenOnlyWhenLoadedAndCooledDown()
    {
        var log = new StringWriter();
        TextWriter stdout = Console.Out;
        // Output stays redirected for the whole test so that lines printed during startup are
        // counted too. The finally block puts stdout back for later tests.
        Console.SetOut(log);
        try
        {
            ChooseScene(2);
            EngineHost.Start(0);
            // Runs 1/60 s frames until scene 2 is active and fails after 300 of them, about five
            // seconds of game time.
            for (int frame = 0; SceneManager.GetActiveScene().buildIndex != 2; frame++)
            {
                Assert.True(frame < 300, "no game scene");
                EngineHost.Run(1f / 60);
            }
            EngineHost.Frame();
            Assert.Contains("createBanner", log.ToString());
            Click(Collect);
            Assert.Equal(0, Shown(log));

            WaitFor(() => Get<Button>(Collect).interactable, 5.5f);
            Click(Collect);
            Assert.Equal(1, Shown(log));

            WaitFor(() => Get<Button>(Collect).interactable, 5.5f);
            Assert.True(AdManager.instance.HasIntersitialReady());
            Click(Collect);
            Assert.Equal(1, Shown(log));
        }
        finally
        {
            Console.SetOut(stdout);
        }
    }

    [Fact]
    public void RewardedVideoRewardsOnce()
    {
        const string tap = "Canvas/BottomBar/Tabs/Booster/TapBooster/";
        Launch(1);
        Click("Canvas/BottomBar/TabButtons/BoosterButton");
        Click(tap + "Button");
        WaitForVideoShown();
        WaitFor(() => !PassiveGeneration.Instance.watchingAd, 1f);

        // The video already rewarded and closed, so this hand-fired reward is a second one. The
        // description must still read about 30 s (00:29 or 00:30), not about 01:00.
        AdManager.instance.onRewardedVideoReceivedRewardEvent(new MoPubManager.RewardedVideoData());
        EngineHost.Frame();
        Assert.Matches("^00:(29|30)$", TextOf(tap + "Description"));
    }

    private static int Shown(StringWriter log)
    {
        return Regex.Matches(log.ToString(), "Ad shown:fs").Count;
    }
}
