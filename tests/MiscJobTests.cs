/*
 * Covers jobs around the main game: the rating prompt, the preload's frame-rate cap and timing
 * label, analytics and scene-change events, and the new-version alert. Side effects that are
 * printed, such as opened URLs, ad calls and event lines, are captured through Output and searched
 * as text. The developer menu shows the rating prompt or grants no-ads on demand, so the tests do
 * not wait for the timed triggers.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MiscJobTests : GameTest
{
    private const string Rating = "Canvas/RatingPopup/";
    /// <summary>
    /// The printed line expected when the game opens the store page.
    /// </summary>
    private const string StoreUrl = "OpenURL: https://play.google.com/store/apps/details?id=com.example.idleballs";

    [Fact]
    public void RatingPromptShowsFiveSecondsAfterLaunchOnceADayPassedAndFiveStarsOpenTheStore()
    {
        // A rating timer two days old satisfies the once-a-day condition.
        PlayerPrefs.SetString("NotationTimer", DateTime.Now.AddDays(-2).ToString(CultureInfo.InvariantCulture));
        Launch();
        CanvasGroup popup = Get<CanvasGroup>("Canvas/RatingPopup");
        // The popup is still transparent at 4.3 s and must be fully shown within the next second,
        // so it appears around the five-second mark.
        EngineHost.Run(4.3f);
        Assert.Equal(0f, popup.alpha);
        WaitFor(() => popup.alpha == 1f, 1f);
        // The flag is set as soon as the prompt shows, before any star is chosen.
        Assert.Equal(1, PlayerPrefs.GetInt("HasAlreadyRated"));

        string output = Output(() =>
        {
            Click(Rating + "Stars/Star5");
            // The 1.1 s run leaves time for the store opening and the popup hiding after the star.
            EngineHost.Run(1.1f);
        });

        Assert.Contains(StoreUrl, output);
        Assert.Equal(0f, popup.alpha);
    }

    [Fact]
    public void StarsLightUpToTheChosenOneAndOnlyFourOrMoreOpenTheStore()
    {
        Launch();
        CanvasGroup popup = Get<CanvasGroup>("Canvas/RatingPopup");
        Click("DeveloperMenu/Menu/ShowNote");
        Click(Rating + "Stars/Star3");
        Color[] stars = Enumerable.Range(1, 5).Select(i => Get<Image>(Rating + "Stars/Star" + i).color).ToArray();
        // Stars 1–3 share one colour and stars 4–5 another, so the chosen star and those before it
        // are lit.
        Assert.Equal(new[] { stars[0], stars[0], stars[0], stars[3], stars[3] }, stars);
        Assert.NotEqual(stars[0], stars[3]);

        // With three stars no URL opens, and the stars are swapped for the bad note. The popup
        // stays visible, then is hidden within 2 more seconds.
        string output = Output(() => EngineHost.Run(1.1f));
        Assert.DoesNotContain("OpenURL", output);
        Assert.True(Find(Rating + "BadNote").activeSelf);
        Assert.False(Find(Rating + "Stars").activeSelf);
        Assert.Equal(1f, popup.alpha);
        EngineHost.Run(2f);
        Assert.Equal(0f, popup.alpha);

        Click("DeveloperMenu/Toggle");
        Click("DeveloperMenu/Menu/ShowNote");
        Click(Rating + "Stars/Star4");
        Assert.Contains(StoreUrl, Output(() => EngineHost.Run(1.1f)));
        Assert.False(Find(Rating + "BadNote").activeSelf);
    }

    [Fact]
    public void PreloadCapsTheFrameRateAndLabelsMsAndFps()
    {
        // In Unity, -1 means no fixed rate, so a final value of 60 must come from the preload.
        Application.targetFrameRate = -1;
        EngineHost.Start(0);
        EngineHost.Run(0.5f);

        Assert.Equal(60, Application.targetFrameRate);
        // Exactly one GUI label must match "x.y ms (n fps)". A dot or a comma is accepted as the
        // separator because the number is parsed with the current culture.
        Match m = EngineHost.GuiLabels.Select(l => Regex.Match(l, @"^(\d+[.,]\d) ms \((\d+) fps\)$")).Single(x => x.Success);
        float ms = float.Parse(m.Groups[1].Value, CultureInfo.CurrentCulture);
        // The fps must match 1000/ms within one frame. For example, 16.7 ms gives 59.88, which
        // allows 59 or 60.
        Assert.InRange(int.Parse(m.Groups[2].Value), 1000f / ms - 1f, 1000f / ms + 1f);
    }

    [Fact]
    public void LaunchLevelBallPassiveIncomeAdAndPurchaseEventsReachAnalytics()
    {
        PlayerPrefs.SetInt("Mixpanel_IsTrackedEvent", 1);
        // 6 saved XP is 0.5 short of the 6.5 that level 1 needs, so killing one block raises a
        // level.
        PlayerData.SaveXp(6);
        string output = Output(() =>
        {
            Launch();
            Click(Content + "UpgradeUI(Clone)[1]/BuyButton");
            Block block = UnityEngine.Object.FindObjectsOfType<Block>()[0];
            Vector3 at = Camera.main.WorldToScreenPoint(block.transform.position);
            // Taps until the destroyed block compares equal to null.
            while (block != null)
            {
                EngineHost.Touch(at);
                EngineHost.Frame();
                EngineHost.Frame();
            }
            Click("Canvas/BottomBar/TabButtons/BoosterButton");
            Click("Canvas/BottomBar/Tabs/Booster/BallsBooster/Button");
            EngineHost.Run(0.15f);
            Click("DeveloperMenu/Menu/NoAds");
            // Pausing, backdating the last play by ten minutes and resuming makes the game pay
            // passive income on return.
            EngineHost.Pause();
            PlayerPrefs.SetString("LastTimePlayed", DateTime.Now.AddMinutes(-10).ToString(CultureInfo.InvariantCulture));
            EngineHost.Resume();
        });

        Assert.Contains("[Mixpanel] Track \"App launched\"", output);
        Assert.Contains("[Mixpanel] Track \"New ball unlocked\"", output);
        Assert.Contains("[Mixpanel] Track \"Level up\"", output);
        Assert.Contains("[Mixpanel] Track \"RV shown\"", output);
        Assert.Contains("[GameAnalytics] design event \"Ad shown:rv\"", output);
        Assert.Contains("[Mixpanel] Track \"Purchase\"", output);
        Assert.Contains("[Tenjin] SendEvent \"no_ads_purchased\"", output);
        Assert.Contains("[Mixpanel] Track \"Passive generation\"", output);
    }

    [Fact]
    public void SceneChangesReachTapjoy()
    {
        string output = Output(() => Launch());

        Assert.Contains("[Tapjoy] scene unloaded 0 Preload", output);
        Assert.Contains("[Tapjoy] scene loaded 1 Game Single", output);
        Assert.Contains("[Tapjoy] active scene changed 0 Preload -> 1 Game", output);
    }

    [Fact]
    public void NewVersionAlertFadesInAndOkHidesItAndAddsTheGift()
    {
        Launch();
        CanvasGroup alert = Get<CanvasGroup>("Canvas/NewVersionAlert");
        NewVersionAlertUI.Instance.Display(500);
        Assert.Equal("500", TextOf("Canvas/NewVersionAlert/Score"));
        // Display(500) fades the alert in. Halfway through, alpha is between 0 and 1 and
        // EngineHost.Click on OK returns false; by 1.2 s alpha is 1.
        EngineHost.Run(0.5f);
        Assert.InRange(alert.alpha, 0.01f, 0.99f);
        Assert.False(EngineHost.Click(Find("Canvas/NewVersionAlert/OK")));
        EngineHost.Run(0.7f);
        Assert.Equal(1f, alert.alpha);

        Click("Canvas/NewVersionAlert/OK");

        Assert.Equal(0f, alert.alpha);
        // OK adds the 500 gift to the score.
        Assert.Equal("500", TextOf("Canvas/TopBar/Score"));
    }
}
