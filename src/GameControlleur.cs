/*
 * Singleton holding the match state: win, lose and pause flags, the human player and AI
 * controllers, camera shake and the tutorial pause. Win and Lose each act only once, guarded by
 * their flags. Lose ends the game through GameManager and sets each PlayerControlleur in the scene
 * dancing if it is the winner, or angry otherwise. SetLoose only records HasLost, which
 * FinalHandler reads to call Lose later. SetTuto pauses time and remembers a hero, and CheckTuto
 * unpauses only when the pressed hero matches.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameControlleur : MonoBehaviourSingleton<GameControlleur>
{
    bool _hasLost;

    public bool HasLost => _hasLost;

    public bool gameStart;

    public bool gamePause;
    
    public bool win;

    public bool lose;

    public bool cameraShakeActivate;
    public float durationScreenShake = 0.2f;
    public float amplitudeScreenShake = 1f;
    

    public PlayerControlleur player;
    public PlayerControlleur[] IA;
    public CinemachineVirtualCamera normalCamera;
    private float tmpShakeDuration;

    CinemachineBasicMultiChannelPerlin cinemachineBasicMulti;
    
    public Text currentLevelStartScreen;

    public GameObject tutoImg;
    private SuperHero tutoHero;

    private void Start()
    {
        cinemachineBasicMulti = normalCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        // The start screen shows the current level index against a fixed total of 100.
        currentLevelStartScreen.text = "关卡:" + LevelManager.Instance.CurrentLevelIndex + " / 100";
        UIController.Instance.ShowPanel(UIPanelName.TITLE_SCREEN);
    }

    public void DisableIA()
    {
        for (int i = 0; i < IA.Length; i++)
        {
            IA[i].gameObject.SetActive(false);
        }
    }

    public void Win()
    {
        if (!win)
        {
            win = true;
            // Level success is reported after 1.5 s, while the player is set dancing at once.
            DOVirtual.DelayedCall(1.5f, () => GameManager.Instance.LevelSuccess());

            if (player)
            {
                player.isDancing = true;
                player.isRunning = false;
            }
        }
        
    }

    public void Lose(PlayerControlleur winner)
    {
        if (!lose)
        {
            lose = true;
            GameManager.Instance.GameOver();
            // Every PlayerControlleur found stops running, whether it is the human or an AI.
            PlayerControlleur[] players = FindObjectsOfType<PlayerControlleur>();
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i] == winner)
                {
                    players[i].isDancing = true;
                    players[i].isRunning = false;
                }
                else
                {
                    players[i].isAngry = true;
                    players[i].isRunning = false;
                }
            }
        }
    }
    public void SetLoose()
    {
        _hasLost = true;
    }

    public void DisableIas()
    {
        for (int i = 0; i < IA.Length; i++)
        {
            IA[i].gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // The camera noise shakes at amplitudeScreenShake for durationScreenShake seconds, then stops.
        if (cameraShakeActivate)
        {
            // With the defaults, gain 1 holds until 0.2 s of deltaTime has built up; then gain and
            // timer reset, so a later ActivateScreenShake starts fresh.
            cinemachineBasicMulti.m_AmplitudeGain = amplitudeScreenShake;
            tmpShakeDuration += Time.deltaTime;
            if (tmpShakeDuration >= durationScreenShake)
            {
                cinemachineBasicMulti.m_AmplitudeGain = 0;
                tmpShakeDuration = 0;
                cameraShakeActivate = false;
            }
        }
    }

    public void ActivateScreenShake()
    {
        cameraShakeActivate = true;
    }

    public void PauseGame(bool state)
    {
        if (state)
        {
            // A timeScale of 0 also makes deltaTime zero, which freezes the screen shake timer
            // too.
            Time.timeScale = 0;
            gamePause = true;
        }
        else
        {
            Time.timeScale = 1;
            gamePause = false;
        }
    }

    public void SetTuto(SuperHero heroType)
    {
        Debug.LogError(tutoHero);
        tutoHero = heroType;
        tutoImg.SetActive(true);
        PauseGame(true);
    }
    public void CheckTuto(SuperHero heroType)
    {
        
        // A press for any other hero leaves the game paused and the tutorial image shown.
        if (tutoHero == heroType)
        {
            PauseGame(false);
            tutoImg.SetActive(false);
            TutoFingers finger = FindObjectOfType<TutoFingers>();
            if (finger)
            {
                finger.HideFinger();
            }
        }
    }
    public void SetTextTuto(string textToPrompt)
    {
        
    }

    public void ShowShop()
    {
        UIController.Instance.ShowPanelInstantly(UIPanelName.SHOP, true);
    }
}
