/*
 * Wraps analytics in a lazily created singleton whose constructor runs the whole setup in order.
 * It defines the A/B groups and applies or picks the player's group, then registers the group name
 * on events. Next it rolls or reloads whether this install sends people profiles and events, sends
 * the first-launch profile and event, and tracks an app launch. Each tracking method then checks
 * one of the two saved flags and returns without sending when it is off.
 */
using UnityEngine;
using System;
using mixpanel;

public class MixpanelManager
{
	public static string MIXPANEL_KEY = "MIXPANEL_INIT";
	public static string ABTEST_KEY = "ABTEST_KEY";

	private static MixpanelManager _instance;
	public static MixpanelManager Instance
	{
		get
		{
			if (_instance == null) _instance = new MixpanelManager();
			return _instance;
		}
		private set
		{
			_instance = value;
		}
	}

	private const string AB_TEST_PROP = "AB test group";

	private const string APP_VERSION_CREATED_PROP = "App version created";

	private const string k_appVersionCreated = "Mixpanel_appVersionCreated";

	private const string k_IsTracked = "Mixpanel_IsTracked";
	private const string k_IsTrackedEvent = "Mixpanel_IsTrackedEvent";
	private bool isTrackedPeople;
	private bool isTrackedEvent;


	/// <summary>
	/// Adds four groups weighted 0.05, 0.05, 0.85 and 0.05, summing to 1. Each callback sets its
	/// group's scene index, passive-reward animation and button delay, and seconds between FS. With
	/// apply false the groups are only defined; otherwise, when GenerateOrApplyABTest returns true,
	/// the group name also goes to GAManager.
	/// </summary>
	public static void InitializeABTest(bool apply = true)
	{
		ABTestManager.Reset();
		ABTestManager.Instance.CreateABTest("FS only after collect - 3sec", 0.05f, () =>		// 0
		{
			SceneSelector.currentSceneBuildIndex = 1;
			PassiveGenerationUI.AnimationDuration = 2.5f;
			PassiveGenerationUI.ButtonsDisplayDelay = 3f;
			GameManager.SecondsBetweenFS = 0;
		});
		ABTestManager.Instance.CreateABTest("Collect button", 0.05f, () =>			// 1
		{
			SceneSelector.currentSceneBuildIndex = 2;
			PassiveGenerationUI.AnimationDuration = 2.5f;
			PassiveGenerationUI.ButtonsDisplayDelay = 3f;
			GameManager.SecondsBetweenFS = 30;
		});
		ABTestManager.Instance.CreateABTest("Collect button 45s", 0.85f, () =>		// 2
		{
			SceneSelector.currentSceneBuildIndex = 2;
			PassiveGenerationUI.AnimationDuration = 2.5f;
			PassiveGenerationUI.ButtonsDisplayDelay = 3f;
			GameManager.SecondsBetweenFS = 45;
		});
		ABTestManager.Instance.CreateABTest("Collect button 60s", 0.05f, () =>		// 3
		{
			SceneSelector.currentSceneBuildIndex = 2;
			PassiveGenerationUI.AnimationDuration = 2.5f;
			PassiveGenerationUI.ButtonsDisplayDelay = 3f;
			GameManager.SecondsBetweenFS = 60;
		});

		if (apply && ABTestManager.Instance.GenerateOrApplyABTest())
		{
			GAManager.Instance.TrackAbTest(ABTestManager.Instance.GetCurrentABTestName());
		}
	}

	public MixpanelManager()
	{
		// The group must be settled before RegisterABTest reads it and before the event tracking
		// chance, which comes from the current group's percent.
		InitializeABTest();
		RegisterABTest();

		// Random.value falls between 0 and 1, so drawing at most 0.01 happens for about one
		// install in a hundred.
		GenerateOrEnablePeopleTracking(0.01f);
		GenerateOrEnableEventTracking(ABTestManager.Instance.GetEventTrackingChance(ABTestManager.Instance.GetCurrentABTestPercent()));

		// Both calls read the tracking flags, so they must follow the two Generate calls above.
		CreatePeopleFirstTime();
		TrackAppLaunched();
	}

	/// <summary>
	/// Reading Instance builds the manager on first use, running the whole setup; the getter never
	/// yields null, so this returns true.
	/// </summary>
	public static bool Instantiate() { return Instance != null; }

	private void RegisterABTest()
	{
		// Unregistering when there is no group stops later events carrying a group name registered
		// earlier.
		if (ABTestManager.Instance.HasABTest())
		{
			string abTestName = ABTestManager.Instance.GetCurrentABTestName();
			Mixpanel.Register(AB_TEST_PROP, abTestName);
		}
		else
		{
			Mixpanel.Unregister(AB_TEST_PROP);
		}
	}

	private void GenerateOrEnablePeopleTracking(float percent)
	{
		isTrackedPeople = false;
		// The roll happens once per install and is saved as 1 or 0 for later launches to reuse.
		// Example: percent 0.01 and Random.value 0.004 store 1, so people calls stay on at every
		// later launch.
		if (!PlayerPrefs.HasKey(k_IsTracked))
		{
			PlayerPrefs.SetInt(k_IsTracked, UnityEngine.Random.value <= percent ? 1 : 0);
		}
		isTrackedPeople = PlayerPrefs.GetInt(k_IsTracked) >= 1;
	}

