/*
 * Tracks the current scene's game state and score, and drives the level lifecycle: StartSession
 * enters play, GameOver or LevelSuccess ends it, and Retry reloads the scene. Each of the three
 * lifecycle calls shows a UIController panel and sends a progression event to GameAnalytics and
 * TjManager, keyed by LevelManager's current level index. StartSession raises the static
 * OnGameStarted event, and GameOver and LevelSuccess raise OnGameEnded. Awake publishes the static
 * Instance. AddScore adds to the running score and reports the new total through OnScoreUpdate.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Setup;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using Obdatec;
using Object = UnityEngine.Object;
using Random = System.Random;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this without checking for an existing instance, so whichever GameManager woke
    /// last is the one other code reaches.
    /// </summary>
    public static GameManager Instance;

    public GameState CurrentGameState;

    public delegate void GameStartedDelegate();

    public static event GameStartedDelegate OnGameStarted;

    public static event GameStartedDelegate OnGameEnded;

    public delegate void GameEndedDelegate();

    public delegate void ScoreChangedDelegate(int n);

    public static event ScoreChangedDelegate OnScoreUpdate;

    public bool InGame => CurrentGameState == GameState.IN_GAME;


    private int m_CurrentScore;

    public int CurrentScore
    {
        get => m_CurrentScore;
        set => m_CurrentScore = value;
    }

    protected virtual void Awake()
    {
        CurrentGameState = GameState.INITIAL_STATE;
        // Resetting timeScale here undoes any pause left at 0, so a freshly loaded scene always
        // starts running.
        Time.timeScale = 1f;

        Instance = this;
    }


    // Update is called once per frame
    void Update()
    {
        
    }

    protected void TriggerGameEnded()
    {
        if (GameManager.OnGameEnded != null )
        {
            GameManager.OnGameEnded();
        }
    }
    
    public void StartSession()
    {
        print("STARTING THE SESSION");
        
        // This guard makes repeated calls during play do nothing, so OnGameStarted and the start
        // events fire once per session.
        if (CurrentGameState == GameState.IN_GAME)
            return;

        CurrentGameState = GameState.IN_GAME;

        if (GameManager.OnGameStarted != null)
        {
            GameManager.OnGameStarted();
        }

        UIController.Instance.ShowPanel(UIPanelName.GAMEPLAY, true);
        
        //GameAnalytics
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, LevelManager.Instance.CurrentLevelIndex.ToString("000"));
        
        // The level is named two ways: GameAnalytics gets a zero-padded index ("000" turns 7 into
        // "007"), while TjManager gets "L_7".
        TjManager.Instance.StartLevel("L_"+LevelManager.Instance.CurrentLevelIndex);
    }

    public void Revive()
    {
    }

    /// <summary>
    /// Unlike StartSession, this has no state guard, so two calls send two fail events and raise
    /// OnGameEnded twice.
    /// </summary>
    public void GameOver()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, LevelManager.Instance.CurrentLevelIndex.ToString("000"));
        
        TjManager.Instance.FailLevel("L_"+LevelManager.Instance.CurrentLevelIndex, "");
        
        UIController.Instance.ShowPanel(UIPanelName.GAME_OVER);
        
        
        CurrentGameState = GameState.GAME_OVER;

        VibrationManager.VibrateFailure();

        if (GameManager.OnGameEnded != null)
        {
            GameManager.OnGameEnded();
        }


        Dictionary<string, string> additionalParameters = new Dictionary<string, string>();

        if (LevelManager.Instance != null)
        {
            additionalParameters.Add("af_levelIndex",LevelManager.Instance.CurrentLevelIndex.ToString());
        }
    }

    public void LevelSuccess()
    {
        UIController.Instance.ShowPanel(UIPanelName.LEVEL_SUCCESS);
        CurrentGameState = GameState.LEVEL_SUCCESS;
        
        //MONETIZATION
        MonetizationManager.Instance.ShowInterstitial();
        
        //GameAnalytics
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, LevelManager.Instance.CurrentLevelIndex.ToString("000"));
        TjManager.Instance.FinishLevel("L_"+LevelManager.Instance.CurrentLevelIndex, "");
        
        if (LevelManager.Instance != null)
        {
            // LevelUp runs after both completion events, so those events report the level just
            // cleared rather than the next one.
            LevelManager.Instance.LevelUp();
        }

        VibrationManager.VibrateSuccess();

        if (GameManager.OnGameEnded != null)
        {
            GameManager.OnGameEnded();
        }
    }

    /// <summary>
    /// Reloading the active scene by build index recreates its objects, so a new GameManager starts
    /// with score 0 and INITIAL_STATE.
    /// </summary>
    public virtual void Retry()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Any int is accepted, including negatives. For example, at score 10, AddScore(5) stores 15
    /// and OnScoreUpdate receives 15. Writing CurrentScore directly raises no event.
    /// </summary>
    public virtual void AddScore(int i)
    {
        m_CurrentScore += i;

        if (OnScoreUpdate != null)
            OnScoreUpdate(m_CurrentScore);
    }
}
