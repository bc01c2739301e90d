using System.Collections;
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class PassiveGeneration : MonoBehaviour {

	#region Public members
	public static PassiveGeneration Instance;

	[HideInInspector]
	[Obsolete("Use WatchingAd")]
	public bool Disabled = false;

	#endregion Public members

	#region const
	// Value is 2 since at start player idle around 0.5 to 0.7 income per seconds. The yield factor is then equal to 2ps
	private const int PassiveGenerationMultiplier = 2;

	// Minimun number of seconds while away to enable passive generation.
	// You can't expect player to grab an instant 250 coins reward if player hasn't moved the ball
	private const float minimumSecondsWhileAway = 3f;
	#endregion

	#region public
	public PassiveGenerationUI UI;
	#endregion

	#region privates

	private const string LAST_TIME_PLAYED_KEY = "LastTimePlayed";

	private bool callbackAssigned;

	// Block FB passive generation
	public bool watchingAd = false;
	private double _lastScore;
	private double _currentReward;
	private bool rewardCollected = true;
	#endregion

	/// <summary>
	/// Hides the reward screen and registers the instance
	/// </summary>
	void Awake()
	{
		UI.Hide();

		Instance = this;
	}

	#region Passive Income Management
	/// <summary>
	/// Displays the passive gain.
	/// </summary>
	public void DisplayReward(bool track = true, bool needSeconds = true)
	{
		// block any inapropriate call
		if (!GameManager.Instance.HasLoadedPower())
		{
			return;
		}

		if (watchingAd)
		{
			return;
		}

		// Truncated to whole seconds and capped at seven days; at 1.5 power per second, 100 s pays
		// 1.5 × 2 × 100 = 300.
		int secondsElapsed = (int)GetElapsedSecondsClamped();
		double reward = GetIncomePerSecond() * secondsElapsed;

		// needSeconds false skips the 3-second minimum; the full-screen ad path uses this.
		if (!needSeconds || secondsElapsed > minimumSecondsWhileAway) // Anti autoclic 0.0.1
		{
			// Go to screen and ask user if it wants to collect its
			if (reward > 0)
			{
				UI.Show();
				GameUIManager.Instance.SetCollectButton(false);
				rewardCollected = false;

				// Handlers are attached only once until a collect removes them, so one click can't
				// pay twice.
				if (!callbackAssigned)
				{
					callbackAssigned = true;
					UI.OnCollectClickBtn += GiveReward;
					UI.OnDoubleCollectClickBtn += GiveDoubleReward;
				}

				_currentReward = reward;

				if (track)
					MixpanelManager.Instance.TrackPassiveGeneration(_currentReward * GameManager.Instance.GetRevenueMultiplier(), secondsElapsed);

				UI.SetRewardTextWithAnim(_currentReward * GameManager.Instance.GetRevenueMultiplier());
			}
		}
	}

	public void DisplayFSReward()
	{
		DisplayReward(false, false);
		// Counts the reward up to double after an ad. If DisplayReward returned early,
		// _currentReward may be left over or 0.
		StartCoroutine(DoubleGainsAnimation(1f, 1f, "While watching the ad," + Environment.NewLine + "you earned <color=#FFD209FF>x2</color>:"));
	}

	public void GiveReward()
	{
		callbackAssigned = false;

		UI.OnCollectClickBtn -= GiveReward;
		UI.OnDoubleCollectClickBtn -= GiveDoubleReward;

		CollectReward();

		UI.Hide();
	}

	public bool IsDisplayed()
	{
		return UI.IsDisplayed();
	}

	private void CollectReward()
	{
		rewardCollected = true;
		if (_currentReward != 0)
		{
			GameManager.Instance.AddReward(_currentReward);
			// The collect button comes back 2 seconds after the payout.
			Invoke("OnEndReward", 2f);
			_currentReward = 0;
		}
	}

	private void OnEndReward()
	{
		GameUIManager.Instance.SetCollectButton(true);
	}

	#endregion Passive generation

	public void GiveDoubleReward()
	{
		callbackAssigned = false;

		UI.OnCollectClickBtn -= GiveReward;
		UI.OnDoubleCollectClickBtn -= GiveDoubleReward;

		StartCoroutine(DoubleGainsAnimation(1f, 1f, "Your <color=#FFD209FF>x2</color> earnings are:"));
	}

	private IEnumerator DoubleGainsAnimation(float delay, float duration, string header)
	{
		// disable button
		UI.HideButtons();

		UI.SetHeader(header);

		yield return new WaitForSeconds(delay);

		float seconds = 0;
		// The count animation shows the multiplied amount; only the stored unmultiplied value
		// doubles afterwards.
		double startAmount = _currentReward * GameManager.Instance.GetRevenueMultiplier();
		double endAmount = startAmount * 2;

		while (seconds < duration)
		{
			float percent = Mathf.Clamp01(seconds / duration);

			UI.SetRewardText((startAmount + (endAmount - startAmount) * percent).ToShortString());

			seconds += Time.deltaTime;

			yield return null;
		}

		_currentReward *= 2;
		UI.SetRewardText((_currentReward * GameManager.Instance.GetRevenueMultiplier()).ToShortString());
		
		yield return new WaitForSeconds(1f);

		CollectReward();
		
		UI.ResetHeader();
		UI.Hide();
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			// While a reward is uncollected the saved time is left alone, so the time away keeps
			// growing and is offered again.
			if (rewardCollected)
			{
				SetLastTimeAsNow();
			}
		}
		else
		{
			// Resuming offers the reward for the time spent away.
			DisplayReward(true);
		}
	}

	private void OnApplicationQuit()
	{
		if (rewardCollected)
		{
			SetLastTimeAsNow();
		}
	}


	/// <summary>
	/// Return how much power is got every second.
	/// </summary>
	/// <returns>The factor.</returns>
	public double GetIncomePerSecond()
	{
		return GameManager.Instance.GetTotalPower() * PassiveGenerationMultiplier;
	}

	/// <summary>
	/// Elpased the time (in seconds) since last game opening
	/// </summary>
	/// <returns></returns>
	private static TimeSpan GetElapsedTime() {
		return DateTime.Now - GetLastTime();
	}

	#region clamped
	/// <summary>
	/// Elpased the time (in seconds) since last game opening with 7days maximum
	/// </summary>
	/// <returns></returns>
	public static double GetElapsedSecondsClamped()
	{
		const int sevenDaysSeconds = 604800;
		return Math.Min(GetElapsedTime().TotalSeconds, sevenDaysSeconds);
	}
	#endregion

	#region PlayerPrefs
	/// <summary>
	/// Sets the last time played as now.
	/// </summary>
	public void SetLastTimeAsNow()
	{
		PlayerPrefs.SetString(LAST_TIME_PLAYED_KEY, DateTime.Now.ToString(CultureInfo.InvariantCulture));
	}

	public void SetLastTimeAsNow(float seconds)
	{
		PlayerPrefs.SetString(LAST_TIME_PLAYED_KEY, DateTime.Now.AddSeconds(seconds).ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Get the last time when the game was left
	/// </summary>
	/// <returns></returns>
	private static DateTime GetLastTime()
	{
		// With no saved time it falls back to now, so elapsed time is about 0 and nothing is paid.
		// The invariant culture matches SetLastTimeAsNow whatever the device culture.
		return DateTime.Parse(PlayerPrefs.GetString(LAST_TIME_PLAYED_KEY, DateTime.Now.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
	}
	#endregion PlayerPrefs
}
