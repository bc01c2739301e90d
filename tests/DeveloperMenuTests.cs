using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DeveloperMenuTests : GameTest
{
    private const string Menu = "DeveloperMenu/Menu/";
    private static readonly string NL = Environment.NewLine;

    private static void TapABlock()
    {
        // Indexes the first block found, so it throws if none is on screen.
        Block block = UnityEngine.Object.FindObjectsOfType<Block>()[0];
        EngineHost.Touch(Camera.main.WorldToScreenPoint(block.transform.position));
        EngineHost.Frame();
        EngineHost.Frame();
    }

    [Fact]
    public void ToggleAdSwitchesIdfaTenjinTestsAndDebugText()
    {
        EngineHost.Start(0);
        EngineHost.Frame();
        Click("DeveloperMenu/Toggle");
        // The first toggle hides both the menu and the debug text; the second click opens the menu
        // again before its buttons are used.
        Assert.False(Find(Menu.TrimEnd('/')).activeSelf);
        Assert.False(Find("DeveloperMenu/DebugText").activeSelf);
        Click("DeveloperMenu/Toggle");

        string output = Output(() =>
        {
            Click(Menu + "AdUnit");
            Click(Menu + "DebugAd");
            Click(Menu + "ShowIDFA");
            Click(Menu + "TenjinEvent");
            Click(Menu + "TenjinTransaction");
        });

        // Button labels hold two lines joined by Environment.NewLine, so this one reads "AdUnit",
        // then "Prod".
        Assert.Equal("AdUnit" + NL + "Prod", TextOf(Menu + "AdUnit/Text"));
        Assert.Contains("[MoPub] loadBannerPluginsForAdUnits(3f2c9a1e7b5d4e08a6c1f0b2d9e47a15)", output);
        Assert.Equal("Debug" + NL + "On", TextOf(Menu + "DebugAd/Text"));
        Assert.Contains("[Tenjin] SendEvent \"TestEvent2NoArgs\"", output);
        Assert.Contains("[Tenjin] SendEvent \"TestEvent2\" value \"100\"", output);
        Assert.Contains("[Tenjin] Transaction \"9876432102\"", output);
        // The debug text collects what the IDFA and Tenjin buttons log, and the Clear button below
        // it empties it to an empty string.
        string log = TextOf("DeveloperMenu/DebugText");
        Assert.Contains("IDFA: " + NL + "trackingEnabled: False", log);
        Assert.Contains("Tenjing SendTransactionTest", log);
        Click("DeveloperMenu/DebugText/Clear");
        Assert.Equal(string.Empty, TextOf("DeveloperMenu/DebugText"));
    }

    [Fact]
    public void MoneyNoAdsBallAndNoteShortcutsActOnTheGame()
    {
        Launch();
        TapABlock();
        Click(Menu + "AddMoney");
        Assert.Equal("101", TextOf("Canvas/TopBar/Score"));

        Assert.Contains("destroyBanner", Output(() => Click(Menu + "NoAds")));
        Assert.Equal("Ads removed", TextOf("Canvas/BottomBar/Tabs/Settings/NoAds/Text"));

        Click(Content + "UpgradeUI(Clone)[1]/BuyButton");
        EngineHost.Pause();
        EngineHost.Resume();
        Click(Menu + "AddBall");
        // Single fails unless exactly one ball is named "Ball(Clone)". That ball is the one just
        // added; its level 0 and non-zero velocity show it starts unupgraded and already moving.
        Ball added = UnityEngine.Object.FindObjectsOfType<Ball>().Single(b => b.name == "Ball(Clone)");
        Assert.Equal(0, added.Upgrade.GetCurrentLevel());
        Assert.NotEqual(Vector2.zero, added.GetComponent<Rigidbody2D>().velocity);

        Click(Menu + "ShowNote");
        Assert.Equal(1f, Get<CanvasGroup>("Canvas/RatingPopup").alpha);
        // Showing the note also closes the menu, as a scene change does.
        Assert.False(Find(Menu.TrimEnd('/')).activeSelf);
    }

    [Fact]
    public void SceneButtonsResetDataAndResetPrefsAndQuit()
    {
        Launch();
        Click(Menu + "Scenes/SceneButton(Clone)[1]");
        // The second scene button loads build index 2 and closes the menu.
        WaitFor(() => SceneManager.GetActiveScene().buildIndex == 2, 1f);
        Assert.False(Find(Menu.TrimEnd('/')).activeSelf);

        EngineHost.Run(0.2f);
        TapABlock();
        EngineHost.Pause();
        EngineHost.Resume();
        Click("DeveloperMenu/Toggle");
        Click(Menu + "Reset");
        // Reset removes the saved A/B group at once. The frames run after it keep scene 2 active,
        // and the total score reads 0.
        Assert.False(PlayerPrefs.HasKey("CurrentABTest"));
        EngineHost.Run(0.2f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0, Game.GetTotalScore());

        // The key is present before ResetPrefs, so its absence after the quit shows the prefs were
        // deleted rather than never written.
        Assert.True(PlayerPrefs.HasKey("NotationTimer"));
        Click("DeveloperMenu/Toggle");
        Click(Menu + "ResetPrefs");
        Assert.True(EngineHost.HasQuit);
        Assert.False(PlayerPrefs.HasKey("NotationTimer"));
    }
}
