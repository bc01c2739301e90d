/*
 * Drives MoPub ads for one scene object: it picks banner, interstitial and rewarded video unit ids
 * at Awake, requests ads, records which units the SDK reports as loaded, and shows them on demand.
 * MoPubManager's static events are attached in OnEnable and removed in OnDisable. They fill the
 * loaded lists and, unless debug is set, request a new ad after each show, close, expiry, click or
 * failure. Each show call empties the loaded list, bumps a counter kept in PlayerPrefs and flags
 * PassiveGeneration as watching an ad; the close or dismiss handler clears that flag. Dismissing
 * an interstitial or closing a rewarded video stamps lastFSSeenTime, which CanShowFS uses to space
 * interstitials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last AdManager to wake is the one other code
    /// reaches through it.
    /// </summary>
    public static AdManager instance;

    /// <summary>
    /// One-element arrays built by loadAdUnits; the fetch methods loop over them and the MoPub
    /// plugin loaders take them whole.
    /// </summary>
    string[] allRewardedVideoAdUnits;
    string[] allInterstitialAdUnits;
    string[] allBannerAdUnits;

    /// <summary>
    /// Set by FetchBanners; ShowBanner uses it to choose between creating and showing, and
    /// OnDisable and DeleteBannerAndFS destroy the banner only when it is set.
    /// </summary>
    bool bannerCreated = false;

    /// <summary>
    /// Unit ids MoPub reported as loaded; a non-empty list is what counts as ready, and showing
    /// clears the whole list, so one load allows one show.
    /// </summary>
    List<string> rewardedVideoAdUnitsLoaded = new List<string>();
    List<string> interstitialAdUnitsLoaded = new List<string>();
    List<MoPubMediationSetting> mediationSettings = new List<MoPubMediationSetting>();


    /// <summary>
    /// When true, FetchAds and DeleteBannerAndFS do nothing, handlers stop requesting new ads, and
    /// each loaded ad is shown as soon as it arrives.
    /// </summary>
    public bool debug = true;
    /// <summary>
    /// Chooses test ids over live ones in loadAdUnits; change it at runtime through ToggleSandbox
    /// so the units are reloaded.
    /// </summary>
    public bool sandbox = true;

    [Header("iOS")]
    public string iOSBannerAdUnit = "YOUR_IOS_BANNER_AD_UNIT_ID";
    public string iOSInterstitialAdUnit = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
    public string iOSRewardedVideoAdUnit = "YOUR_IOS_REWARDED_VIDEO_AD_UNIT_ID";

    [Header("iOS Test")]
    public string iOSBannerAdUnitSandbox = "YOUR_IOS_TEST_BANNER_AD_UNIT_ID";
    public string iOSInterstitialAdUnitSandbox = "YOUR_IOS_TEST_INTERSTITIAL_AD_UNIT_ID";
    public string iOSRewardedVideoAdUnitSandbox = "YOUR_IOS_TEST_REWARDED_VIDEO_AD_UNIT_ID";

    [Space]
    [Header("Android")]
    public string androidBannerAdUnit = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    public string androidInterstitialAdUnit = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public string androidRewardedVideoAdUnit = "YOUR_ANDROID_REWARDED_VIDEO_AD_UNIT_ID";

    [Header("Android Test")]
    public string androidBannerAdUnitSandbox = "YOUR_ANDROID_TEST_BANNER_AD_UNIT_ID";
    public string androidInterstitialAdUnitSandbox = "YOUR_ANDROID_TEST_INTERSTITIAL_AD_UNIT_ID";
    public string androidRewardedVideoAdUnitSandbox = "YOUR_ANDROID_TEST_REWARDED_VIDEO_AD_UNIT_ID";

    /// <summary>
    /// Units chosen by loadAdUnits; the banner show, hide and destroy calls use bannerAdUnit
    /// directly rather than the array.
    /// </summary>
    string bannerAdUnit;
    string rewardedVideoAdUnit;
    string interstitialAdUnit;

    /// <summary>
    /// Fetch gates: loadAdUnits sets all three to true, and DeleteBannerAndFS can turn off the
    /// banner and interstitial ones so later fetch calls return early.
    /// </summary>
    bool loadBanner = false;
    bool loadFS = false;
    bool loadRV = false;

    /// <summary>
    /// Run once by the reward handler and then cleared, so each show needs its own
    /// SetCurrentRewardedCallback.
    /// </summary>
    System.Action currentRewardedCallback = null;

    public event Action OnRewardedClosedCallback;
    public event Action onRewardedVideoLoadedEventCallback;
    public event Action OnInterstitialDismissedCallback;

    /// <summary>
    /// Holds DateTime's default, the minimum date, until the first ad closes, so the first
    /// interstitial is never held back by the gap check.
    /// </summary>
    public DateTime lastFSSeenTime;

    /// <summary>
    /// Lifetime show counts, read from PlayerPrefs in OnEnable and written back after every show
    /// under the two keys below.
    /// </summary>
    int fsShownCount = 0;
    int rvShownCount = 0;

    const string k_fsShown = "adsFSShown";
    const string k_rvShown = "adsRVShown";

    public float GetSecondsElapsedSinceLastFS()
    {
        return (float)(DateTime.Now - lastFSSeenTime).TotalSeconds;
    }

    public void SetCurrentRewardedCallback(Action callback)
    {
        currentRewardedCallback = callback;
    }

    /// <summary>
    /// Needs both a loaded interstitial and at least GameManager.SecondsBetweenFS seconds since the
    /// last interstitial dismiss or rewarded close; with a 60 second gap and 45 seconds elapsed it
    /// returns false even when an ad is loaded.
    /// </summary>
    public bool CanShowFS()
    {
            return HasIntersitialReady() && (GetSecondsElapsedSinceLastFS() >= GameManager.SecondsBetweenFS);
    }

    /// <summary>
    /// Unity calls Awake before OnEnable, so the unit ids are already chosen when the handlers are
    /// attached here.
    /// </summary>
    void OnEnable()
    {
        fsShownCount = PlayerPrefs.GetInt(k_fsShown, 0);
        rvShownCount = PlayerPrefs.GetInt(k_rvShown, 0);

        MoPubManager.onRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
        MoPubManager.onRewardedVideoReceivedRewardEvent += onRewardedVideoReceivedRewardEvent;
        MoPubManager.onRewardedVideoShownEvent += onRewardedVideoSucceed;
        MoPubManager.onRewardedVideoExpiredEvent += onRewardedVideoExpired;
        MoPubManager.onRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlay;
        MoPubManager.onRewardedVideoFailedEvent += onRewardedVideoFailedEvent;
        MoPubManager.onRewardedVideoClosedEvent += onRewardedVideoClosedEvent;
        MoPubManager.onRewardedVideoClickedEvent += onRewardedVideoClickedEvent;

        MoPubManager.onInterstitialLoadedEvent += onInterstitialLoaded;
        MoPubManager.onInterstitialFailedEvent += onInterstitialFailed;
        MoPubManager.onInterstitialExpiredEvent += onInterstitialExpired;
        MoPubManager.onInterstitialShownEvent += onInterstitialShown;
        MoPubManager.onInterstitialClickedEvent += onInterstitialClicked;
        MoPubManager.onInterstitialDismissedEvent += onInterstitialDismissed;

        MoPubManager.onAdClickedEvent += onAdClicked;
        MoPubManager.onAdFailedEvent += onAdFailed;
        MoPubManager.onAdLoadedEvent += onAdLoaded;
        MoPubManager.onAdExpandedEvent += onAdExpandedEvent;
        MoPubManager.onAdCollapsedEvent += onAdCollapsedEvent;

    }

    void OnDisable()
    {
        // Remove event handlers
        MoPubManager.onRewardedVideoLoadedEvent -= onRewardedVideoLoadedEvent;
        MoPubManager.onRewardedVideoReceivedRewardEvent -= onRewardedVideoReceivedRewardEvent;
        MoPubManager.onRewardedVideoShownEvent -= onRewardedVideoSucceed;
        MoPubManager.onRewardedVideoExpiredEvent -= onRewardedVideoExpired;
        MoPubManager.onRewardedVideoFailedToPlayEvent -= onRewardedVideoFailedToPlay;
        MoPubManager.onRewardedVideoFailedEvent -= onRewardedVideoFailedEvent;
        MoPubManager.onRewardedVideoClosedEvent -= onRewardedVideoClosedEvent;
        MoPubManager.onRewardedVideoClickedEvent -= onRewardedVideoClickedEvent;

        MoPubManager.onInterstitialLoadedEvent -= onInterstitialLoaded;
        MoPubManager.onInterstitialFailedEvent -= onInterstitialFailed;
        MoPubManager.onInterstitialExpiredEvent -= onInterstitialExpired;
        MoPubManager.onInterstitialShownEvent -= onInterstitialShown;
        MoPubManager.onInterstitialClickedEvent -= onInterstitialClicked;
        MoPubManager.onInterstitialDismissedEvent -= onInterstitialDismissed;

        MoPubManager.onAdClickedEvent -= onAdClicked;
        MoPubManager.onAdFailedEvent -= onAdFailed;
        MoPubManager.onAdLoadedEvent -= onAdLoaded;
        MoPubManager.onAdExpandedEvent -= onAdExpandedEvent;
        MoPubManager.onAdCollapsedEvent -= onAdCollapsedEvent;

        if (bannerCreated)
        {
            DestroyBanner();
        }

    }

    void Awake()
    {
        instance = this;

        loadAdUnits();
    }

    void loadAdUnits()
    {
        // Sandbox picks the test or live set of android unit ids.
        if (sandbox)
        {
            bannerAdUnit = androidBannerAdUnitSandbox;
            rewardedVideoAdUnit = androidRewardedVideoAdUnitSandbox;
            interstitialAdUnit = androidInterstitialAdUnitSandbox;
        }
        else
        {
            bannerAdUnit = androidBannerAdUnit;
            rewardedVideoAdUnit = androidRewardedVideoAdUnit;
            interstitialAdUnit = androidInterstitialAdUnit;
        }

        allRewardedVideoAdUnits = new string[1] { rewardedVideoAdUnit };
        allInterstitialAdUnits = new string[1] { interstitialAdUnit };
        allBannerAdUnits = new string[1] { bannerAdUnit };

        // Reloading re-enables every fetch gate, including ones DeleteBannerAndFS turned off.
        loadBanner = true;
        loadFS = true;
        loadRV = true;

        // Plugins are loaded for the units before rewarded video is initialised and before any
        // request goes out.
        MoPub.loadRewardedVideoPluginsForAdUnits(allRewardedVideoAdUnits);
        MoPub.loadInterstitialPluginsForAdUnits(allInterstitialAdUnits);
        MoPub.loadBannerPluginsForAdUnits(allBannerAdUnits);

        SetMediationSettings();

        // Initialize rewarded video if we have ad units to use
        if (!IsAdUnitArrayNullOrEmpty(allRewardedVideoAdUnits))
        {
            MoPub.initializeRewardedVideo();
        }
    }

    public void ToggleSandbox()
    {
        sandbox = !sandbox;

        // Runs before loadAdUnits, so DestroyBanner targets the banner unit that was showing.
        ClearAds();

        // After ClearAds, the MoPub plugins are dropped and loadAdUnits loads them again for the
        // new set.
        MoPub.clearPlugins();
        loadAdUnits();
    }

    /// <summary>
    /// Empties both loaded lists, so both ready checks stay false until the new units report loads.
    /// </summary>
    void ClearAds()
    {
        interstitialAdUnitsLoaded.Clear();
        rewardedVideoAdUnitsLoaded.Clear();

        DestroyBanner();
        DestroyInterstitial();
    }

    /// <summary>
    /// Rewarded videos are requested on every call; the flags only add banners and interstitials,
    /// and each fetch still honours its gate.
    /// </summary>
    public void FetchAds(bool banner, bool fs)
    {
        if (debug)
            return;

        if (banner)
            FetchBanners();

        if (fs)
            FetchInterstitials();

        FetchVideos();
    }

    private void SetMediationSettings()
    {
        // Cleared first so reloading through ToggleSandbox does not add duplicate entries; each
        // setting is keyed by network name and the list goes out with every rewarded request.
        mediationSettings.Clear();
        // Chartboost mediation settings
        var chartboostSettings = new MoPubMediationSetting("Chartboost");
        chartboostSettings.Add("customId", "the-user-id");
        // Vungle mediation settings
        var vungleSettings = new MoPubMediationSetting("Vungle");
        vungleSettings.Add("userId", "the-user-id");
        vungleSettings.Add("cancelDialogBody", "Cancel Body");
        vungleSettings.Add("cancelDialogCloseButton", "Shut it Down");
        vungleSettings.Add("cancelDialogKeepWatchingButton", "Watch On");
        vungleSettings.Add("cancelDialogTitle", "Cancel Title");

        // Add mediation setting for specific network
        mediationSettings.Add(chartboostSettings);

        // Add mediation setting for specific network
        mediationSettings.Add(vungleSettings);
    }

    public void DeleteBannerAndFS()
    {
        if (debug)
            return;

        // loadBanner is turned off only when a banner existed; with no banner, a later
        // FetchBanners can still create one.
        if (bannerCreated)
        {
            DestroyBanner();
            loadBanner = false;
        }
        // Future interstitial fetches are disabled whether or not one is loaded now.
        if (HasIntersitialReady())
        {
            DestroyInterstitial();
        }
        loadFS = false;
    }

    public bool HasRewardedVideoReady()
    {
        // In the editor a video always counts as ready, which also lets BoosterManager enable its
        // buttons there.
        if (Application.isEditor)
            return true;

        return rewardedVideoAdUnitsLoaded.Count > 0;
    }

    public bool HasIntersitialReady()
    {
        return interstitialAdUnitsLoaded.Count > 0;
    }

    public bool ShowRewardedVideo(string source)
    {
        // Returns true when a show was started; in the editor it calls the shown handler and
        // returns true with no tracking, counting or MoPub call.
        if (Application.isEditor)
        {
            onRewardedVideoSucceed("1");
            return true;
        }

        if (HasRewardedVideoReady())
        {
            MixpanelManager.Instance.TrackAdEvent("RV shown", source);
            GAManager.Instance.TrackAdShown("rv");

            rvShownCount++;
            PlayerPrefs.SetInt(k_rvShown, rvShownCount);
            // The stored count grows by one per show, so this fires once, on the fifth rewarded
            // show.
            if (rvShownCount == 5)
            {
                TenjinManager.Instance.Track5RVShown();
            }

            if (PassiveGeneration.Instance != null)
            {
                PassiveGeneration.Instance.watchingAd = true;
            }

            // The first loaded id is taken and the list cleared before showing, so a second call
            // before the next load returns false.
            var adUnit = rewardedVideoAdUnitsLoaded[0];
            rewardedVideoAdUnitsLoaded.Clear();
            MoPub.showRewardedVideo(adUnit);

            return true;
        }

        MyLog("No rewarded video ready");
        return false;
    }

    public void ShowInterstitial(string source)
    {
        if (HasIntersitialReady())
        {
            MixpanelManager.Instance.TrackAdEvent("FS shown", source);
            GAManager.Instance.TrackAdShown("fs");

            fsShownCount++;
            PlayerPrefs.SetInt(k_fsShown, fsShownCount);
            // Fires once, on the fifteenth interstitial show, because the count grows by one per
            // show.
            if (fsShownCount == 15)
            {
                TenjinManager.Instance.Track15FSShown();
            }

            if (PassiveGeneration.Instance != null)
            {
                PassiveGeneration.Instance.watchingAd = true;
            }
            // The first id is read for logging and showing before the list is cleared.
            MyLog("Calling show interstitial on " + interstitialAdUnitsLoaded[0]);
            MoPub.showInterstitialAd(interstitialAdUnitsLoaded[0]);
            interstitialAdUnitsLoaded.Clear();
        }
        else
        {
            MyLog("No interstitial ready");
        }
    }

    public void DestroyInterstitial()
    {
        // Only forgets loaded interstitials locally with no MoPub call, so ShowInterstitial has
        // nothing to show until another load.
        interstitialAdUnitsLoaded.Clear();
    }

    public void FetchVideos()
    {
        // Skipped in the editor, where readiness is already reported as true.
        if (Application.isEditor)
            return;

        if (!loadRV)
            return;

        MyLog("FetchVideos");

        // A new list replaces the old one, dropping any ids still marked loaded before the
        // requests go out.
        rewardedVideoAdUnitsLoaded = new List<string>();

        foreach (string adUnit in allRewardedVideoAdUnits)
        {
            MoPub.requestRewardedVideo(adUnit, mediationSettings);
        }
    }


    public void FetchInterstitials()
    {
        if (!loadFS)
            return;

        MyLog("FetchInterstitials");

        // As with videos, previously loaded interstitial ids are dropped before the new request.
        interstitialAdUnitsLoaded = new List<string>();

        foreach (string adUnit in allInterstitialAdUnits)
        {
            MoPub.requestInterstitialAd(adUnit);
        }
    }

    public void FetchBanners()
    {
        if (!loadBanner)
            return;

        MyLog("FetchBanner");

        foreach (string adUnit in allBannerAdUnits)
        {
            MoPub.createBanner(adUnit, MoPubAdPosition.BottomCenter);
        }

        bannerCreated = true;
    }

    static bool IsAdUnitArrayNullOrEmpty(string[] adUnitArray)
    {
        return adUnitArray == null || adUnitArray.Length == 0;
    }

    /// <summary>
    /// The first call creates the banner; later calls show the existing one.
    /// </summary>
    public void ShowBanner()
    {
        if (!bannerCreated)
            FetchBanners();
        else
            MoPub.showBanner(bannerAdUnit, true);
    }

    public void HideBanner()
    {
        MoPub.showBanner(bannerAdUnit, false);
    }

    public void DestroyBanner()
    {
        MoPub.destroyBanner(bannerAdUnit);
    }

    public void onRewardedVideoLoadedEvent(string adUnitId)
    {
        MyLog("onRewardedVideoLoadedEvent");

        // The same id can be added twice if it loads again before a show; readiness only checks
        // the count.
        rewardedVideoAdUnitsLoaded.Add(adUnitId);

        if (onRewardedVideoLoadedEventCallback != null)
        {
            MyLog("onRewardedVideoLoadedEventCallback");
            onRewardedVideoLoadedEventCallback();
        }

        if (debug)
            ShowRewardedVideo("debug");
    }

    public void onRewardedVideoSucceed(string adUnitId)
    {
        MyLog("onRewardedVideoSucceed");

        // Requests the next video as soon as one starts showing; in the editor this also runs from
        // ShowRewardedVideo, but FetchVideos returns at once there.
        if (!debug)
            FetchVideos();
    }

    public void onRewardedVideoReceivedRewardEvent(MoPubManager.RewardedVideoData adUnitId)
    {
        if (currentRewardedCallback != null)
        {
            currentRewardedCallback();
            currentRewardedCallback = null;
        }
        MyLog("onRewardedVideoReceivedRewardEvent");

        if (!debug)
            FetchVideos();
    }
    public void onRewardedVideoExpired(string adUnitId)
    {
        MyLog("onRewardedVideoExpired");

        if (!debug)
            FetchVideos();
    }
    public void onRewardedVideoFailedToPlay(string adUnitId)
    {
        MyLog("onRewardedVideoFailedToPlay");

        if (!debug)
            FetchVideos();
    }
    public void onRewardedVideoClickedEvent(string str)
    {
        MyLog("onRewardedVideoClickedEvent : " + str);

        if (!debug)
            FetchVideos();
    }
    public void onRewardedVideoClosedEvent(string str)
    {
        if (PassiveGeneration.Instance != null)
        {
            PassiveGeneration.Instance.watchingAd = false;
        }
        // A closed rewarded video resets the interstitial gap too, so CanShowFS waits the full
        // SecondsBetweenFS after either ad type.
        lastFSSeenTime = DateTime.Now;
        if (OnRewardedClosedCallback != null)
        {
            OnRewardedClosedCallback();
        }
            MyLog("onRewardedVideoClosedEvent : " + str);

        if (!debug)
            FetchVideos();
    }
    /// <summary>
    /// This handler receives an error message rather than an id; a new request goes out at once
    /// unless debug is set.
    /// </summary>
    public void onRewardedVideoFailedEvent(string errorMsg)
    {
        if (!debug)
            FetchVideos();
    }

    public void onInterstitialLoaded(string adUnitId)
    {
        MyLog("onInterstitialLoaded");

        // An interstitial requested before DeleteBannerAndFS is not kept.
        if (loadFS)
            interstitialAdUnitsLoaded.Add(adUnitId);

        if (debug)
            ShowInterstitial("debug");
    }

    public void onInterstitialFailed(string errorMsg)
    {
        if (!debug)
            FetchInterstitials();
    }

    public void onInterstitialExpired(string adUnitId)
    {
        MyLog("onInterstitialExpired");

        if (!debug)
            FetchInterstitials();
    }

    public void onInterstitialShown(string adUnitId)
    {
        MyLog("onInterstitialShown");

        // Requests the next interstitial while this one is still on screen.
        if (!debug)
            FetchInterstitials();
    }

    public void onInterstitialClicked(string adUnitId)
    {
        MyLog("onInterstitialClicked");

        TenjinManager.Instance.TrackAdClicked();

        if (!debug)
            FetchInterstitials();
    }

    public void onInterstitialDismissed(string adUnitId)
    {
        MyLog("onInterstitialDismissed");

        if (PassiveGeneration.Instance != null)
        {
            PassiveGeneration.Instance.watchingAd = false;
        }
            // Marks the end of this interstitial for the CanShowFS gap.
            lastFSSeenTime = DateTime.Now;
        if (OnInterstitialDismissedCallback != null)
        {
            OnInterstitialDismissedCallback();
        }

        if (!debug)
            FetchInterstitials();
    }

    public void onAdClicked(string adUnitId)
    {
        MyLog("onAdClicked");
    }

    public void onAdExpandedEvent(string adUnitId)
    {
        MyLog("onAdExpandedEvent");
    }

    public void onAdCollapsedEvent(string adUnitId)
    {
        MyLog("onAdCollapsedEvent");
    }

    /// <summary>
    /// The banner load event passes the banner height rather than a unit id.
    /// </summary>
    public void onAdLoaded(float bannerHeight)
    {
        MyLog("onAdLoaded");
    }

    /// <summary>
    /// Banner failures are ignored and no new banner is requested.
    /// </summary>
    public void onAdFailed(string adUnitId)
    {
    }

    void MyLog(string log)
    {
        DebugText.Log(log);
    }
}
