/*
 * Lazily created singleton that sends game milestones and ad shows to GameAnalytics as design
 * events with colon-separated ids.
 */
using GameAnalyticsSDK;
using UnityEngine;


public class GAManager
{

    private static GAManager _instance;

    public static GAManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GAManager();
            }
            return _instance;
        }
        private set { _instance = value; }
    }


    public void TrackAbTest(string abTestName)
    {
        GameAnalytics.NewDesignEvent("AB Test:" + abTestName);
    }
    public void TrackLevelAchieved(int level)
    {
        // Level 3 sends the id "Level achieved:3_level_achieved".
        GameAnalytics.NewDesignEvent("Level achieved:" + level + "_level_achieved");
    }

    public void TrackAdShown(string adType)
    {
        GameAnalytics.NewDesignEvent("Ad shown:" + adType);
    }
}
