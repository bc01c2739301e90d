// Stand-in for the MoPub ads SDK: calls are printed and answered on later frames through MoPubManager's events.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

public enum MoPubAdPosition { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

// Extra settings for one ad network, sent with rewarded video requests.
public class MoPubMediationSetting : Dictionary<string, object>
{
    public MoPubMediationSetting(string adVendor)
    {
        Add("adVendor", adVendor);
    }
}

public static class MoPub
{
    // Ad units whose plugins are loaded, and those holding a loaded ad.
    private static readonly HashSet<string> plugins = new HashSet<string>();
    private static readonly HashSet<string> loaded = new HashSet<string>();

    private static void Log(string call, params object[] args)
    {
        Console.WriteLine("[MoPub] " + call + "(" + string.Join(", ", args) + ")");
    }

    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
        Log(nameof(loadRewardedVideoPluginsForAdUnits), adUnitIds);
        plugins.UnionWith(adUnitIds);
    }

    public static void loadInterstitialPluginsForAdUnits(string[] adUnitIds)
    {
        Log(nameof(loadInterstitialPluginsForAdUnits), adUnitIds);
        plugins.UnionWith(adUnitIds);
    }

    public static void loadBannerPluginsForAdUnits(string[] adUnitIds)
    {
        Log(nameof(loadBannerPluginsForAdUnits), adUnitIds);
        plugins.UnionWith(adUnitIds);
    }

    public static void clearPlugins()
    {
        Log(nameof(clearPlugins));
        plugins.Clear();
        loaded.Clear();
    }

    public static void initializeRewardedVideo()
    {
        Log(nameof(initializeRewardedVideo));
    }

    public static void requestRewardedVideo(string adUnitId, List<MoPubMediationSetting> mediationSettings = null)
    {
        Log(nameof(requestRewardedVideo), adUnitId, (mediationSettings == null ? 0 : mediationSettings.Count) + " mediation settings");
        Request(adUnitId, "onRewardedVideoLoadedEvent", "onRewardedVideoFailedEvent", adUnitId);
    }

    public static void requestInterstitialAd(string adUnitId)
    {
        Log(nameof(requestInterstitialAd), adUnitId);
        Request(adUnitId, "onInterstitialLoadedEvent", "onInterstitialFailedEvent", adUnitId);
    }

    // A standard banner is 50 dp high (density from a 360 dp wide screen).
    public static void createBanner(string adUnitId, MoPubAdPosition position)
    {
        Log(nameof(createBanner), adUnitId, position);
        // The loaded event carries a fixed 50 dp height in pixels (with this stub's 1080 wide
        // Screen, 50 x 1080 / 360 = 150), not the height of a real banner.
        Request(adUnitId, "onAdLoadedEvent", "onAdFailedEvent", 50f * Screen.width / 360f);
    }

    // A unit whose plugin was not loaded gets no ad.
    private static void Request(string adUnitId, string loadedEvent, string failedEvent, object loadedArg)
    {
        bool known = plugins.Contains(adUnitId);
        // No ad is fetched here: one frame later the answer is loaded if the unit's plugin was
        // loaded when the request was made, else failed, whereas the MoPub plugin asks the ad
        // network.
        MoPubManager.Later(0, () =>
        {
            if (known) loaded.Add(adUnitId);
            MoPubManager.Raise(known ? loadedEvent : failedEvent, known ? loadedArg : adUnitId);
        });
    }

    public static void showBanner(string adUnitId, bool shouldShow)
    {
        // Only prints here; the MoPub plugin hides or shows the banner on this call.
        Log(nameof(showBanner), adUnitId, shouldShow);
    }

    public static void destroyBanner(string adUnitId)
    {
        Log(nameof(destroyBanner), adUnitId);
        loaded.Remove(adUnitId);
    }

    // A loaded video is shown, rewarded and closed on the following frames; otherwise it fails to play.
    public static void showRewardedVideo(string adUnitId)
    {
        Log(nameof(showRewardedVideo), adUnitId);
        if (!loaded.Remove(adUnitId))
        {
            MoPubManager.Later(0, "onRewardedVideoFailedToPlayEvent", adUnitId);
            return;
        }
        MoPubManager.Later(0, "onRewardedVideoShownEvent", adUnitId);
        // No reward is configured for the unit on a server here: the SDK's unspecified reward.
        MoPubManager.Later(1, "onRewardedVideoReceivedRewardEvent",
            new MoPubManager.RewardedVideoData { adUnitId = adUnitId, label = string.Empty, amount = 0f });
        MoPubManager.Later(2, "onRewardedVideoClosedEvent", adUnitId);
    }

