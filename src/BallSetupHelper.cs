/*
 * Writes geometric cost and power curves into the upgrades held by its child objects, and logs the
 * values it writes. GetUpgrades reads child 0 as a Tap and every later child as a Ball. SetupCost
 * and SetupPower then overwrite entries from index BallOffset onward. Each entry i uses level i -
 * LevelOffset.
 */
using UnityEngine;

public class BallSetupHelper : MonoBehaviour
{
    public float BaseCost;
    public float CostMultiplier;
    public int BallOffset;
    public int LevelOffset;

    public float BasePower;
    public float PowerMultiplier;

    private Upgrade[] GetUpgrades()
    {
        // This assumes child 0 has a Tap and every other child has a Ball; if a component is
        // missing, GetComponent returns null and reading Upgrade from it throws.
        Upgrade[] upgrades = new Upgrade[transform.childCount];
        upgrades[0] = transform.GetChild(0).GetComponent<Tap>().Upgrade;
        for (int i = 1; i < upgrades.Length; ++i)
        {
            upgrades[i] = transform.GetChild(i).GetComponent<Ball>().Upgrade;
        }
        return upgrades;
    }

    public void SetupCost()
    {
        Upgrade[] upgrades = GetUpgrades();
        string s = BallOffset + ": ";

        for (int i = BallOffset; i < upgrades.Length; ++i)
        {
            // Example: with BaseCost 10, CostMultiplier 2 and LevelOffset 1, child 3 gets 10 * 2^2
            // = 40.
            upgrades[i].BaseCost = GetCost(i - LevelOffset);
            s += upgrades[i].BaseCost + ", ";
        }
        Debug.Log(s);
    }

    public void SetupPower()
    {
        Upgrade[] upgrades = GetUpgrades();
        string s = BallOffset + ": ";

        for (int i = BallOffset; i < upgrades.Length; ++i)
        {
            upgrades[i].BaseValue = GetPower(i - LevelOffset);
            s += upgrades[i].BaseValue + ", ";
        }
        Debug.Log(s);
    }

    /// <summary>
    /// level is negative when LevelOffset exceeds i, which gives a fraction of BaseCost; for
    /// example, multiplier 2 at level -1 halves it.
    /// </summary>
    private double GetCost(int level)
    {
        return BaseCost * System.Math.Pow(CostMultiplier, level);
    }

    private double GetPower(int level)
    {
        return BasePower * System.Math.Pow(PowerMultiplier, level);
    }
}
