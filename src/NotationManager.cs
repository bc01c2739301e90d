/*
 * Shows a star-rating prompt once a set time, by default 86400 seconds, has passed since the first
 * saved start. Later starts reload that time and either show the menu 5 seconds after Awake if it
 * is already up, or poll once a second until it is. Showing the menu marks the player as rated, so
 * the timer never starts again. A star tap lights it and all stars before it; after a one-second
 * pause, four or five stars open the store page and fewer show a notice that hides after two
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class NotationManager : MonoBehaviour 
{
	#region Public

	public static NotationManager Instance;

	[SerializeField] private bool isEnabled;
	[SerializeField] private NoteStar[] noteStars;
	[SerializeField] private GameObject[] noteObjects;
	[SerializeField] private GameObject[] badNoteObjects;
	[SerializeField] private string appStoreLink = "http://itunes.apple.com/app/id{ID}?mt=8";
	[SerializeField] private string playStoreLink = "https://play.google.com/store/apps/details?id=com.example.idleballs";
	[SerializeField] private int secondsBeforeDisplay = 86400;

	#endregion

	#region Private

	private const string k_NotationTimer = "NotationTimer";
	private const string k_alreadyRated = "HasAlreadyRated";
	
	private DateTime notationTimer;

	private CanvasGroup canvasGroup;
	private int selectedNote;

	#endregion

	private void Awake()
	{
		// Only an enabled component becomes Instance; otherwise the static DisplayMenu finds no
		// instance and the prompt never shows, though the timer still runs.
		if (isEnabled) Instance = this;

		canvasGroup = GetComponent<CanvasGroup>();
		
		HideMenu();

		StartTimer();
	}

	private void Start()
	{
		for (int i = 0; i < noteStars.Length; i++)
		{
			// Copying i gives each closure its own value; capturing the loop variable directly
			// would hand every star the loop's final value.
			int index = i;

			noteStars[i].SetBtnCallback(() => { SelectStar(index); });

			noteStars[i].SetStar(false);
		}
	}

	#region Timer

	private void StartTimer()
	{
		if (!PlayerPrefs.HasKey(k_alreadyRated))
		{
			if (!PlayerPrefs.HasKey(k_NotationTimer))
			{
				notationTimer = DateTime.Now;
				// Saved and read back in the invariant culture, so a change of device culture keeps
				// the parse working.
				PlayerPrefs.SetString(k_NotationTimer, notationTimer.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				// Read back in the invariant culture used when saving, so the parse works whatever
				// the device culture.
				notationTimer = DateTime.Parse(PlayerPrefs.GetString(k_NotationTimer), CultureInfo.InvariantCulture);
			}

			if (HasTimerExpired())
			{
				// Invoke looks the method up by name, so renaming DisplayMenuDelay stops the
				// delayed display without any compile error.
				Invoke("DisplayMenuDelay", 5f);
			}
			else
			{
				StartCoroutine(Timer());
			}
		}
	}

	private IEnumerator Timer()
	{
		while (!HasTimerExpired())
			yield return new WaitForSeconds(1f);

		DisplayMenu();
	}

	private double GetSecondsElapsed()
	{
		// Local wall-clock time. Example: a start at 10:00 and now 10:30 the next day gives 88200
		// seconds, past the 86400 default.
		return (DateTime.Now - notationTimer).TotalSeconds;
	}

	private bool HasTimerExpired()
	{
		return GetSecondsElapsed() >= secondsBeforeDisplay;
	}

	#endregion

	private void DisplayMenuDelay()
	{
		DisplayMenu();
	}

	public static void DisplayMenu()
	{
		if (Instance != null)
		{
			Instance.ShowMenu();
			// Set only after the menu is shown, so a missing instance leaves the player unmarked.
			PlayerPrefs.SetInt(k_alreadyRated, 1);
		}
	}

	private void SetupMenu()
	{
		foreach (GameObject obj in noteObjects)
			obj.SetActive(true);

		foreach (GameObject obj in badNoteObjects)
			obj.SetActive(false);
	}

	public void ShowMenu()
	{
		SetupMenu();

		canvasGroup.alpha = 1f;
		canvasGroup.interactable = true;
		canvasGroup.blocksRaycasts = true;
	}

	public void HideMenu()
	{
		canvasGroup.alpha = 0f;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	/// <summary>
	/// Example: tapping the third star (index 2) lights stars 0 to 2 and sets selectedNote to 3,
	/// which ButtonClick treats as a bad note.
	/// </summary>
	public void SelectStar(int index)
	{
		for (int i = 0; i < noteStars.Length; i++)
		{
			noteStars[i].SetStar(false);
		}
		for (int i = 0; i <= index; i++)
		{
			noteStars[i].SetStar(true);
		}

		selectedNote = index + 1;
		if (selectedNote >= 1)
		{
			// Only the last star picked within the second counts.
			CancelInvoke("ButtonClick");
			Invoke("ButtonClick", 1f);
		}
	}

	private void ShowBadNoteNotice()
	{
		foreach (GameObject obj in noteObjects)
			obj.SetActive(false);
		foreach (GameObject obj in badNoteObjects)
			obj.SetActive(true);
		Invoke("HideMenu", 2f);
	}

	public void ShowGoodNoteNotice()
	{
		Application.OpenURL(playStoreLink);
		HideMenu();
	}

	public void ButtonClick()
	{
		// Four or five stars open the store page and hide the menu at once; one to three swap in
		// the bad-note objects.
		if (selectedNote >= 4)
		{
			ShowGoodNoteNotice();
		}
		else
		{
			ShowBadNoteNotice();
		}
	}
}
