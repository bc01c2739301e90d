using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazy singleton holding registered variants. Variants must be added with CreateABTest before
/// GenerateOrApplyABTest, or nothing is applied.
/// </summary>
public class ABTestManager
{
	private static ABTestManager _instance;

	private const string CURRENT_AB_TEST_KEY = "CurrentABTest";

	private ABTest _currentAbTest;

	private List<ABTest> _testList;

	public static ABTestManager Instance
	{
		get
		{
			if (_instance == null) _instance = new ABTestManager();
			return _instance;
		}
		private set
		{
			_instance = value;
		}
	}

	private ABTestManager()
	{
		_testList = new List<ABTest>();
	}

	public static void Reset()
	{
		_instance = new ABTestManager();
	}

	/// <summary>
	/// First should be called before loading game.
	/// 1. Check if AB tests are initialized
	/// 2. Check if current AB test exists in PlayerPrefs; 
	/// 3. If it does, find and apply this AB test;
	/// 4. If doesn't - generate random and save it to the PlayerPrefs.
	/// </summary>
	public bool GenerateOrApplyABTest()
	{
		bool randomlyGenerated = false;
		if (HasABTest())
		{
			if (PlayerPrefs.HasKey(CURRENT_AB_TEST_KEY))
			{
				_currentAbTest = GetABTest(PlayerPrefs.GetString(CURRENT_AB_TEST_KEY));
			}
			// A stored name that matches no registered variant also lands here, so the player is
			// reassigned and the stored name overwritten.
			if (_currentAbTest == null)
			{
				_currentAbTest = GetRandomABTest();
				PlayerPrefs.SetString(CURRENT_AB_TEST_KEY, _currentAbTest.Name);
				randomlyGenerated = true;
			}
			// The callback runs on every launch, not only at first assignment.
			ApplyABTest(_currentAbTest);
		}
		return randomlyGenerated;
	}

	/// <summary>
	/// Call this method when you need to track events.
	/// </summary>
	public float GetEventTrackingChance(float abTestPercent)
	{
		// Rarer variants track at higher rates, so each variant reports a similar number of
		// events. With variants at 0.8 and 0.2, the chances are 0.25 and 1.
		return GetMinimalPercent() / abTestPercent;
	}

	public float GetCurrentABTestPercent()
	{
		return _currentAbTest.Percent;
	}

	public string GetCurrentABTestName()
	{
		return _currentAbTest.Name;
	}

	/// <summary>
	/// Creates AB Test.
	/// </summary>
	public void CreateABTest(string name, float percent, Action callback)
	{
		_testList.Add(new ABTest(name, percent, callback));
	}

	public float GetMinimalPercent()
    {
		// Starts at 1, so percents are fractions between 0 and 1. With no tests registered, this
		// returns 1.
		float result = 1f;
		foreach(var test in _testList) {
			if (result > test.Percent)
				result = test.Percent;
		}
		return result;
	}

	/// <summary>
	/// Check if there's any initialized AB tests. Return true, if yes.
	/// </summary>
	public bool HasABTest()
	{
		return _testList.Count > 0;
	}

	private bool HasABTest(string name)
	{
		foreach (var test in _testList)
		{
			if (test.Name == name)
				return true;
		}
		return false;
	}

	private ABTest GetABTest(string name)
	{
		foreach (var test in _testList)
		{
			if (test.Name == name)
				return test;
		}
		return null;
	}

	/// <summary>
	/// Generates ABTest instance based on chance (percent of users which can get current test).
	/// </summary>
	private ABTest GetRandomABTest()
	{
		// Each variant owns a cumulative range. Percents 0.5, 0.3 and 0.2 give [0, 0.5], [0.5,
		// 0.8] and [0.8, 1], and a value on a boundary goes to the earlier range. An empty list
		// throws at _testList[0].
		float sum;
		float chance;

		sum = 0f; 
		chance = UnityEngine.Random.Range(0f, 1f); 
		foreach (var test in _testList)
		{
			var newSum = sum + test.Percent; 
			if (chance >= sum && chance <= newSum) 
			{
				return test;
			}
			sum = newSum; 
		}
		// If somehow it happens to be - return the first test from the list
		return _testList[0];
	}

	private void ApplyABTest(ABTest abtest)
	{
		Debug.Log("Current AB test: " + abtest.Name);
		abtest.Callback.Invoke();
	}

	/// <summary>
	/// Logs each variant's share of userCount simulated players and how many events would be
	/// tracked for it.
	/// </summary>
	public void SimulateABTest(int userCount) {
		Dictionary<string, int> dict = new Dictionary<string, int>();
		for (int i = 0; i < userCount; i++)
		{

			var ab = GetRandomABTest();
            if (!dict.ContainsKey(ab.Name))
                dict.Add(ab.Name, 1);
            else
                dict[ab.Name]++;
		}
		foreach (var pair in dict)
		{
            int events = 0;
            for (int i = 0; i < pair.Value; i++)
            {
                if (UnityEngine.Random.value <= GetEventTrackingChance(GetABTest(pair.Key).Percent))
                    events++;
            }
            Debug.Log($"{pair.Key}: {pair.Value} ({pair.Value * 100f/userCount} %) - events: {events} ({events * 100f / userCount} %)");
		}
	}

	private class ABTest
	{
		public string Name;
		public Action Callback;
		public float Percent;

		public ABTest(string name, float percent, Action callback)
		{
			Name = name;
			Percent = percent;
			Callback = callback;
		}
	}
}
