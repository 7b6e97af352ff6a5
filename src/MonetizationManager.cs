/*
 * A persistent singleton that coordinates ads and rewarded-video rewards. The first instance
 * survives scene loads; in Awake it loads lifetime ad counters from PlayerPrefs and increments a
 * persisted session count, while any later duplicate records a restart and destroys itself. When
 * EnableMonetisation is set, Start resets the ad timer, initializes ads and polls every half
 * second to refresh each registered RewardedButton. A rewarded request goes through
 * WBManager.ShowRewardVideo, and its completion flag routes to ValidateRewarded or
 * CloseRewardedBeforeValidation. Each of those notifies the clicked button and logs a
 * GameAnalytics design event.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Random = UnityEngine.Random;
using GameAnalyticsSDK;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using DG.Tweening;

public class MonetizationManager : MonoBehaviour
{
    public static MonetizationManager Instance;

    public bool EnableMonetisation;
    public bool ActivateAds;
    public bool ActivateBanner;

    public bool TEST_MODE;
    public string TestDeviceId;

    /// <summary>
    /// There is no API to get rewarded ad status fron AdMob. So we have
    /// to do tricks to find out if the rewarded is available or not.
    ///
    /// If Rewarded video is played but not finished we consider the rewarded available but
    /// stopped playing
    /// </summary>
    private bool hasCompletedLastRewarded;

    private int interstitialTotalCount;
    private int rewardedTotalCount;

    /// <summary>
    /// This holds the Time.time of the latest ResetTime call. ResetTime runs in Start, after a
    /// validated rewarded when ResetTimerWithRewarded is set, and when a rewarded ad is dismissed.
    /// </summary>
    private float lastTimeAnAdShowed;
    private string lastRewardTypeShowing;

    private bool m_IsRewardedAvailable;
    private bool m_IsInterstitialAvailable;

    private AdState m_InterstitialAdState;
    private AdState m_RewardedAdState;

    [Header("Ad Settings")] public float AdShowingFrequency = 30;

    [Header("MAX Settings")] 
    public string MAX_iOS_interstitialAdUnitId;
    public string MAX_iOS_rewardedAdUnitId;
    public string MAX_iOS_bannerAdUnitId;
    
    public string MAX_Android_interstitialAdUnitId;
    public string MAX_Android_rewardedAdUnitId;
    public string MAX_Android_bannerAdUnitId;
    
    private int interstitialLoadTries;
    private int rewardedLoadTries;

    public bool ResetTimerWithRewarded = true;

    /// <summary>
    /// Update drains this queue oldest first.
    /// </summary>
    private List<Action> callbacksToRun = new List<Action>();
    /// <summary>
    /// The list is static, so it outlives scene loads. Buttons add themselves in Initialize and
    /// remove themselves in OnDestroy.
    /// </summary>
    public static List<RewardedButton> rewardedButtons = new List<RewardedButton>();


    public Color MAX_BannerBackgroundColor;

    /// <summary>
    /// A value of -1 means the IAP panel has never been opened.
    /// </summary>
    public static int LastIAPOpenSession
    {
        get => PlayerPrefs.GetInt("LastIAPOpenSession", -1);
        set => PlayerPrefs.SetInt("LastIAPOpenSession", value);
    }

    public static int SessionCount
    {
        get => PlayerPrefs.GetInt("SessionCount", 0);
        set => PlayerPrefs.SetInt("SessionCount", value);
    }

    public void IAP_PanelOpened()
    {
        LastIAPOpenSession = SessionCount;
    }

    /// <summary>
    /// This returns true in the session right after the IAP panel was opened, or in every fifth
    /// session from 5 onward. For example, opening the panel in session 7 makes session 8 a sale,
    /// and sessions 5, 10 and 15 are sales regardless.
    /// </summary>
    public static bool IAPSale
    {
        get
        {
            int currentSession = SessionCount;
            int lastOpenedSession = LastIAPOpenSession;

            if (lastOpenedSession != -1 && currentSession == lastOpenedSession + 1)
                return true;

            if (SessionCount % 5 == 0 && SessionCount != 0 && SessionCount != 1)
                return true;

            return false;
        }
    }

    /// <summary>
    /// This always returns true, so UpdateAllRewardedButtonStates always shows the buttons and
    /// RewardedButton's availability checks always take their available branch.
    /// </summary>
    public bool isRewardedAdAvailable
    {
        get { return true; }
    }

    public bool isInterstitialAdAvailable
    {
        get { return true; }
    }

    private float m_CameraDefaultFar = 100;

    /// <summary>
    /// This counts duplicate managers destroyed in Awake. Start zeroes it on the surviving instance
    /// only when EnableMonetisation is set.
    /// </summary>
    private static int restartCount = 0;

    public static int CurrentSession => restartCount;

    public AdState InterstitialAdState => m_InterstitialAdState;

    public AdState RewardedAdState => m_RewardedAdState;

    /// <summary>
    /// All three ad unit IDs return the Android values on every platform.
    /// </summary>
    public string InterstitialAdUnitID => MAX_Android_interstitialAdUnitId;

    public string RewardedAdUnitID => MAX_Android_rewardedAdUnitId;

    public string BannerAdUnitID => MAX_Android_bannerAdUnitId;


    private string AdMobAppId;

    private bool rewardedClosed;
    private Camera m_CurrentCamera;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            interstitialTotalCount = PlayerPrefs.GetInt("MM_interstitialTotalCount", 0);
            rewardedTotalCount = PlayerPrefs.GetInt("MM_rewardedTotalCount", 0);

            if (Camera.main != null)
                m_CameraDefaultFar = Camera.main.farClipPlane;

            // The prefix increment already stores the new value, and the assignment writes that
            // same value again. The net effect is +1, and only the first instance reaches this
            // line.
            MonetizationManager.SessionCount = ++MonetizationManager.SessionCount;
        }
        else
        {
            MonetizationManager.restartCount += 1;
            Destroy(gameObject);
        }
    }

    private void GDPRManager_OnConsentStateReady(bool consentState)
    {
    }


    private void Start()
    {
        if (EnableMonetisation)
        {
            ResetTime();
            InitializeAds();
            // The first refresh runs 0.5 seconds after Start, then every 0.5 seconds after that.
            InvokeRepeating(nameof(UpdateAllRewardedButtonStates), .5f, .5f);
            restartCount = 0;
            
            // This re-initializes buttons that registered earlier. Initialize skips adding a
            // button that is already in the list.
            foreach (RewardedButton x in MonetizationManager.rewardedButtons)
                x.Initialize();
        }
    }

    void Update()
    {
        for (int i = 0; i < callbacksToRun.Count; i++)
        {
            // The index grows while RemoveAt(0) shrinks Count, so each frame runs part of the
            // queue. With three actions queued, two run and the third waits for the next frame.
            var callback = callbacksToRun[0];
            callback?.Invoke();
            callbacksToRun.RemoveAt(0);
        }
    }

    private void CheckInterstitialCallbackState()
    {
        switch (InterstitialAdState)
        {
            case AdState.LOADED:
            case AdState.STARTED:
            case AdState.REOPENNED:
            case AdState.CLICKED:
            case AdState.COMPLETE:
            case AdState.REWARD_GRANTED:
                break;
            case AdState.FAILED_TO_LOAD:
                // Only FAILED_TO_LOAD changes anything; it counts one more interstitial load
                // attempt.
                interstitialLoadTries += 1;
                break;
        }
    }

    private void CheckRewardedCallbackState()
    {
        switch (InterstitialAdState)
        {
            case AdState.LOADED:
            case AdState.STARTED:
            case AdState.REOPENNED:
            case AdState.CLICKED:
            case AdState.COMPLETE:
            case AdState.REWARD_GRANTED:
                break;
        }
    }

    public void ResetTime()
    {
        lastTimeAnAdShowed = Time.time;
    }

    private void InitializeAds()
    {
        m_InterstitialAdState = AdState.NOT_READY;
        m_RewardedAdState = AdState.NOT_READY;

        if (TEST_MODE)
            Debug.LogError("CANT VALIDATE INTEGRATION with MAX BECAUSE TEST MODE IS CHECKED");

        // When ActivateAds is off, both ad states stay NOT_READY and the rest of setup is skipped.
        if (!ActivateAds)
            return;

        if (TEST_MODE)
            Debug.LogError("Ad Test Mode enabled");
    }

    public void LoadBannerAd()
    {
        if (UserConfig.NoAds)
            return;
    }

    private void OnBannerAdFailedToLoad(string adUnitId, int errorCode)
    {
        // Cancelling first keeps repeated failures from stacking several pending retries; only one
        // reload is scheduled, 2 seconds out.
        CancelInvoke("LoadBannerAd");
        Invoke("LoadBannerAd", 2);
    }

    private void OnBannerAdLoaded(string adUnitId)
    {
        ShowBanner();
    }

    /// <summary>
    /// With NoAds set, this hides the banner instead. Otherwise it reserves 100 units of screen
    /// bottom for the banner.
    /// </summary>
    public void ShowBanner()
    {
        if (UserConfig.NoAds)
        {
            HideBanner();
            return;
        }

        UIController.Instance.SetScreenBottomOffset(100f);
    }

    public void HideBanner()
    {
        UIController.Instance.SetScreenBottomOffset(0);
    }

    public void ShowInterstitial()
    {
    }

    public void ShowRewarded(string type, RewardedButton buttonClicked)
    {
        lastRewardTypeShowing = type;
        lastRewardedButtonClicked = buttonClicked;
        // The callback stores whether the video finished and then lets TryReward choose between
        // granting and closing.
        WBManager.Instance.ShowRewardVideo(type, ok => { hasCompletedLastRewarded = ok; TryReward(); });
    }

    public void Editor_ValidateRewarded()
    {
        Debug.LogError("Auto validate Rewarded video in editor");
        // Queuing the action makes ValidateRewarded run from a later Update instead of inside this
        // call.
        callbacksToRun.Add(ValidateRewarded);
    }

    private void TryReward()
    {
        if (hasCompletedLastRewarded)
            ValidateRewarded();
        else
            CloseRewardedBeforeValidation();

        // The flag is cleared after either path, so a true from this ad cannot validate the next
        // one.
        hasCompletedLastRewarded = false;
    }

    public RewardedButton lastRewardedButtonClicked;
    private bool rewardGiven = false;

    /// <summary>
    /// Even with no button recorded, this still logs the watched event and may reset the ad timer.
    /// </summary>
    private void ValidateRewarded()
    {
        if (lastRewardedButtonClicked != null)
        {
            Debug.Log("888888 ABOUT TO COLLECT");
            lastRewardedButtonClicked.CollectReward();
        }


        GameAnalytics.NewDesignEvent("Rewarded:Watched:" + lastRewardTypeShowing);
        Dictionary<string, string> additionalParameters = new Dictionary<string, string>();

        if (ResetTimerWithRewarded)
            ResetTime();

        hasCompletedLastRewarded = false;
    }

    private bool shouldGiveReward = false;

    private void CloseRewardedBeforeValidation()
    {
        if (lastRewardedButtonClicked != null)
        {
            lastRewardedButtonClicked.RewardedClosed();
        }


        GameAnalytics.NewDesignEvent("Rewarded:Closed:" + lastRewardTypeShowing);
        Dictionary<string, string> additionalParameters = new Dictionary<string, string>();
    }

    public void InitInterstitialVideo()
    {
    }

    private void LoadInterstitial()
    {
    }

    private void OnInterstitialLoadedEvent(string adUnitId)
    {
    }

    private void OnInterstitialFailedEvent(string adUnitId, int errorCode)
    {
    }

    private void InterstitialFailedToDisplayEvent(string adUnitId, int errorCode)
    {
    }

    private void OnInterstitialDismissedEvent(string adUnitId)
    {
    }

    public void InitRewardedVideo()
    {
    }

    private void LoadRewardedAd()
    {
    }

    private void OnRewardedAdLoadedEvent(string adUnitId)
    {
    }

    private void OnRewardedAdFailedEvent(string adUnitId, int errorCode)
    {
        // This retries the rewarded load by name after 3 seconds.
        Invoke("LoadRewardedAd", 3);
    }

    private void OnRewardedAdFailedToDisplayEvent(string adUnitId, int errorCode)
    {
        LoadRewardedAd();
    }

    private void OnRewardedAdDisplayedEvent(string adUnitId)
    {
        // This locks the UI behind the loading screen while the rewarded ad is on screen.
        if (UIController.Instance != null)
            UIController.Instance.SetLoadingLockScreenState(true);

        shouldGiveReward = false;
    }

    private void OnRewardedAdClickedEvent(string adUnitId)
    {
    }

    private void OnRewardedAdDismissedEvent(string adUnitId)
    {
        LoadRewardedAd();
        ResetTime();
    }

    public void UpdateAllRewardedButtonStates()
    {
        // In TEST_MODE, the polling leaves button states untouched.
        if (TEST_MODE)
            return;

        if (isRewardedAdAvailable)
            ShowAllRewardedButtons();
        else
            HideAllRewardedButtons();
    }

    public void HideAllRewardedButtons()
    {
        foreach (RewardedButton b in MonetizationManager.rewardedButtons)
        {
            // Destroyed buttons compare equal to null under Unity's == operator, so stale entries
            // are skipped rather than touched.
            if (b == null)
                continue;
            b.SetStatus(false);
        }
    }

    public void ShowAllRewardedButtons()
    {
        foreach (RewardedButton b in MonetizationManager.rewardedButtons)
        {
            if (b == null)
                continue;
            b.SetStatus(true);
        }
    }

    public float CurrentScreenOffsetNeeded
    {
        get
        {
            return 0;
        }
    }

    private void InitializeBanner()
    {

    }

    public void RemoveAds()
    {
        HideBanner();
        // Only the first BuyNoAdsButton that FindObjectOfType returns is deactivated.
        BuyNoAdsButton noAdsButton = GameObject.FindObjectOfType<BuyNoAdsButton>();
        if (noAdsButton != null)
            noAdsButton.gameObject.SetActive(false);
    }

    #region COOL ADS PPL.2

    void PauseGame()
    {
    }

    void ResumeGame()
    {
    }

    #endregion
}
