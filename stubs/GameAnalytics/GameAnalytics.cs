// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK), written for this project's scripts:
// nothing is sent; events are recorded for the host and tests.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    public static class GameAnalytics
    {
        // For tests: "Progression:Start:001", "Design:Error"...
        public static readonly List<string> Events = new List<string>();

        static GameAnalytics()
        {
            EngineHost.OnReset += Events.Clear;
        }

        public static void Initialize()
        {
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01)
        {
            Events.Add("Progression:" + status + ":" + progression01);
        }

        public static void NewDesignEvent(string eventName)
        {
            Events.Add("Design:" + eventName);
        }
    }
}

namespace GameAnalyticsSDK.Setup
{
    // The SDK's settings asset; GameManager imports this namespace without using it.
    public class Settings
    {
    }
}
