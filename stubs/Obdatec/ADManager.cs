// Stand-in for the Obdatec publisher SDK's ad and pay managers (Obdatec), written for this project's
// scripts: no ad is shown; every ad is ready and a rewarded ad is watched to the end unless a test
// says otherwise.
using System.Collections.Generic;
using UnityEngine;
using Obdatec.Extend;

namespace Obdatec
{
    public enum ADResult { Success, Failed }

    public class ADManager : MonoBehaviour
    {
        public delegate void ADCallback(ADResult result, ADParam param);

        public static ADManager Instance { get { return MonoSingleton<ADManager, MonoBehaviour>.Instance; } }

        // For tests: placements shown (ready ones only) and closed, in order.
        public readonly List<string> Opened = new List<string>();
        public readonly List<string> Closed = new List<string>();
        readonly HashSet<string> unready = new HashSet<string>();
        readonly HashSet<string> failing = new HashSet<string>();

        // For tests: an unready ad is not shown; a failed one is closed before its end.
        public void SetAdReady(string name, bool ready) { if (ready) { unready.Remove(name); } else { unready.Add(name); } }
        public void SetAdFailed(string name, bool failed) { if (failed) { failing.Add(name); } else { failing.Remove(name); } }

        public bool IsAdReady(string name) { return !unready.Contains(name); }

        public void OpenAd(string name) { Show(name); }

        // The ad is watched at once: the callback runs before OpenAd returns, with result "true"
        // unless the ad is unready or marked failed.
        public void OpenAd(string name, ADCallback callback)
        {
            bool ok = Show(name) && !failing.Contains(name);
            var param = new ADParam(new Dictionary<string, string> { { "positionName", name }, { "result", ok ? "true" : "false" } });
            callback?.Invoke(param.GetResult(), param);
        }

        public void OpenNativeAd(RectTransform container, string name) { Show(name); }
        public void OpenYsAdWhenReady(RectTransform container, string name) { Show(name); }
        public void CloseAd(string name) { Closed.Add(name); }

        bool Show(string name)
        {
            if (!IsAdReady(name)) { return false; }
            Opened.Add(name);
            return true;
        }
    }

    public class PayManager : MonoBehaviour
    {
        public static PayManager Instance { get { return MonoSingleton<PayManager, MonoBehaviour>.Instance; } }

        // For tests: "ExitGame" / "MoreGame" for each call.
        public readonly List<string> Calls = new List<string>();

        // No channel exit dialog here, so the game shows its own quit panel.
        public bool IsSupportExit() { return false; }
        public void OpenExitGame() { Calls.Add("ExitGame"); }
        public void OpenMoreGame() { Calls.Add("MoreGame"); }
    }
}
