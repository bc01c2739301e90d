/*
 * Checks the bottom-bar tabs, the mute setting and the no-ads store. The tab test clicks each tab
 * button and verifies that exactly one tab is open, with its button disabled and coloured as
 * marked. Mute sets every AudioSource volume to 0 or 1 and survives Relaunch. Store tests cover
 * the button text and price with and without network, a declined purchase, and a developer-menu
 * grant whose effect on banner and full-screen ad calls is read from captured output.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    private const string Buttons = "Canvas/BottomBar/TabButtons/";
    private const string Settings = "Canvas/BottomBar/Tabs/Settings/";

    [Fact]
    public void OneTabIsOpenAtATimeAndItsButtonIsMarked()
    {
        Launch(1);
        string[] tabs = { "Upgrades", "Booster", "Settings" };
        string[] buttons = { "UpgradesButton", "BoosterButton", "SettingsButton" };
        // The marked colour is taken at launch, when the Upgrades tab is open.
        Color marked = Get<Image>(Buttons + buttons[0]).color;

        foreach (int open in new[] { 0, 1, 2, 0 })
        {
            // The open tab's button is not interactable, so the button is clicked only when its
            // tab is closed.
            if (Get<Button>(Buttons + buttons[open]).interactable)
            {
                Click(Buttons + buttons[open]);
            }
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(i == open, Find("Canvas/BottomBar/Tabs/" + tabs[i]).activeSelf);
                Assert.Equal(i != open, Get<Button>(Buttons + buttons[i]).interactable);
                Assert.Equal(i == open, Get<Image>(Buttons + buttons[i]).color == marked);
            }
        }
    }

    [Fact]
    public void MuteTogglesEverySoundAndIsRememberedAfterQuit()
    {
        Launch(1);
        Click(Buttons + "SettingsButton");
        Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => Assert.Equal(1f, s.volume));

        Click(Settings + "Sound");
        // Assert.All passes on an empty set, so this checks that sounds exist.
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<AudioSource>());
        Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => Assert.Equal(0f, s.volume));
        Assert.Equal("Unmute sound", TextOf(Settings + "Sound/Text"));
        Assert.Equal("SoundOff", Get<Image>("Canvas/TopBar/Sound").sprite.name);
        Click(Settings + "Sound");
        Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => Assert.Equal(1f, s.volume));
        Assert.Equal("SoundOn", Get<Image>("Canvas/TopBar/Sound").sprite.name);
        // The third click leaves sound muted, so Relaunch tests that the muted state is
        // remembered.
        Click(Settings + "Sound");

        Relaunch(1);
        Click(Buttons + "SettingsButton");
        EngineHost.Frame();
        Assert.Equal("Unmute sound", TextOf(Settings + "Sound/Text"));
        Assert.Equal("SoundOff", Get<Image>("Canvas/TopBar/Sound").sprite.name);
        Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => Assert.Equal(0f, s.volume));
    }

    [Fact]
    public void StoreShowsThePriceAndAPurchaseAnswersUnpaid()
    {
        Launch(1);
        Click(Buttons + "SettingsButton");

        Assert.Equal("Remove ads", TextOf(Settings + "NoAds/Text"));
        // Only the digits are checked, as the currency format may vary.
        Assert.Contains("3.49", TextOf(Settings + "Price"));
        Assert.Null(Program.Find(Settings + "Restore"));

        Click(Settings + "NoAds");
        EngineHost.Run(0.1f);
        // The declined payment shows in the debug text and changes nothing: the button stays
        // usable and no purchase key is saved.
        Assert.Contains("PaymentDeclined", TextOf("DeveloperMenu/DebugText"));
        Assert.Equal("Remove ads", TextOf(Settings + "NoAds/Text"));
        Assert.True(Get<Button>(Settings + "NoAds").interactable);
        Assert.False(PlayerPrefs.HasKey("HasPurchasedNoAds"));
    }

    [Fact]
    public void WithoutNetworkTheShopShowsNotConnectedUntilItReturns()
    {
        EngineHost.NetworkReachable = false;
        Launch(1);
        Click(Buttons + "SettingsButton");

        Assert.Equal("Not connected", TextOf(Settings + "NoAds/Text"));
        Assert.False(Get<Button>(Settings + "NoAds").interactable);
        Assert.Equal(string.Empty, TextOf(Settings + "Price"));

        EngineHost.NetworkReachable = true;
        // When the network returns, the button must come back within 2.5 s.
        WaitFor(() => Get<Button>(Settings + "NoAds").interactable, 2.5f);
        Assert.Equal("Remove ads", TextOf(Settings + "NoAds/Text"));
        Assert.Contains("3.49", TextOf(Settings + "Price"));
    }

    [Fact]
    public void NoAdsGrantRemovesBannerAndFullScreenAdsAndMarksTheButton()
    {
        Launch(2);
        Click(Buttons + "SettingsButton");
        string log = Output(() =>
        {
            Click("DeveloperMenu/Menu/NoAds");
            // Without the grant, collecting would show a full-screen ad.
            Click("Canvas/TopBar/CollectButton");
        });

        Assert.Contains("destroyBanner", log);
        Assert.DoesNotContain("showInterstitialAd", log);
        Assert.Equal("Ads removed", TextOf(Settings + "NoAds/Text"));
        Assert.False(Get<Button>(Settings + "NoAds").interactable);

        // After a relaunch with the grant saved, neither a banner nor a full-screen ad is
        // requested.
        log = Output(() => Relaunch(2));
        Assert.DoesNotContain("createBanner", log);
        Assert.DoesNotContain("requestInterstitialAd", log);
    }

    [Fact]
    public void NoAdsGrantWhileTheNextFullScreenAdLoadsStopsIt()
    {
        Launch(2);
        // Shows the loaded full-screen ad; the next one is requested and still on its way.
        Click("Canvas/TopBar/CollectButton");
        string log = Output(() =>
        {
            Click("DeveloperMenu/Menu/NoAds");
            EngineHost.Run(0.2f);
        });

        // A grant that lands while the next ad is loading stops any further request and leaves no
        // ad ready.
        Assert.DoesNotContain("requestInterstitialAd", log);
        Assert.False(AdManager.instance.HasIntersitialReady());
    }
}
