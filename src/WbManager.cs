/*
 * Persistent singleton that ties UI panels to ad, payment and analytics calls. Awake passes
 * CheckSignature a second callback that quits the process, hides the ad containers, sizes the
 * native ad area and forwards error logs to GameAnalytics. Escape either hands off to PayManager's
 * exit flow or opens the quit panel, which freezes time until CloseQuit restores it and decides
 * whether the push item returns. The flags showBanner and showQuitGame keep open and close calls
 * from repeating.
 */
using UnityEngine;
using Wb.Extend;
using Obdatec;
using GameAnalyticsSDK;

public class WBManager : MonoBehaviour
{
    public static WBManager Instance;

    public RectTransform pushItem;
    public RectTransform load_msg;

    public GameObject quitObj;
    public GameObject vivoFkObj;

    public UIFloatText floatText;

    public GameObject GMBtn;
    public GameObject GMPanel;

    bool showBanner;
    bool showQuitGame;

    void Awake()
    {
        if (Instance == null)
            Instance = this;

        // This runs even for a later duplicate, which also persists across scene loads.
        DontDestroyOnLoad(this);

        Obdatec.CoreManager.Instance.CheckSignature(() =>
        {
        }, () =>
        {
            // On that callback, Application.Quit is followed by java.lang.System.exit(0) through
            // JNI, and the using block disposes the class handle.
            Application.Quit();
            using (AndroidJavaClass jc = new AndroidJavaClass("java.lang.System"))
                jc.CallStatic("exit", 0);
        });

        pushItem.gameObject.SetActive(false);
        // Sets the height to 0.56 of the width, e.g. a width of 500 gives a height of 280.
        load_msg.sizeDelta = new Vector2(load_msg.sizeDelta.x, load_msg.rect.width * 0.56f);
        load_msg.gameObject.SetActive(false);
        quitObj.SetActive(false);
        vivoFkObj.SetActive(false);

        GameAnalytics.Initialize();
        Debug.Log("GA>>>初始化");
        Application.logMessageReceived += TrackLogMsg;
    }

