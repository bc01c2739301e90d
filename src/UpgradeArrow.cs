/*
 * Sets an upgrade indicator's image: SetUpgradeArrow shows the normal arrow sprite, and
 * SetUpgradeLock shows the unlock or locked sprite, each tinted with the active or inactive
 * colour. Sprites are assigned only when they differ from the current one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeArrow : MonoBehaviour {

    [SerializeField]
    private Image Image;
	[SerializeField]
	private Color upgradeColorActive;
	[SerializeField]
	private Color upgradeColorInactive;
    [SerializeField]
    private Sprite iconNormal;
    [SerializeField]
    private Sprite iconLocked;
    [SerializeField]
    private Sprite iconUnlock;

	public void SetUpgradeArrow(bool active)
	{
		Color c = active ? upgradeColorActive : upgradeColorInactive;
        if (Image.sprite != iconNormal)
        {
            Image.sprite = iconNormal;
        }

        Image.color = c;
	}

    public void SetUpgradeLock(bool active)
    {
        Color c = active ? upgradeColorActive : upgradeColorInactive;
        Image.color = c;

        if (active)
        {
            if (Image.sprite != iconUnlock)
            {
                Image.sprite = iconUnlock;
            }
        }
        else
        {
            if (Image.sprite != iconLocked)
            {
                Image.sprite = iconLocked;
            }
        }
    }
}
