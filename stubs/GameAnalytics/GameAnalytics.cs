// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): design events are printed, not sent.
using System;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            Console.WriteLine("[GameAnalytics] design event \"" + eventName + "\"");
        }
    }
}
