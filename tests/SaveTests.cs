/*
 * Two tests launch the game, change its state through UI clicks and block taps, restart it, and
 * check what comes back. The first test records score, XP and block lives while the engine is
 * paused, relaunches, and allows for hits landed since then. The second test taps under one
 * culture, quits, switches to a culture that writes decimals with a comma, boots again, and checks
 * that the values read back still match.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests : GameTest
{
    private const string Tap = Content + "UpgradeUI(Clone)[0]/";
    private const string Ball1 = Content + "UpgradeUI(Clone)[1]/";

    /// <summary>
    /// Snapshots each block's position and life so that blocks can be matched by position after the
    /// restart.
    /// </summary>
    private static List<(Vector3 at, double life)> Saved() => Play.Blocks().Select(b => (b.transform.position, b.GetLife())).ToList();

    /// <summary>
    /// Single throws unless exactly one block lies within 0.001 units of the saved position, so
    /// reloaded positions must not collide.
    /// </summary>
    private static Block At(Vector3 at) => Play.Blocks().Single(b => Vector3.Distance(b.transform.position, at) < 0.001f);

    [Fact]
    public void ScoreUpgradesBoostersAndTheLevelSystemSurviveARelaunch()
    {
        PlayerPrefs.SetString("score", "1000");
        Launch(1);
        WaitFor(Play.FirstLevelCreated, 2f);
        Play.TapAllDead();
        WaitFor(() => TextOf("Canvas/TopBar/Level") == "Level 2", 3f);
        Click(Ball1 + "BuyButton");
        Click(Tap + "BuyButton");
        Click("Canvas/BottomBar/TabButtons/BoosterButton");
        Click("Canvas/BottomBar/Tabs/Booster/TapBooster/Button");
        WaitFor(() => TextOf(Tap + "Value") == "4", 2f);

        EngineHost.Pause();
        // The stored score string must equal the live score formatted invariantly, which shows the
        // save happened before the pause.
        Assert.Equal(Game.GetScore().ToString(CultureInfo.InvariantCulture), PlayerPrefs.GetString("score"));
        double score = Game.GetScore();
        double xp = Game.GetXp();
        double nextLevelXp = Game.GetCurrentNextLevelXp();
        var blocks = Saved();
        Relaunch(1);

        Assert.Equal("Level 2", TextOf("Canvas/TopBar/Level"));
        Assert.Equal("Lvl 2", TextOf(Tap + "Level"));
        Assert.Equal("4", TextOf(Tap + "Value"));
        Assert.Equal("Lvl 1", TextOf(Ball1 + "Level"));
        Assert.True(Find("Balls/Ball1").activeSelf);
        Assert.Equal(blocks.Count, Play.Blocks().Length);
        // Blocks keep taking hits after the relaunch, and the life they lost must equal the score
        // gained: lives 5 and 3 dropping to 4 and 3 give 1.
        double hitSince = blocks.Sum(s => s.life - At(s.at).GetLife());
        Assert.Equal(score + hitSince, Game.GetScore(), 6);
        // A hit after the relaunch may raise the XP level, which keeps only the rest.
        double expectedXp = xp + hitSince >= nextLevelXp ? xp + hitSince - nextLevelXp : xp + hitSince;
        Assert.Equal(expectedXp, Game.GetXp(), 6);
    }

    [Fact]
    public void XpLevelTempScoreAndTimedBlocksSurviveARelaunch()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        try
        {
            Launch(2);
            WaitFor(() => Play.Blocks().Length > 0, 1f);
            for (int i = 0; i < 7; i++)
            {
                Play.Tap(Play.Blocks()[0]);
            }
            var blocks = Saved();
            EngineHost.Quit();
            // The device's region changes before the next launch (a comma for decimals).
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Boot();
            Launch(2);

            Assert.Equal("Level 2", TextOf("Canvas/TopBar/Level"));
            // After the seven taps above, the restored temporary score must read 7.
            Assert.Equal("7", TextOf("Canvas/TopBar/TempScore"));
            WaitFor(() => Mathf.Abs(Get<Image>("Canvas/TopBar/ProgressBar/Fill").fillAmount - 0.5f / 8.45f) < 0.001f, 1f);
            // Every block must come back at its saved position with exactly the same life.
            Assert.All(blocks, s => Assert.Equal(s.life, At(s.at).GetLife()));
            Assert.Contains(blocks, s => s.life == 3);
        }
        finally
        {
            // Puts back the caller's culture even if an assertion fails, so later tests see the
            // original culture.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
