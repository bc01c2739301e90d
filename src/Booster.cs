/*
 * Runs a timed booster whose remaining time comes from a start timestamp and an accumulated
 * duration, so the countdown carries across saves and loads. IncreaseBooster adds capped time and
 * starts BoosterCoroutine if it is not running. The coroutine updates the UI each frame and, when
 * time runs out, resets its state and raises OnBoosterEnd. StopCountdown holds the coroutine open
 * until AddSeconds adds time and resumes the countdown.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class Booster : MonoBehaviour {
    public BoosterBtn UI;
    public string Id;
	public string Source;
    public int Duration;
    public int MaxDuration;
    public bool ShowHours;

    public int SecondsMultiplier = 1;
    public string DurationUnit = "s";

	private bool isRunning;
	private DateTime startedTime;
	private int totalDuration;

	private bool isActive;
	private Coroutine coroutine;

    public UnityEvent OnBoosterStart;
    public UnityEvent OnBoosterEnd;
	[SerializeField]
	private LocalizedString timeString;
	private bool stopCountdown;

	public string GetText(int duration)
    {
		return timeString.GetTranslatedItem() + ": " + duration + DurationUnit;
    }

    public void UpdateDescription()
	{
		UI.SetDescription(GetText(Duration));
	}

	public bool IsBoosterActive()
	{
		return isRunning;
	}

	private int GetSeconds()
	{
        // The added time is capped so the remaining time never exceeds the maximum. With Duration
        // 30, MaxDuration 60, multiplier 1 and 45 seconds left, this gives min(30, 15) = 15.
        return Mathf.Max(0, Mathf.Min(Duration * SecondsMultiplier, (MaxDuration * SecondsMultiplier) - (int)GetSecondsRemaining()));
	}

	public double GetSecondsRemaining()
	{
		TimeSpan span = DateTime.Now - startedTime;
		double sec = totalDuration - span.TotalSeconds;
		if (sec < 0) sec = 0;
		return sec;
	}

	private void UpdateTimeLeft()
	{
		UI.SetTimeLeft(BoosterManager.FormatSeconds((int)GetSecondsRemaining(), ShowHours));
	}

	public IEnumerator BoosterCoroutine()
	{
		isRunning = true;
        if (OnBoosterStart != null)
            OnBoosterStart.Invoke();

        // While paused, the loop keeps running even at zero remaining time but leaves the label
        // unchanged.
        while (GetSecondsRemaining() > 0 || stopCountdown) {
            if (!stopCountdown)
            	UpdateTimeLeft();
			yield return null;
		}

		UI.SetDescription(GetText(Duration));
		isRunning = false;
		// Reapplying the active state switches the button from extend to boost now that isRunning
		// is false.
		if (isActive)
			SetActive();
		totalDuration = 0;
		coroutine = null;

        if (OnBoosterEnd != null)
            OnBoosterEnd.Invoke();
	}

	public void IncreaseBooster()
	{
		totalDuration += GetSeconds();
		if (!isRunning) {
			startedTime = DateTime.Now;
			if (coroutine != null)
				StopCoroutine(coroutine);
			coroutine = StartCoroutine(BoosterCoroutine());
		}
	}

	public void StopCountdown()
	{
		if (isRunning)
			stopCountdown = true;
	}

	public void AddSeconds(double seconds) {
		if (stopCountdown) {
			totalDuration += (int)seconds;
			stopCountdown = false;
			UpdateTimeLeft();
		}
	}

	public void TryStart() {
		if (isRunning && GetSecondsRemaining() > 0D)
			StartCoroutine(BoosterCoroutine());
	}

	public void SetActive()
	{
		isActive = true;
		UI.SetActive();
		if (isRunning)
			UI.SetExtend();
		else
			UI.SetBoost();
	}

	public void SetInactive()
	{
		isActive = false;
		UI.SetInactive();
	}

	public void Load(BoosterData data)
	{
		isRunning = data.IsBoosterRunning;
		if (data.BoosterStack > 0) isRunning = true;
		totalDuration = data.BoosterTotalDuration;
		DateTime.TryParse(data.BoosterStartedTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out startedTime);
		// If parsing fails, startedTime stays DateTime.MinValue, the remaining time comes out as 0
		// and the booster is reset here.
		if (GetSecondsRemaining() == 0)
		{
			isRunning = false;
			totalDuration = 0;
		}
	}

	public BoosterData GetData()
	{
		return new BoosterData()
		{
			Id = Id,
			IsBoosterRunning = isRunning,
			BoosterStartedTime = startedTime.ToString(CultureInfo.InvariantCulture),
			BoosterTotalDuration = totalDuration
		};
	}
}
