/*
 * Chooses one level GameObject from levelHolder using a level counter saved in PlayerPrefs, turns
 * it on, and fills the hero buttons and AI controllers with that level's heroes. Awake reads the
 * counter and calls LoadLevel. LevelUp and GMLvDown save new counter values and reload the active
 * scene, so Awake runs again and picks up the new level. GetLevelIndex rereads PlayerPrefs on
 * every call, which overwrites CurrentLevelIndex with the saved value. A separate global counter
 * is kept beside it and is never wrapped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class LevelManager : MonoBehaviourSingleton<LevelManager>
{
    public int CurrentLevelIndex; // level index. This determines the levels sequence.

    /// <summary>
    /// Level objects in play order; the saved counter wraps around this list's count, so levels
    /// repeat after the last one.
    /// </summary>
    public List<GameObject> levelHolder;

    public GameObject _bonusLevel;

    /// <summary>
    /// When set, GetLevelIndex uses forceLevelIndex as a 1-based position and ignores the saved
    /// counter.
    /// </summary>
    public bool forceLevel;

    public bool isBonusLevel;

    public int forceLevelIndex;
    #region Player preferences keys
    private const string Key_CurrentLevel = "LM_CurrentLevel";
    private const string Key_GlobalLevel = "Key_GlobalLevel";
    /// <summary>
    /// In-memory copy of the global counter; LevelUp and GMLvDown change it and then save it.
    /// </summary>
    private int _currentGlobalLevel;
    #endregion

    // Use this for initialization
    public virtual void Awake()
    {
        CurrentLevelIndex = PlayerPrefs.GetInt(Key_CurrentLevel, 1);  // loads it from the player prefs.

        LoadLevel();                                                  // and then load the level.

        // This is read after LoadLevel, so loading doesn't depend on it; later changes start from
        // this value.
        _currentGlobalLevel = PlayerPrefs.GetInt(Key_GlobalLevel, 1);
    }

    /// <summary>
    /// Returns a 0-based index into levelHolder. With a saved counter of 7 and 5 levels, (7 - 1) %
    /// 5 = 1, so the second level plays again after the fifth. A forced index of 3 gives 2 and is
    /// not wrapped or clamped. An empty levelHolder makes the modulo throw.
    /// </summary>
    public int GetLevelIndex()
    {
        CurrentLevelIndex = PlayerPrefs.GetInt(Key_CurrentLevel, 1);

        int currentPrefabIndex;

        if (forceLevel)
        {
            currentPrefabIndex = forceLevelIndex - 1;
        }

        else
        {
            currentPrefabIndex = (CurrentLevelIndex - 1) % levelHolder.Count;
        }

        return currentPrefabIndex;
    }
    /// <summary>
    /// Returns the saved global counter as 0-based. Unlike GetLevelIndex, the value is not wrapped
    /// by the level count.
    /// </summary>
    public int GetGlobalLevel()
    {
        return PlayerPrefs.GetInt(Key_GlobalLevel, 1) - 1;
    }

    /// <summary>
    /// Hides every regular level and shows the bonus level, but skips the hero and AI setup that
    /// LoadLevel(true) does.
    /// </summary>
    public void LoadBonusLevel()
    {
        for (int i = 0; i < levelHolder.Count; i++)
        {
            levelHolder[i].SetActive(false);
        }
        _bonusLevel.SetActive(true);

        isBonusLevel = true;
    }

    /// <summary>
    /// Returns the level before the current one. Count is added before the modulo so index 0 wraps
    /// to the last entry: with 5 levels, (0 - 1 + 5) % 5 = 4.
    /// </summary>
    public Level GetLevel()
    {
        int levelIndex = GetLevelIndex() - 1;

        return levelHolder[(levelIndex + levelHolder.Count) % levelHolder.Count].gameObject.GetComponent<Level>();
    }
    public Level GetCurrentLevelData()
    {
        int levelIndex = GetLevelIndex();

        return levelHolder[levelIndex].gameObject.GetComponent<Level>();
    }

    /// <summary>
    /// Clamps a negative index, which a forced level of 0 or less produces, to the first level.
    /// </summary>
    public Level GetLevelForReal()
    {
        int levelIndex = GetLevelIndex();

        return levelHolder[Mathf.Max(0, levelIndex)].gameObject.GetComponent<Level>();
    }

    public GameObject GetCurrentLevel()
    {
        int levelIndex = GetLevelIndex();

        return levelHolder[levelIndex].gameObject;
    }
    // load the level from the levelHolder based of the level index.
    public void LoadLevel(bool isBonus = false)
    {
        // Regular load: only the level at GetLevelIndex stays active, and the bonus level and
        // every other entry are disabled.
        if (!isBonus)
        {
            _bonusLevel.SetActive(false);
            int currentPrefabIndex = GetLevelIndex();
            for (int i = 0; i < levelHolder.Count; i++)
            {
                if (i == currentPrefabIndex)
                {
                    levelHolder[i].gameObject.SetActive(true);
                    // Hero and AI setup run inside the loop only for the matching index, so they
                    // happen once per load.
                    SetupButtonHero(GetCurrentLevelData());
                    SetupIA();
                }
                else
                    levelHolder[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // Bonus load hides all regular levels, sets up heroes from the bonus Level, then
            // starts the session at once, with AI disabled and gameStart set.
            for (int i = 0; i < levelHolder.Count; i++)
            {
                levelHolder[i].SetActive(false);
            }
            SetupButtonHero(_bonusLevel.GetComponent<Level>());
            SetupIA(true);
            _bonusLevel.SetActive(true);

            GameControlleur.Instance.DisableIA();
                 GameManager.Instance.StartSession();
                    GameControlleur.Instance.gameStart = true;
            isBonusLevel = true;
        }
    }

    /// <summary>
    /// Both AI controllers receive the same hero list. IAControlleur1 must be assigned whenever
    /// IAControlleur is an AI, because only the first controller is checked.
    /// </summary>
    public PlayerControlleur IAControlleur;
    public PlayerControlleur IAControlleur1;
    
    private void SetupIA(bool bonus = false)
    {
        if (IAControlleur != null && IAControlleur.isIA)
        {
            Level bonusLevelData;
            bonusLevelData = _bonusLevel.GetComponent<Level>();
            if (!bonus)
            {
                // Adds heroButton1 to heroButton3 whatever the level's differentHeros count is,
                // appending to the lists that already exist.
                IAControlleur.superHerosAvailable.Add(GetCurrentLevelData().heroButton1);
                IAControlleur1.superHerosAvailable.Add(GetCurrentLevelData().heroButton1);
                IAControlleur.superHerosAvailable.Add(GetCurrentLevelData().heroButton2);
                IAControlleur1.superHerosAvailable.Add(GetCurrentLevelData().heroButton2);
                IAControlleur.superHerosAvailable.Add(GetCurrentLevelData().heroButton3);
                IAControlleur1.superHerosAvailable.Add(GetCurrentLevelData().heroButton3);
            }
            else
            {
                IAControlleur.superHerosAvailable.Add(bonusLevelData.heroButton1);
                IAControlleur1.superHerosAvailable.Add(bonusLevelData.heroButton1);
                IAControlleur.superHerosAvailable.Add(bonusLevelData.heroButton2);
                IAControlleur1.superHerosAvailable.Add(bonusLevelData.heroButton2);
                IAControlleur.superHerosAvailable.Add(bonusLevelData.heroButton3);
                IAControlleur1.superHerosAvailable.Add(bonusLevelData.heroButton3);
            }
        }
        else Debug.LogError("IA is not set in Level Manager");
    }

    public PlayerControlleur playerControlleur;
    public ButtonHero buttonHero1;
    public ButtonHero buttonHero2;
    public ButtonHero buttonHero3;
    /// <summary>
    /// differentHeros decides how many of the three buttons are set up and shown. For example, 2
    /// sets up buttons 1 and 2 and hides button 3, and a value outside 1 to 3 changes nothing. Each
    /// hero that is set up is also appended to the player's list.
    /// </summary>
    private void SetupButtonHero(Level currentLevel)
    {
        switch (currentLevel.differentHeros)
        {
            case 1:
                buttonHero1.superHeroButton = currentLevel.heroButton1;
                buttonHero1.SetupButton();
                playerControlleur.superHerosAvailable.Add(currentLevel.heroButton1);
                buttonHero2.gameObject.SetActive(false);
                buttonHero3.gameObject.SetActive(false);
                break;
            case 2:
                buttonHero1.superHeroButton = currentLevel.heroButton1;
                buttonHero1.SetupButton();
                playerControlleur.superHerosAvailable.Add(currentLevel.heroButton1);
                buttonHero2.superHeroButton = currentLevel.heroButton2;
                buttonHero2.SetupButton();
                playerControlleur.superHerosAvailable.Add(currentLevel.heroButton2);
                buttonHero2.gameObject.SetActive(true);
                buttonHero3.gameObject.SetActive(false);
                break;
            case 3:
                buttonHero1.superHeroButton = currentLevel.heroButton1;
                buttonHero1.SetupButton();
                playerControlleur.superHerosAvailable.Add(currentLevel.heroButton1);
                buttonHero2.superHeroButton = currentLevel.heroButton2;
                buttonHero2.SetupButton();
                playerControlleur.superHerosAvailable.Add(currentLevel.heroButton2);
                buttonHero3.superHeroButton = currentLevel.heroButton3;
                buttonHero3.SetupButton();
                playerControlleur.superHerosAvailable.Add(currentLevel.heroButton3);
                buttonHero2.gameObject.SetActive(true);
                buttonHero3.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Pressing L advances the saved counters without reloading, so the visible level changes only
    /// at the next scene load.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
            LevelUp();
    }

    /// <summary>
    /// Increments both counters and saves them. The active level stays the same until the scene
    /// reloads and Awake runs again.
    /// </summary>
    public void LevelUp()
    {
        CurrentLevelIndex = CurrentLevelIndex + 1;
        PlayerPrefs.SetInt(Key_CurrentLevel, CurrentLevelIndex);
        _currentGlobalLevel = _currentGlobalLevel + 1;
        PlayerPrefs.SetInt(Key_GlobalLevel, _currentGlobalLevel);
        Dictionary<string, string> eventValue = new Dictionary<string, string>();
        eventValue.Add("af_levelIndex", (CurrentLevelIndex - 1).ToString());
    }

    public void LoadNextLevel()
    {
        // Reloads the current scene by its build index rather than loading another scene, and
        // Awake then reads the updated counter.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void SkipLevel()
    {

        LevelUp();
        LoadNextLevel();
    }
    public void GMLvUp()
    {
        LevelUp();
        LoadNextLevel();
    }
    public void GMLvDown()
    {
        // Lowers both counters with a floor of 1: 4 becomes 3, and 1 stays 1. The method then
        // reloads the scene.
        CurrentLevelIndex = CurrentLevelIndex - 1;
        CurrentLevelIndex = CurrentLevelIndex <= 1 ? 1 : CurrentLevelIndex;
        PlayerPrefs.SetInt(Key_CurrentLevel, CurrentLevelIndex);

        _currentGlobalLevel = _currentGlobalLevel - 1;
        _currentGlobalLevel = _currentGlobalLevel <= 1 ? 1 : _currentGlobalLevel;
        PlayerPrefs.SetInt(Key_GlobalLevel, _currentGlobalLevel);

        LoadNextLevel();
    }

    public void StartLevel(int i)
    {
        // Only sets the field and does not save it. GetLevelIndex rereads PlayerPrefs, so
        // LoadLevel doesn't use this value.
        CurrentLevelIndex = i;
    }

    public void LoadLevelByName(string levelName)
    {
        SceneManager.LoadScene(levelName, LoadSceneMode.Single);
    }
    public void ClearPlayerPref()
    {
        // Deletes every PlayerPrefs key, not only this manager's, then reruns
        // ReadCurentLevelIndex.Start if that component is on this object.
        PlayerPrefs.DeleteAll();
        if (GetComponent<ReadCurentLevelIndex>())
            GetComponent<ReadCurentLevelIndex>().Start();
    }
}
