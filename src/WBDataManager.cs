/*
 * Stores the sound and vibration switches as integers in PlayerPrefs, both defaulting to 1, and
 * applies the vibration switch on Awake.
 */
using UnityEngine;
using MoreMountains.NiceVibrations;

public class WBDataManager : MonoBehaviour
{
    private const string soundKey = "SOUNFKEY";
    private const string virbaKey = "VIRBATIONKEY";

    public static WBDataManager instance;

    /// <summary>
    /// Only a stored value of exactly 1 enables haptics; SetVirba does not reapply the setting.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // 震动
        MMVibrationManager.SetHapticsActive(GetVirbaSetting() == 1);
    }

    public int GetSoundSetting()
    {
        return PlayerPrefs.GetInt(soundKey, 1);
    }

    public void SetSound(int val)
    {
        PlayerPrefs.SetInt(soundKey, val);
    }

    public int GetVirbaSetting()
    {
        return PlayerPrefs.GetInt(virbaKey, 1);
    }

    public void SetVirba(int val)
    {
        PlayerPrefs.SetInt(virbaKey, val);
    }
}
