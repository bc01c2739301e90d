/*
 * Lets players extend boosters by watching rewarded videos. Booster buttons stay inactive until
 * AdManager reports a video ready; WatchRV then shows one after a short delay, with the chosen
 * booster's IncreaseBooster as the reward callback. Countdowns stop while the video plays, and
 * when AdManager raises its rewarded-closed event the elapsed time is added back to every booster
 * and availability is checked again. BoostersData and BoosterData carry booster state for saving
 * and loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoosterManager : MonoBehaviour
{
    [SerializeField]
    List<Booster> boosters;

    AdManager adManager;
    DateTime rvStartedTime;

    /// <summary>
    /// Each is non-null while its coroutine runs; WatchRV and UpdateButtonsAvailability ignore
    /// calls until the coroutine nulls its own field.
    /// </summary>
    Coroutine delayCoroutine;
    Coroutine availabilityCoroutine;
    Booster currentBoosterTest;
    void Start()
    {
        adManager = FindObjectOfType<AdManager>();
        adManager.OnRewardedClosedCallback += OnRVClosed;

        foreach (Booster booster in boosters)
        {
            booster.UpdateDescription();
        }

        UpdateButtonsAvailability();
    }

    void UpdateButtonsAvailability()
    {
        if (availabilityCoroutine == null)
            availabilityCoroutine = StartCoroutine(WaitForRVAvailable());
    }

    IEnumerator WaitForRVAvailable()
    {
        foreach (Booster booster in boosters)
        {
            booster.SetInactive();
        }
        // Waits one frame after disabling the buttons, then polls readiness every frame.
        yield return null;

        while (!adManager.HasRewardedVideoReady())
        {
            yield return null;
        }

        foreach (Booster booster in boosters)
        {
            booster.SetActive();
        }
        availabilityCoroutine = null;
    }

    void DelayBoosters()
    {
        // Adds the time spent in the video to each booster; a video started 30 seconds before
        // close passes 30 to AddSeconds.
        DateTime now = DateTime.Now;

        foreach (Booster booster in boosters)
        {
            booster.AddSeconds((now - rvStartedTime).TotalSeconds);
        }
    }

    void StopCountdowns()
    {
        foreach (Booster booster in boosters)
        {
            booster.StopCountdown();
        }
    }

    public IEnumerator WatchRVDelay(Booster booster)
    {
        yield return new WaitForSeconds(0.1f);
        if (adManager != null)
        {
            rvStartedTime = DateTime.Now;
            // Countdowns stop before the show so the video time is not counted twice;
            // DelayBoosters adds it back when the video closes.
            StopCountdowns();
            // The lambda captures this booster, so only it receives the reward.
            adManager.SetCurrentRewardedCallback(() => OnRVWatched(booster));
            adManager.ShowRewardedVideo(booster.Source);

        }
        delayCoroutine = null;
    }

    void OnRVWatchedTest()
    {
        OnRVWatched(currentBoosterTest);
    }

    void OnRVClosed()
    {
        DelayBoosters();
        UpdateButtonsAvailability();
    }

    void OnRVWatched(Booster booster)
    {
        booster.IncreaseBooster();
    }

    public void WatchRV(Booster booster)
    {
        if (delayCoroutine == null)
            delayCoroutine = StartCoroutine(WatchRVDelay(booster));
    }

    public BoostersData GetBoostersData()
    {
        BoostersData data = new BoostersData();
        foreach (Booster booster in boosters)
        {
            data.Data.Add(booster.GetData());
        }
        return data;
    }

    public void LoadBoostersData(BoostersData data)
    {
        // All boosters load before any TryStart; a null data object changes nothing, and boosters
        // with no saved entry still get TryStart.
        if (data != null)
        {
            foreach (Booster booster in boosters)
            {
                BoosterData boosterData = data.GetDataById(booster.Id);
                if (boosterData != null)
                {
                    booster.Load(boosterData);
                }
            }

            foreach (Booster booster in boosters)
            {
                booster.TryStart();
            }
        }
    }

    public static string FormatHours(int seconds)
    {
        // Drops zero parts: 3725 gives "1h2m5s", 3600 gives "1h", and 0 gives "0s".
        string result = string.Empty;

        int hours = seconds / 3600;
        seconds -= hours * 3600;
        int minutes = seconds / 60;
        seconds -= minutes * 60;
        if (hours > 0)
        {
            result += hours + "h";
        }
        if (minutes > 0)
        {
            result += minutes + "m";
        }
        if (seconds > 0)
        {
            result += seconds + "s";
        }
        if (result == string.Empty)
        {
            return "0s";
        }
        return result;
    }

    public static string FormatSeconds(int seconds, bool showHours)
    {
        // Pads each part to two digits: 3725 with showHours gives "01:02:05"; without it the whole
        // hours are still removed first, giving "02:05".
        string result = string.Empty;

        int hours = seconds / 3600;
        seconds -= hours * 3600;
        if (showHours)
        {
            if (hours < 10)
            {
                result += "0";
            }
            result += hours + ":";
        }

        int minutes = seconds / 60;
        seconds -= minutes * 60;

        if (minutes < 10)
        {
            result += "0";
        }
        result += minutes + ":";
        if (seconds < 10)
        {
            result += "0";
        }
        result += seconds;

        return result;
    }
}

[Serializable]
public class BoostersData
{
    public List<BoosterData> Data;

    public BoostersData()
    {
        Data = new List<BoosterData>();
    }

    public BoosterData GetDataById(string id)
    {
        // Linear search returning the first entry with a matching Id, or null.
        foreach (BoosterData booster in Data)
        {
            if (booster.Id == id)
                return booster;
        }
        return null;
    }
}

[Serializable]
public class BoosterData
{
    public string Id;
    public bool IsBoosterRunning;
    public int BoosterStack;

    public string BoosterStartedTime; //serialized date
    public int BoosterTotalDuration;
}
