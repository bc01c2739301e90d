/*
 * Accumulates the damage dealt by taps. OnBlockHit adds each hit to a lifetime total, a per-window
 * total and a hit counter, and it also stores every hit in a list. GetActiveGeneration and GetHits
 * return their counters and reset them, so each call covers the time since the previous call.
 * GetAverageRevenu averages every hit recorded so far.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tap : MonoBehaviour
{
    public Upgrade Upgrade;

    private UpgradeUI _ui;
    private double _totalScore;

    private List<double> _revenus;

    private double _currentGeneration;
    private int _currentHits;

    private void Start()
    {
        _revenus = new List<double>();
    }

    public void OnBlockHit(double damage)
    {
        _totalScore += damage;
        _currentGeneration += damage;

        _revenus.Add(damage);
        _currentHits += 1;
    }

    public double GetTotalScore()
    {
        return _totalScore;
    }

    public double GetAverageRevenu()
    {
        double totalRevenu = 0;
        foreach (double revenu in _revenus)
        {
            totalRevenu += revenu;
        }

        // With no recorded hits, the method returns 0 instead of dividing by zero.
        if (_revenus.Count > 0) return totalRevenu / _revenus.Count;
        return 0;
    }

    public double GetActiveGeneration()
    {
        double generation = _currentGeneration;
        _currentGeneration = 0;
        return generation;
    }

    public int GetHits()
    {
        int hits = _currentHits;
        _currentHits = 0;
        return hits;
    }
}
