/*
 * Starts the engine at a build index and checks that the preload scene, index 0, runs first and
 * then opens the game scene that matches the saved test group.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void PreloadAssignsASavedGroupAndLoadsItsScene()
    {
        EngineHost.Start(0);
        EngineHost.Run(2.5f);

        string group = PlayerPrefs.GetString("CurrentABTest");
        // One named group expects scene 1, and any other group expects scene 2.
        int expected = group == "FS only after collect - 3sec" ? 1 : 2;
        Assert.Equal(expected, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameManager.Instance);
    }

    [Fact]
    public void OpeningAGameSceneFirstGoesToThePreload()
    {
        EngineHost.Start(1);
        // A single frame must be enough for the redirect to the preload.
        EngineHost.Frame();

        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }
}
