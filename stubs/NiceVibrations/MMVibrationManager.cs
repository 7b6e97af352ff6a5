// Stand-in for the Nice Vibrations haptics package (MoreMountains.NiceVibrations), written for this
// project's scripts: no device vibrates; each haptic played while haptics are on is recorded.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        public static bool HapticsActive { get; private set; } = true;
        // For tests: "Transient:<intensity>:<sharpness>" for each TransientHaptic played.
        public static readonly List<string> Played = new List<string>();

        static MMVibrationManager()
        {
            EngineHost.OnReset += () => { HapticsActive = true; Played.Clear(); };
        }

        public static void SetHapticsActive(bool status)
        {
            HapticsActive = status;
        }

        public static void TransientHaptic(float intensity, float sharpness, bool alsoRumble = false, MonoBehaviour coroutineSupport = null)
        {
            if (HapticsActive)
            {
                Played.Add(string.Format(CultureInfo.InvariantCulture, "Transient:{0}:{1}", intensity, sharpness));
            }
        }
    }
}