	private void GenerateOrEnableEventTracking(float percent)
	{
		isTrackedEvent = false;
		// Same saved roll under its own key, with the chance supplied by the A/B group.
		if (!PlayerPrefs.HasKey(k_IsTrackedEvent))
		{
			PlayerPrefs.SetInt(k_IsTrackedEvent, UnityEngine.Random.value <= percent ? 1 : 0);
		}
		isTrackedEvent = PlayerPrefs.GetInt(k_IsTrackedEvent) >= 1;
	}

	public void SetPeopleMute(bool muted)
	{
		// Each people setter does nothing for installs not drawn for people tracking.
		if (!isTrackedPeople)
			return;

		Mixpanel.people.Set("Mute", muted);
	}

	public void SetPeopleScore(double score, double totalScore)
	{
		if (!isTrackedPeople)
			return;

		Mixpanel.people.Set("Score", score);
		Mixpanel.people.Set("Total score", totalScore);
	}

	public void SetPeopleLevel(int level)
	{
		if (!isTrackedPeople)
			return;

		Mixpanel.people.Set("Level", level);
	}

	public void SetPeople(double score, double totalScore, int level)
	{
		SetPeopleScore(score, totalScore);
		SetPeopleLevel(level);
	}

	/// <summary>
	/// Runs only while MIXPANEL_KEY is missing. The key is written for every install, so neither the
	/// event nor the profile is sent again on a later launch.
	/// </summary>
	public void CreatePeopleFirstTime()
	{
		if (!PlayerPrefs.HasKey(MIXPANEL_KEY))
		{
			// The key is saved before sending, so nothing is sent again on the next launch.
			PlayerPrefs.SetInt(MIXPANEL_KEY, 1);

			if (isTrackedEvent)
			{
				TrackFirstTimeAppLaunched();
			}
			if (isTrackedPeople)
			{
				Value value = new Value();
				value["App version"] = Application.version;
				value["Type"] = "Guest";
				// The current UTC time, written without a zone suffix.
				value["$created"] = System.DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss");
				value["$first_name"] = "Anonymous";
				value["$last_name"] = SystemInfo.deviceUniqueIdentifier;

				if (ABTestManager.Instance.HasABTest())
				{
					string abTestName = ABTestManager.Instance.GetCurrentABTestName();
					value[AB_TEST_PROP] = abTestName;
				}

				Mixpanel.people.Set(value);
			}
		}
	}

	public void TrackFirstTimeAppLaunched()
	{
		if (!isTrackedEvent)
			return;

		// The starting version is kept locally and registered, so this event and later ones carry
		// it.
		PlayerPrefs.SetString(k_appVersionCreated, Application.version);
		Mixpanel.Register(APP_VERSION_CREATED_PROP, Application.version);

		Mixpanel.Track("First time app launched");
	}

	public void TrackAppLaunched()
	{
		if (!isTrackedEvent)
			return;

		Mixpanel.Track("App launched");
	}

	public void TrackLevelUp(int newLevel, double score, double totalScore)
	{
		if (!isTrackedEvent)
			return;

		// Profile score and level only update when events are tracked too, because the early
		// return above skips them; the setters then still check the people flag.
		SetPeopleScore(score, totalScore);
		SetPeopleLevel(newLevel);

		Value value = new Value();
		value["Level"] = newLevel;
		value["Score"] = score;
		value["Total score"] = totalScore;

		Mixpanel.Track("Level up", value);
	}
	public void TrackNewBallUnlocked(string ballId, double score, double totalScore)
	{
		if (!isTrackedEvent)
			return;

		SetPeopleScore(score, totalScore);
		Value value = new Value();
		value["Ball id"] = ballId;
		value["Score"] = score;
		value["Total score"] = totalScore;

		Mixpanel.Track("New ball unlocked", value);
	}

	public void TrackPassiveGeneration(double currencyEarned, int secondsElapsed)
	{
		if (!isTrackedEvent)
			return;

		Value value = new Value();
		value["Currency earned"] = currencyEarned;
		value["Seconds elapsed"] = secondsElapsed;

		Mixpanel.Track("Passive generation", value);
	}

	public void TrackAdEvent(string adEvent, string source = "")
	{
		if (!isTrackedEvent)
			return;

		// Example: a call with only an event name keeps the default empty source and sends the
		// event with no properties.
		if (source != null && source != string.Empty)
		{
			Value value = new Value();
			value["Ad Source"] = source;

			Mixpanel.Track(adEvent, value);
		}
		else
		{
			Mixpanel.Track(adEvent);
		}
	}

	public void TrackPurchase(string item)
	{
		if (!isTrackedEvent)
			return;

		Value value = new Value();
		value["Item purchased"] = item;

		Mixpanel.Track("Purchase", value);
	}

	public void TrackRestorePurchases()
	{
		if (!isTrackedEvent)
			return;

		Mixpanel.Track("Restore purchases");
	}
}