    private void Start()
    {
        // Done in Start so that WBChannel.Instance, set in its Awake, is available when both are
        // in the loaded scene.
        GMBtn.SetActive(WBChannel.Instance.isTest);
        GMPanel.SetActive(false);
    }
    /// <summary>
    /// Only Exception and Error entries become design events; neither the message nor the stack
    /// trace is sent.
    /// </summary>
    public void TrackLogMsg(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            GameAnalytics.NewDesignEvent("Exception");
        }
        if (type == LogType.Error)
        {
            GameAnalytics.NewDesignEvent("Error");
        }

    }

    void Update()
    {
        // Unity maps the Android back button to KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PayManager.Instance.IsSupportExit())
            {
                ADManager.Instance.CloseAd(WbVideoStr.load_msg);
                PayManager.Instance.OpenExitGame();
            }
            else
            {
                ShowQuit();
            }
        }
    }

    public void ShowQuit()
    {
        // The guard stops repeated Escape presses from reopening the ad and the panel.
        if (!showQuitGame)
        {
            ShowAD(WbVideoStr.game_out);
            ShowPushItem(false);
            HideNativeAd();
            showQuitGame = true;
            // Freezes gameplay until CloseQuit or QuitGame sets timeScale back to 1.
            Time.timeScale = 0;
            quitObj.SetActive(true);
        }
    }


    public void ShowBanner()
    {
        if (!showBanner)
        {
            ADManager.Instance.OpenAd(WbVideoStr.banner);
            showBanner = true;
        }
    }

    public void HideBanner()
    {
        if (showBanner)
        {
            ADManager.Instance.CloseAd(WbVideoStr.banner);
            showBanner = false;
        }
    }

    public void ShowAD(string adName)
    {
        ADManager.Instance.OpenAd(adName);
    }

    public bool IsADReady(string adName)
    {
        return ADManager.Instance.IsAdReady(adName);
    }

    // 使用前判断是否有视频  调用可能会有延迟
    public void ShowRewardVideo(string adName, System.Action<bool> onComplete)
    {
        // When isPingCe is set, the reward is granted at once and no ad is shown.
        if (WBChannel.Instance.isPingCe)
        {
            onComplete?.Invoke(true);
            return;
        }

        HideNativeAd();
        // onComplete receives true only on Success, and the "Video" event is tracked only then.
        ADManager.ADCallback callback = (result, param) =>
        {
            onComplete?.Invoke(result == ADResult.Success);
            if (result == ADResult.Success)
            {
                TjManager.Instance.TJCustomEvent("Video", adName);
            }
        };

        // In this case onComplete is never called; only the float text appears.
        if (!ADManager.Instance.IsAdReady(adName))
        {
            ShowFloatText("暂无视频广告，请稍后重试!");
            return;
        }

        ADManager.Instance.OpenAd(adName, callback);
    }


    public void ShowNativeAd()
    {
        // Hiding the banner clears showBanner, so a later ShowBanner opens it again.
        HideBanner();
        load_msg.gameObject.SetActive(true);
        ADManager.Instance.OpenNativeAd(load_msg, WbVideoStr.load_msg);
    }

    public void HideNativeAd()
    {
        load_msg.gameObject.SetActive(false);
        ADManager.Instance.CloseAd(WbVideoStr.load_msg);
    }

    public void ShowPushItem(bool show)
    {
        // Forcing show to false sends isPingCe builds down the close path for mini_video.
        if (WBChannel.Instance.isPingCe)
        {
            show = false;
        }

        pushItem.gameObject.SetActive(show);
        if (show)
        {
            ADManager.Instance.OpenYsAdWhenReady(pushItem, WbVideoStr.mini_video);
        }
        else
        {
            ADManager.Instance.CloseAd(WbVideoStr.mini_video);
        }
    }

    public void CloseQuit()
    {
        quitObj.SetActive(false);
        showQuitGame = false;

        // can stays true only if no WbPushItemLimit object, inactive ones included in the search,
        // is activeSelf.
        bool can = true;

        var pushItems = FindObjectsOfType<WbPushItemLimit>(true);
        if (pushItems.Length != 0)
        {
            for (int i = 0; i < pushItems.Length; i++)
            {
                if (pushItems[i].gameObject.activeSelf)
                {
                    can = false;
                    break;
                }
            }
        }

        // The push item returns only if a WbUIMain exists and is active and no limiter blocked it;
        // time is restored either way.
        if (FindObjectOfType<WbUIMain>(true) && FindObjectOfType<WbUIMain>(true).gameObject.activeSelf && can)
        {
            ShowPushItem(true);
        }
        Time.timeScale = 1;
    }

    public void QuitGame()
    {
        // timeScale is reset because Application.Quit has no effect in the editor, where play
        // would otherwise stay frozen.
        Time.timeScale = 1;
        Application.Quit();
    }

    public void ShowFloatText(string txt, Sprite img = null)
    {
        floatText.ShowFloatTxt(txt, img);
    }

    public void ShowYs()
    {
        CoreManager.Instance.OpenPrivacyPolicy();
    }

    public void ShowUserAgree()
    {
        CoreManager.Instance.OpenUserAgreementByWeb();
    }

    public void OpenMoreGame()
    {
        PayManager.Instance.OpenMoreGame();
    }

    public void ShowVivoFk()
    {
        vivoFkObj.SetActive(true);
    }

    public void HideVivoFk()
    {
        vivoFkObj.SetActive(false);
    }

    public void OpenGM()
    {
        GMPanel.SetActive(true);
    }

    public void CloseGM()
    {
        GMPanel.SetActive(false);
    }

    /// <summary>
    /// Both GM handlers close the panel before changing the level.
    /// </summary>
    public void OnGMLvUp()
    {
        CloseGM();
        LevelManager.Instance.GMLvUp();
    }

    public void OnGMLvDown()
    {
        CloseGM();
        LevelManager.Instance.GMLvDown();
    }
}
