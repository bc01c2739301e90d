/*
 * Defines serializable containers for sampled game statistics. A Record holds a list of DataRecord
 * snapshots. Each snapshot holds overall score and revenue figures plus a list of BallRecord
 * entries with per-ball level, power, cost, hits and revenue. The DataRecorder component holds
 * only a sampling interval, an output file and an enable flag as inspector fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataRecorder : MonoBehaviour
{
    [SerializeField]
    private float Interval;

    [SerializeField]
    private string OutputFile;

    [SerializeField]
    private bool Enabled;
}

[Serializable]
public class Record
{
    public List<DataRecord> records;

    /// <summary>
    /// The list starts empty, so snapshots can be added without a null check.
    /// </summary>
    public Record()
    {
        records = new List<DataRecord>();
    }
}

[Serializable]
public class DataRecord
{
    public float Time;
    public double Score;
    public double TotalScore;
    public double RevenuPerSecond;
    public double PassiveGeneration;
    public double AverageRPS;
    public List<BallRecord> BallsRecord;
}

[Serializable]
public class BallRecord
{
    public string BallName;
    public int Level;
    public double Power;
    public double Cost;
    public double RevenuPerSecond;
    public int Hits;
    public double TotalScore;
    public double AverageRPS;
}
