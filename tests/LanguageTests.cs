/*
 * Checks that UI texts follow CultureInfo.CurrentUICulture, which LaunchIn sets before launching
 * and restores afterwards. A culture with no translation must show English.
 */
using System;
using System.Globalization;
using Xunit;

public class LanguageTests : GameTest
{
    private void LaunchIn(string culture, Action check)
    {
        CultureInfo old = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try
        {
            Launch();
            check();
        }
        finally
        {
            // Restoring in finally keeps a failed assertion from leaking the test culture into
            // later tests.
            CultureInfo.CurrentUICulture = old;
        }
    }

    [Fact]
    public void TextsFollowTheDeviceLanguageAndRefreshReachesHiddenTexts()
    {
        LaunchIn("fr-FR", () =>
        {
            Assert.Equal("Réglages", TextOf("Canvas/BottomBar/TabButtons/SettingsButton/Text"));
            Assert.Equal("Niveau 1", TextOf("Canvas/TopBar/Level"));
            Assert.Equal("Tapoter", TextOf(Content + "UpgradeUI(Clone)[0]/Name"));

            // BadNote is inactive at launch, so it is checked only after RefreshLanguage, which
            // must also reach hidden texts.
            TranslationManager.Instance.RefreshLanguage();

            Assert.StartsWith("Merci !", TextOf("Canvas/RatingPopup/BadNote"));
        });
    }

    [Fact]
    public void ALanguageWithoutSlotFallsBackToEnglish()
    {
        // Dutch serves as a culture with no translation.
        LaunchIn("nl-NL", () =>
        {
            Assert.Equal("Settings", TextOf("Canvas/BottomBar/TabButtons/SettingsButton/Text"));
            Assert.Equal("Level 1", TextOf("Canvas/TopBar/Level"));
            Assert.Equal("Tap", TextOf(Content + "UpgradeUI(Clone)[0]/Name"));
        });
    }
}
