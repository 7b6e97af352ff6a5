/*
 * Fires one transient haptic pulse at intensity 0.5 and sharpness 0.3 when FlashVibration is
 * called.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

public class RN_FlashSpecific : MonoBehaviour
{
    public void FlashVibration()
    {
        MMVibrationManager.TransientHaptic(0.5f, 0.3f, false);
    }
}