    public static void showInterstitialAd(string adUnitId)
    {
        Log(nameof(showInterstitialAd), adUnitId);
        if (!loaded.Remove(adUnitId))
        {
            MoPubManager.Later(0, "onInterstitialFailedEvent", adUnitId);
            return;
        }
        MoPubManager.Later(0, "onInterstitialShownEvent", adUnitId);
        MoPubManager.Later(1, "onInterstitialDismissedEvent", adUnitId);
    }
}

// Hidden object that hands the ad network's answers to the game's handlers.
public class MoPubManager : MonoBehaviour
{
    public class RewardedVideoData
    {
        public string adUnitId;
        public string label;
        public float amount;

        public override string ToString() => adUnitId + ", \"" + label + "\" x " + amount;
    }

    public static event Action<float> onAdLoadedEvent;
    public static event Action<string> onAdFailedEvent, onAdClickedEvent, onAdExpandedEvent, onAdCollapsedEvent;
    public static event Action<string> onInterstitialLoadedEvent, onInterstitialFailedEvent, onInterstitialExpiredEvent,
        onInterstitialShownEvent, onInterstitialClickedEvent, onInterstitialDismissedEvent;
    public static event Action<string> onRewardedVideoLoadedEvent, onRewardedVideoFailedEvent, onRewardedVideoExpiredEvent,
        onRewardedVideoShownEvent, onRewardedVideoClickedEvent, onRewardedVideoFailedToPlayEvent, onRewardedVideoClosedEvent;
    public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;

    private static MoPubManager instance;
    private readonly List<(int due, Action answer)> queue = new List<(int, Action)>();

    // The event is raised on a later frame: the next one, plus `after` more.
    internal static void Later(int after, string eventName, object arg)
    {
        Later(after, () => Raise(eventName, arg));
    }

    internal static void Later(int after, Action answer)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("[MoPubManager]");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<MoPubManager>();
        }
        instance.queue.Add((Time.frameCount + 1 + after, answer));
    }

    internal static void Raise(string eventName, object arg)
    {
        Console.WriteLine("[MoPub] " + eventName + "(" + arg + ")");
        Action<string> handlers = null;
        // Clicked, expired, expanded and collapsed events have no case here, so this stub never
        // raises them, though the MoPub plugin does.
        switch (eventName)
        {
            case nameof(onAdLoadedEvent): onAdLoadedEvent?.Invoke((float)arg); return;
            case nameof(onRewardedVideoReceivedRewardEvent): onRewardedVideoReceivedRewardEvent?.Invoke((RewardedVideoData)arg); return;
            case nameof(onAdFailedEvent): handlers = onAdFailedEvent; break;
            case nameof(onInterstitialLoadedEvent): handlers = onInterstitialLoadedEvent; break;
            case nameof(onInterstitialFailedEvent): handlers = onInterstitialFailedEvent; break;
            case nameof(onInterstitialShownEvent): handlers = onInterstitialShownEvent; break;
            case nameof(onInterstitialDismissedEvent): handlers = onInterstitialDismissedEvent; break;
            case nameof(onRewardedVideoLoadedEvent): handlers = onRewardedVideoLoadedEvent; break;
            case nameof(onRewardedVideoFailedEvent): handlers = onRewardedVideoFailedEvent; break;
            case nameof(onRewardedVideoShownEvent): handlers = onRewardedVideoShownEvent; break;
            case nameof(onRewardedVideoFailedToPlayEvent): handlers = onRewardedVideoFailedToPlayEvent; break;
            case nameof(onRewardedVideoClosedEvent): handlers = onRewardedVideoClosedEvent; break;
        }
        handlers?.Invoke((string)arg);
    }

    // Due answers run in order; a failing handler does not stop the others (its exception is rethrown after).
    private void Update()
    {
        int frame = Time.frameCount;
        List<(int due, Action answer)> ready = queue.FindAll(q => q.due <= frame);
        queue.RemoveAll(q => q.due <= frame);
        Exception first = null;
        foreach ((int due, Action answer) q in ready)
        {
            try
            {
                q.answer();
            }
            catch (Exception e)
            {
                if (first == null) first = e;
                else Debug.LogException(e);
            }
        }
        if (first != null) ExceptionDispatchInfo.Capture(first).Throw();
    }
}
