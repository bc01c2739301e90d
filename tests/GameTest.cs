using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the game as the player does (scenes built by the player, frames run by the engine) on a
/// PlayerPrefs file of its own, and resets the engine's world when the test ends.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const string Content = "Canvas/BottomBar/Tabs/Upgrades/Content/";
    protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "idleballs-test-" + Guid.NewGuid().ToString("N") + ".json");

    protected GameTest()
    {
        Boot();
    }

    /// <summary>A fresh process on this test's PlayerPrefs file: nothing loaded yet.</summary>
    protected void Boot()
    {
        EngineHost.Reset();
        EngineHost.PrefsPath = PrefsFile;
        EngineHost.NetworkReachable = true;
        Scenes.Register();
    }

    /// <summary>Puts this device in the A/B group that plays the given game scene (1 or 2).</summary>
    protected static void ChooseScene(int scene)
    {
        PlayerPrefs.SetString("CurrentABTest", scene == 1 ? "FS only after collect - 3sec" : "Collect button 45s");
    }

    /// <summary>Starts at the preload and runs frames until the game scene is playing.</summary>
    protected void Launch(int scene = 1)
    {
        ChooseScene(scene);
        EngineHost.Start(0);
        WaitFor(() => SceneManager.GetActiveScene().buildIndex == scene, 5f);
        EngineHost.Run(0.2f);
    }

    /// <summary>Quits (the game saves), then launches again as a new process on the same prefs.</summary>
    protected void Relaunch(int scene = 1)
    {
        EngineHost.Quit();
        Boot();
        Launch(scene);
    }

    protected static void WaitFor(Func<bool> condition, float seconds)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            EngineHost.Run(0.05f);
        }
    }

    /// <summary>
    /// Waits, frame by frame, until a video is on screen: the ad is shown, rewards and closes within
    /// three frames, so a coarser wait could miss it.
    /// </summary>
    protected static void WaitForVideoShown()
    {
        for (int frames = 0; !PassiveGeneration.Instance.watchingAd; frames++)
        {
            Assert.True(frames < 60, "no video shown");
            EngineHost.Run(1f / 60);
        }
    }

    protected static GameObject Find(string path)
    {
        var go = Program.Find(path);
        Assert.True(go != null, "no object " + path);
        return go;
    }

    protected static T Get<T>(string path) where T : Component
    {
        return Find(path).GetComponent<T>();
    }

    protected static string TextOf(string path)
    {
        return Get<Text>(path).text;
    }

    protected static void Click(string path)
    {
        Assert.True(EngineHost.Click(Find(path)), "not clickable: " + path);
        EngineHost.Frame();
    }

    protected static GameManager Game => GameManager.Instance;

    /// <summary>What the stand-ins print (ads, analytics, URLs) while the action runs.</summary>
    protected static string Output(Action action)
    {
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return log.ToString();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        File.Delete(PrefsFile);
    }
}
