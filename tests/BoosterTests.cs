/*
 * Checks the boosters through the Booster tab. Before a video loads, the tap booster's button is
 * disabled and reads "No video". Each watched video then starts or extends the booster by 30 s and
 * raises the first upgrade's shown value from 1 to 2, and the time left survives a quit and
 * relaunch. The second test checks the Booster tab button's colours. It stays plain at level 3,
 * glows at level 4 and takes the Upgrades button's launch colour once opened, which also saves the
 * tutorial key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BoosterTests : GameTest
{
    private const string TabButton = "Canvas/BottomBar/TabButtons/BoosterButton";
    private const string Tap = "Canvas/BottomBar/Tabs/Booster/TapBooster/";

    [Fact]
    public void RewardedVideoStartsAndExtendsABoosterThatSurvivesARestart()
    {
        ChooseScene(1);
        EngineHost.Start(0);
        for (int frame = 0; SceneManager.GetActiveScene().buildIndex != 1; frame++)
        {
            Assert.True(frame < 300, "no game scene");
            EngineHost.Run(1f / 60);
        }
        EngineHost.Frame();
        Assert.False(Get<Button>(Tap + "Button").interactable);
        Assert.Equal("No video", TextOf(Tap + "Button/Text"));
        WaitFor(() => Get<Button>(Tap + "Button").interactable, 1f);
        Assert.Equal("Boost", TextOf(Tap + "Button/Text"));
        Assert.Equal("Duration: 30s", TextOf(Tap + "Description"));
        Assert.Equal("1", TextOf(Content + "UpgradeUI(Clone)[0]/Value"));

        Click(TabButton);
        Watch();
        Assert.Equal("Extend", TextOf(Tap + "Button/Text"));
        Assert.InRange(SecondsLeft(), 28, 30);
        Assert.Equal("2", TextOf(Content + "UpgradeUI(Clone)[0]/Value"));
        Watch();
        // A second watch adds 30 s to the roughly 29 left, giving 58 to 60.
        Assert.InRange(SecondsLeft(), 58, 60);

        Relaunch(1);
        // Relaunch quits, boots a new process on the same prefs file and launches again. The lower
        // bound of 55 leaves room for the seconds that takes.
        Assert.InRange(SecondsLeft(), 55, 60);
        Assert.Equal("2", TextOf(Content + "UpgradeUI(Clone)[0]/Value"));
    }

    [Fact]
    public void CompletingLevelTwoMakesTheBoosterTabGlowUntilItIsOpened()
    {
        Launch(1);
        var image = Get<Image>(TabButton);
        Color plain = image.color;
        Color marked = Get<Image>("Canvas/BottomBar/TabButtons/UpgradesButton").color;
        Color glow = new Color(1f, 0.45f, 0.1f);

        TapBlocksUntilLevel(3);
        Assert.Equal(plain, image.color);
        TapBlocksUntilLevel(4);
        Assert.Equal(glow, image.color);
        Assert.Equal(Color.white, Get<Text>(TabButton + "/Text").color);

        Click(TabButton);
        // The colour read from the Upgrades button at launch is taken as the look of the open tab.
        Assert.Equal(marked, image.color);
        Assert.True(PlayerPrefs.HasKey("BoosterTutorialWatched"));
    }

    private static void Watch()
    {
        Click(Tap + "Button");
        WaitForVideoShown();
        WaitFor(() => !PassiveGeneration.Instance.watchingAd && Get<Button>(Tap + "Button").interactable, 1f);
    }

    /// <summary>
    /// Reads text of the form mm:ss: "00:29" gives 29 and "01:00" gives 60.
    /// </summary>
    private static int SecondsLeft()
    {
        string[] parts = TextOf(Tap + "Description").Split(':');
        return int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
    }

    /// <summary>
    /// Taps every block on screen in passes, running two frames after each tap, until the level
    /// equals the target. A pass that ends past the target keeps the wait going until the 8 s
    /// timeout.
    /// </summary>
    private static void TapBlocksUntilLevel(int level)
    {
        WaitFor(() =>
        {
            foreach (Block block in Object.FindObjectsOfType<Block>())
            {
                EngineHost.Touch(Camera.main.WorldToScreenPoint(block.transform.position));
                EngineHost.Frame();
                EngineHost.Frame();
            }
            return Game.GetLevel() == level;
        }, 8f);
    }
}
