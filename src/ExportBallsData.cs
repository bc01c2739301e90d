/*
 * Serializable shapes for exporting upgrade curves. ExportedData gathers ExportedUpgradeData
 * entries, and each entry is built from a Tap or a Ball. Each entry describes cost and power as
 * ExportedCurveData, filled from that object's Upgrade settings. The ExportBallsData component
 * itself holds only an output file name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExportBallsData : MonoBehaviour
{
    public string OutputFile;
}

[Serializable]
public class ExportedData
{
    public List<ExportedUpgradeData> Data;

    public ExportedData()
    {
        Data = new List<ExportedUpgradeData>();
    }
}

[Serializable]
public class ExportedUpgradeData
{
    public string Name;
    public ExportedCurveData Cost;
    public ExportedCurveData Power;

    public ExportedUpgradeData(Tap tap)
    {
        Name = "Tap";
        // The cost curve puts CostMultiplier into Power and BaseCost into Multiplier, with zero
        // Linear and Constant terms and a Speed of 1.
        Cost = new ExportedCurveData {
            Name = Name + " Cost",
            Power = tap.Upgrade.CostMultiplier,
            Multiplier = tap.Upgrade.BaseCost,
            Linear = 0,
            Constant = 0,
            Speed = 1
        };
        // The tap's power curve has zero Power and uses BaseValue as both Linear and Constant,
        // with a fixed Speed of 12; its Multiplier field still carries BaseCost.
        Power = new ExportedCurveData
        {
            Name = Name + " Power",
            Power = 0,
            Multiplier = tap.Upgrade.BaseCost,
            Linear = tap.Upgrade.BaseValue,
            Constant = tap.Upgrade.BaseValue,
            Speed = 12
        };
    }

    public ExportedUpgradeData(Ball ball)
    {
        // A ball entry takes its name from the upgrade's localized name through GetTranslatedItem,
        // unlike the fixed "Tap" name.
        Name = ball.Upgrade.Name.GetTranslatedItem();
        Cost = new ExportedCurveData {
            Name = Name + " Cost",
            Power = ball.Upgrade.CostMultiplier,
            Multiplier = ball.Upgrade.BaseCost,
            Linear = 0,
            Constant = 0,
            Speed = 1
        };
        // Unlike the tap's curve, Linear takes ValueMultiplier and Speed comes from the ball's own
        // GetSpeed.
        Power = new ExportedCurveData
        {
            Name = Name + " Power",
            Power = 0,
            Multiplier = ball.Upgrade.BaseCost,
            Linear = ball.Upgrade.ValueMultiplier,
            Constant = ball.Upgrade.BaseValue,
            Speed = ball.GetSpeed()
        };
    }
}

[Serializable]
public class ExportedCurveData
{
    public string Name;
    public float Power;
    public double Multiplier;
    public double Linear;
    public double Constant;
    public float Speed;
}
