using MoreMountains.NiceVibrations;

/// <summary>
/// One short haptic per kind of feedback, each with its own intensity and sharpness.
/// Nothing is felt while haptics are switched off (MMVibrationManager.SetHapticsActive).
/// </summary>
public static class VibrationManager
{
    public static void VibrateLight()
    {
        MMVibrationManager.TransientHaptic(0.2f, 0.5f);
    }

    public static void VibrateMedium()
    {
        MMVibrationManager.TransientHaptic(0.5f, 0.5f);
    }

    public static void VibrateHeavy()
    {
        MMVibrationManager.TransientHaptic(1f, 0.5f);
    }

    public static void VibrateSuccess()
    {
        MMVibrationManager.TransientHaptic(0.7f, 0.9f);
    }

    public static void VibrateFailure()
    {
        MMVibrationManager.TransientHaptic(0.9f, 0.1f);
    }
}
