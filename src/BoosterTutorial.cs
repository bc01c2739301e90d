/*
 * Runs a one-time booster tutorial. If the saved flag shows it was already seen, the component
 * removes itself; otherwise it listens for level completion and tab opening. Completing level 2
 * restyles the booster tab button with the serialized sprite and colors. Opening the booster tab
 * then styles that button as the active tab, saves the flag and removes the component, whose
 * OnDisable drops both subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterTutorial : MonoBehaviour
{
	[SerializeField]
	private Image boosterButton;
	[SerializeField]
	private Text boosterText;
	[SerializeField]
	private GameObject tutorialPosition;

	private const string k_BoosterTutorialWatched = "BoosterTutorialWatched";

	[SerializeField]
	private Color textColor;
	[SerializeField]
	private Color buttonColor;
	[SerializeField]
	private Sprite buttonImage;

	private void Awake()
	{
		if (HasWatchedBoosterTutorial())
			Destroy(this);
	}

	[SerializeField]
	private LevelSystem levelSystem;
	[SerializeField]
	private TabsManager tabsManager;

	private void OnEnable()
	{
		levelSystem.OnLevelComplete += MakeBoosterButtonGlow;
		tabsManager.OnTabOpen += RemoveBoosterGlow;
	}

	private void OnDisable()
	{
		levelSystem.OnLevelComplete -= MakeBoosterButtonGlow;
		tabsManager.OnTabOpen -= RemoveBoosterGlow;
	}

	private void SetBoosterTutorialWatched()
	{
		// Only the key's presence is ever checked, so the stored text itself does not matter.
		PlayerPrefs.SetString(k_BoosterTutorialWatched, "true");
	}

	public bool HasWatchedBoosterTutorial()
	{
		return PlayerPrefs.HasKey(k_BoosterTutorialWatched);
	}

	private void RemoveBoosterGlow(int tab)
	{
		if (tab != (int)Tabs.Booster)
			return;

		// Applies the tab manager's active styling, replacing the glow colors set in
		// MakeBoosterButtonGlow.
		tabsManager.EnableButton(tab);
		DisplayBoosterTutorial();
	}

	private void MakeBoosterButtonGlow(int level)
	{
		// Only the completion of level 2 triggers the restyle.
		if (level != 2)
			return;

		boosterButton.sprite = buttonImage;
		boosterButton.color = buttonColor;
		boosterText.color = textColor;

	}

	private void DisplayBoosterTutorial()
	{
		SetBoosterTutorialWatched();
		Destroy(this);
	}
}
