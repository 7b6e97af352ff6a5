// Stand-in for the Obdatec publisher SDK's cross-promotion manager (Obdatec), written for this
// project's scripts: the entries are the ones the host or a test adds.
using System.Collections.Generic;
using UnityEngine;

namespace Obdatec
{
    public class XyxBase : MonoBehaviour
    {
    }

    // One promoted game: renderType "icon" shows the image at icon, any other type the video at video.
    public class NativeListItem
    {
        public string id = "";
        public string renderType = "";
        public string icon = "";
        public string video = "";
    }

    public class XyxManager : XyxBase
    {
        readonly Dictionary<string, List<NativeListItem>> entries = new Dictionary<string, List<NativeListItem>>();
        // Per key, the indices free to hand out, in the order they were added or given back.
        readonly Dictionary<string, List<int>> free = new Dictionary<string, List<int>>();
        bool isActive;

        // For tests: entry ids reported as shown, and as clicked.
        public readonly List<string> Exposures = new List<string>();
        public readonly List<string> Clicks = new List<string>();

        // For the host or a test; returns the entry's index.
        public int AddEntry(string key, NativeListItem item)
        {
            if (!entries.ContainsKey(key))
            {
                entries[key] = new List<NativeListItem>();
                free[key] = new List<int>();
            }
            entries[key].Add(item);
            free[key].Add(entries[key].Count - 1);
            return entries[key].Count - 1;
        }

        // Hands out the longest-free entry, or -1 when none is free.
        public int GetEnablePushIndex(string key)
        {
            if (!free.TryGetValue(key, out List<int> list) || list.Count == 0) { return -1; }
            int index = list[0];
            list.RemoveAt(0);
            return index;
        }

        public NativeListItem GetPushData(int index, string key) { return entries[key][index]; }

        // Takes a handed-out entry back; it goes to the end of the queue.
        public void PushToEnablePushData(int index, string key)
        {
            if (free.TryGetValue(key, out List<int> list) && index < entries[key].Count && !list.Contains(index))
            {
                list.Add(index);
            }
        }

        public void XyxAdClickExposure(bool isClick, string id) { (isClick ? Clicks : Exposures).Add(id); }
        public void handleClick(NativeListItem item) { Clicks.Add(item.id); }

        // Set by the host or a test (the player came back to the game): showing tiles then reload.
        public bool getIsActive() { return isActive; }
        public void setIsActive(bool active) { isActive = active; }
    }
}
