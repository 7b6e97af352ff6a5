/*
 * Picks and applies a visual theme at load, cycling through AllThemes and saving progress in
 * PlayerPrefs. Awake reads the stored counters and moves to the next theme once the current one
 * has been used ChangeThemeFreq times. It then applies that theme and stores the increased
 * counter. ApplyTheme sets fog and camera colour from the theme and leaves only that theme's root
 * object active.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemeManager : MonoBehaviourSingleton<ThemeManager>
{
    [SerializeField] public List<Theme> AllThemes = new List<Theme>();
    public int ChangeThemeFreq = 5;
    public Camera mainCamera;

    /// <summary>
    /// Number of loads the current theme has already been shown, persisted under ConsecutiveTheme.
    /// </summary>
    int currentConsecutiveTheme;
    /// <summary>
    /// Grows without bound and is wrapped with modulo when used.
    /// </summary>
    public int currentThemeIndex;

    public bool forceTheme = false;
    public int forceThemeIndex = 0;

    void Awake()
    {
        
        currentConsecutiveTheme = PlayerPrefs.GetInt("ConsecutiveTheme", 0);
        currentThemeIndex = PlayerPrefs.GetInt("CurrentThemeIndex", 0);
        // A theme lasts ChangeThemeFreq loads. For example, with 3 the counter values 0, 1 and 2
        // keep it; at 3 it resets and the index advances.
        if (currentConsecutiveTheme >= ChangeThemeFreq)
        {
            currentConsecutiveTheme = 0;
            currentThemeIndex++;
            PlayerPrefs.SetInt("CurrentThemeIndex", currentThemeIndex);
        }
        // Index 7 with 3 themes applies theme 1. An empty list makes the modulo throw.
        ApplyTheme(AllThemes[currentThemeIndex % AllThemes.Count]);
        currentConsecutiveTheme++;
        PlayerPrefs.SetInt("ConsecutiveTheme", currentConsecutiveTheme);

    }

    public void ApplyTheme(Theme theme)
    {
        // Turning every root off first leaves exactly one theme's objects visible.
        DisableThemes();
        RenderSettings.fog = true;
        RenderSettings.fogMode = FogMode.ExponentialSquared;
        RenderSettings.fogDensity = theme.FogDensity;      
        RenderSettings.fogColor = theme.FogColor;
        // Matching the camera background to the fog colour lets distant fogged geometry blend into
        // the background.
        mainCamera.backgroundColor = theme.FogColor;
        theme.GlobalTheme.SetActive(true);
    }

    public void DisableThemes()
    {
        for (int i = 0; i < AllThemes.Count; i++)
        {
            AllThemes[i].GlobalTheme.SetActive(false);
        }
    }
}
