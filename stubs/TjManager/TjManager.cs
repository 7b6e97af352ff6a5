// Stand-in for the publisher's TjManager analytics singleton, written for this project's scripts:
// nothing is sent; events are recorded for the host and tests.
using System.Collections.Generic;
using UnityEngine;

public class TjManager
{
    static TjManager instance;
    public static TjManager Instance { get { return instance ?? (instance = new TjManager()); } }

    // For tests: "StartLevel:L_1", "FailLevel:L_1:", "FinishLevel:L_1:", "Video:gift_mfzs"...
    public readonly List<string> Events = new List<string>();

    static TjManager()
    {
        EngineHost.OnReset += () => instance = null;
    }

    public void StartLevel(string level) { Events.Add("StartLevel:" + level); }
    public void FailLevel(string level, string reason) { Events.Add("FailLevel:" + level + ":" + reason); }
    public void FinishLevel(string level, string info) { Events.Add("FinishLevel:" + level + ":" + info); }
    public void TJCustomEvent(string eventName, string value) { Events.Add(eventName + ":" + value); }
}
