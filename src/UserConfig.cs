/*
 * Static player settings stored in PlayerPrefs under fixed keys. Booleans are written as 1 or 0,
 * and a getter returns true only for a stored 1, falling back to a per-key default when the key is
 * absent. Some settings are written through property setters and others through Set methods.
 * GamepadButtons also caches its value in static fields that SetGamepadButtons invalidates.
 */
using UnityEngine;

public class UserConfig : MonoBehaviour
{
    /// <summary>
    /// True means the cached gamepad value is stale. It starts true so the first read loads from
    /// PlayerPrefs.
    /// </summary>
    static bool modifiedGamepadSetting = true;
    /// <summary>
    /// Last value read for GamepadButtons; it only means something once modifiedGamepadSetting is
    /// false.
    /// </summary>
    static bool cacheGamepadButtons = false;

    /// <summary>
    /// These strings are the stored identifiers. Changing any spelling makes its getter fall back
    /// to the default for players who already saved a value.
    /// </summary>
    private const string Key_NoAds = "UserConfig_NoAds";
    private const string Key_SoundFX = "UserConfig_SoundFX";
    private const string Key_AmbiantSound = "UserConfig_AmbiantSound";
    private const string Key_AutoConnectFacebook = "UserConfig_AutoConnectFacebook";
    private const string Key_Vibration = "UserConfig_Vibration";
    private const string Key_Notifications = "UserConfig_Notifications";
    private const string Key_GamepadButtons = "UserConfig_GamepadButtons";
    private const string Key_BatterySaver = "UsercConfig_BatterySaver";
    private const string Key_LeftHanded = "UserConfig_LeftHanded";
    private const string Key_EasyMode = "UserConfig_EasyMode";
    private const string Key_SoundFXVolume = "UserConfig_SoundFXVolume";
    private const string Key_BackgroundMusicVolume = "UserConfig_BackgroundMusicVolume";
    private const string Key_QualityLevel = "UserConfig_QualityLevel";
    private const string Key_ShowControls = "UserConfig_ShowControls";


    public static bool NoAds {
        get
        {
            // Any stored value other than 1, such as 2 or -1, reads as false. An absent key reads
            // as the default 0, so NoAds is false.
            if(PlayerPrefs.GetInt(Key_NoAds, 0) == 1)
                return true;
            else
                return false;            
        }
        set
        {
            if(value == true)
                PlayerPrefs.SetInt(Key_NoAds, 1);
            else
                PlayerPrefs.SetInt(Key_NoAds, 0);
            // Only this setter calls Save, which writes the choice to disk at once. The other
            // setters rely on PlayerPrefs saving at its own save points, such as application quit.
            PlayerPrefs.Save();
        }
    }

    public static bool EasyMode {
        get
        {
            if (PlayerPrefs.GetInt(Key_EasyMode, 0) == 1)
                return true;
            else
                return false;
        }

        set
        {
            if (value == true)
                PlayerPrefs.SetInt(Key_EasyMode, 1);
            else
                PlayerPrefs.SetInt(Key_EasyMode, 0);
        }
    }    
    public static bool LeftHanded {
        get
        {
            if (PlayerPrefs.GetInt(Key_LeftHanded, 0) == 1)
                return true;
            else
                return false;
        }

        set
        {
            if (value == true)
                PlayerPrefs.SetInt(Key_LeftHanded, 1);
            else
                PlayerPrefs.SetInt(Key_LeftHanded, 0);
        }
    }
    public static bool BatterySaver {
        get
        {
            if (PlayerPrefs.GetInt(Key_BatterySaver, 0) == 1)
                return true;
            else
                return false;
        }

        set
        {
            if (value == true)
                PlayerPrefs.SetInt(Key_BatterySaver, 1);
            else
                PlayerPrefs.SetInt(Key_BatterySaver, 0);
        }
    }
    public static bool ShowControls {
        get {
            // Defaults to 1, so ShowControls is true until it is turned off.
            if (PlayerPrefs.GetInt(Key_ShowControls, 1) == 1)
                return true;
            else
                return false;
        }       

        set {
            if (value == true)
                PlayerPrefs.SetInt(Key_ShowControls, 1);
            else
                PlayerPrefs.SetInt(Key_ShowControls, 0);
        }
    }

