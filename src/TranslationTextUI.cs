/*
 * Shows a LocalizedString in the sibling Text on Start and on Apply; SetItem does not refresh the
 * text by itself.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TranslationTextUI : MonoBehaviour
{
	[SerializeField] private LocalizedString item;

	private void Start()
	{
		Apply();
	}

	public void SetItem(LocalizedString value)
	{
		item = value;
	}

	public void Apply()
	{
		GetComponent<Text>().text = item.GetTranslatedItem();
	}
}
