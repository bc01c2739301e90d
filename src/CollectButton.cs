/*
 * Disables a button and re-enables it after delay seconds. Invoke finds Enable by name, so
 * renaming that method stops the re-enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectButton : MonoBehaviour
{
	[SerializeField]
	private Button button;
	[SerializeField]
	private float delay = 5f;

	public void Disable()
	{
		button.interactable = false;
		Invoke("Enable", delay);
	}

	private void Enable()
	{
		button.interactable = true;
	}
}
