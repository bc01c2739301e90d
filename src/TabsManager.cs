/*
 * Keeps one tab page open at a time. Each button opens the page with the same index: the current
 * page closes and its button gets the inactive style. Then the new page shows, its button gets the
 * active style and stops being clickable, and OnTabOpen is raised. At start every page closes and
 * the upgrades tab opens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TabsManager : MonoBehaviour
{
	#region Public
	public event Action<int> OnTabOpen;
	#endregion

	#region Serialized
	[SerializeField] private Button[] tabButtons;
	[SerializeField] private GameObject[] tabs;
	[SerializeField] private Color inactiveButtonColor;
	[SerializeField] private Color inactiveTextColor;
	[SerializeField] private Color activeButtonColor;
	[SerializeField] private Color activeTextColor;
	#endregion

	#region Private

	private int currentOpenedTab;

	#endregion

	private void Start()
	{
		CloseTabs();
		SetupBtnCallbacks();
		OpenTab((int)Tabs.Upgrades);
	}

	private void SetupBtnCallbacks()
	{
		for (int i = 0; i < tabButtons.Length; i++)
		{
			int index = i;
			tabButtons[index].onClick.AddListener(() => { OpenTab(index); });
		}
	}

	private void CloseTabs()
	{
		for (int i = 0; i < tabs.Length; i++)
			CloseTab(i);
	}

	private void CloseTab(int index)
	{
		tabs[index].SetActive(false);
		DisableButton(index);
	}

	/// <summary>
	/// Despite its name, this leaves the button clickable with the inactive colors; EnableButton
	/// does the reverse, so the open tab's button cannot be pressed again.
	/// </summary>
	private void DisableButton(int index)
	{
		Button button = tabButtons[index];
		button.interactable = true;

		button.GetComponent<Image>().color = inactiveButtonColor;
		// Buttons with a child Text get the text color; otherwise the first child must carry an
		// Image, which takes it instead.
		if (button.GetComponentInChildren<Text>())
		{
			button.GetComponentInChildren<Text>().color = inactiveTextColor;
		}
		else
		{
			button.transform.GetChild(0).GetComponent<Image>().color = inactiveTextColor;
		}
	}

	public void EnableButton(int index)
	{
		Button button = tabButtons[index];
		button.interactable = false;

		button.GetComponent<Image>().color = activeButtonColor;
		if (button.GetComponentInChildren<Text>())
		{
			button.GetComponentInChildren<Text>().color = activeTextColor;
		}
		else
		{
			button.transform.GetChild(0).GetComponent<Image>().color = activeTextColor;
		}
	}

	private void OpenTab(int index)
	{
		// currentOpenedTab starts at 0, so the first call from Start closes tab 0 again before
		// opening the upgrades tab.
		CloseTab(currentOpenedTab);
		currentOpenedTab = index;
		tabs[currentOpenedTab].SetActive(true);
		EnableButton(currentOpenedTab);

		// Raised after the new page and button are set, so listeners see the final state.
		if (OnTabOpen != null)
			OnTabOpen(currentOpenedTab);
	}
}