    public static int QualityLevel {
        get {
            // An absent key gives 3. The setter stores any int unchanged, with no range check.
            return PlayerPrefs.GetInt(Key_QualityLevel, 3);
        }

        set {
            PlayerPrefs.SetInt(Key_QualityLevel, value);            
        }
    }

    public static bool GamepadButtons {
        get {

            // Reads PlayerPrefs only on first use or after SetGamepadButtons; other reads return
            // the cached value.
            if (modifiedGamepadSetting)
            {
                cacheGamepadButtons = (PlayerPrefs.GetInt(Key_GamepadButtons, 0) == 1);
                modifiedGamepadSetting = false;
            }

            return cacheGamepadButtons;            
        }
    }    

    /// <summary>
    /// Getter only; SetSoundFX writes this key. Defaults to on.
    /// </summary>
    public static bool SoundFX {
        get
        {
            if (PlayerPrefs.GetInt(Key_SoundFX, 1) == 1)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Getter only; SetAmbiantSound writes this key. Defaults to on.
    /// </summary>
    public static bool AmbiantSound {
        get
        {
            if (PlayerPrefs.GetInt(Key_AmbiantSound, 1) == 1)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Written by SetFacebookAutoLogin; defaults to off.
    /// </summary>
    public static bool AutoConnectFacebook {
        get
        {
            if (PlayerPrefs.GetInt(Key_AutoConnectFacebook, 0) == 1)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Written by SetVibration; defaults to on.
    /// </summary>
    public static bool Vibration {
        get
        {
            if (PlayerPrefs.GetInt(Key_Vibration, 1) == 1)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Written by SetNotification; defaults to off.
    /// </summary>
    public static bool Notifications {
        get
        {
            if (PlayerPrefs.GetInt(Key_Notifications, 0) == 1)
                return true;
            else
                return false;
        }
    }


    public static void SetGamepadButtons(bool isON)
    {
        // Marks the cache stale so the next GamepadButtons read picks up the value written below.
        modifiedGamepadSetting = true;
        if(isON)
            PlayerPrefs.SetInt(Key_GamepadButtons, 1);
        else
            PlayerPrefs.SetInt(Key_GamepadButtons, 0);
    }
    
    public static void SetSoundFX(bool isON)
    {
        if (isON)
            PlayerPrefs.SetInt(Key_SoundFX, 1);
        else
            PlayerPrefs.SetInt(Key_SoundFX, 0);
    }

    public static void SetAmbiantSound(bool isON)
    {
        if (isON)
            PlayerPrefs.SetInt(Key_AmbiantSound, 1);
        else
            PlayerPrefs.SetInt(Key_AmbiantSound, 0);
    }

    public static void SetFacebookAutoLogin(bool isON)
    {
        if (isON)
            PlayerPrefs.SetInt(Key_AutoConnectFacebook, 1);
        else
            PlayerPrefs.SetInt(Key_AutoConnectFacebook, 0);
    }

    public static void SetVibration(bool isON)
    {
        if (isON)
            PlayerPrefs.SetInt(Key_Vibration, 1);
        else
            PlayerPrefs.SetInt(Key_Vibration, 0);
    }

    public static void SetNotification(bool isON)
    {
        if (isON)
            PlayerPrefs.SetInt(Key_Notifications, 1);
        else
            PlayerPrefs.SetInt(Key_Notifications, 0);
    }

    /// <summary>
    /// Writes the same key as the ShowControls setter, so both paths have the same effect.
    /// </summary>
    public static void SetShowControls(bool isON)
    {
        if (isON)
            PlayerPrefs.SetInt(Key_ShowControls, 1);
        else
            PlayerPrefs.SetInt(Key_ShowControls, 0);
    }
}
