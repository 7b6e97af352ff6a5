using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Obdatec;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Wb.Extend;
using Xunit;
using static Xunit.Assert;
using M = MonetizationManager;

public class AdsTests : EngineTest
{
    /// <summary>
    /// The channel and the manager are built inside one Scene call, so both exist before either
    /// Awake runs. pingCe is set on the channel the way the inspector would set it. The message is
    /// given a width of 500 so that its derived height can be checked as 280.
    /// </summary>
    internal static WBManager Wb(bool pingCe = false)
    {
        WBManager w = null;
        Scene(() =>
        {
            Add<WBChannel>("Ch", c => c.isPingCe = pingCe);
            w = AddWb();
            w.load_msg.sizeDelta = new Vector2(500, 0);
        });
        return w;
    }

    /// <summary>
    /// Only activeSelf is checked, so an object under an inactive parent still counts as on.
    /// </summary>
    internal static bool On(Component c) => c.gameObject.activeSelf;

    /// <summary>
    /// set runs before Awake, like an inspector value.
    /// </summary>
    static M Mm(Action<M> set = null) => Add<M>("MM", set);

    // The start's end: the first scene's WBManager.Awake meets the refused signature check and asks the host to quit.
    [Fact]
    public void RefusedSignatureEndsTheGameAfterTheFirstFrame()
    {
        EngineHost.RegisterScene(0, "Loading", () => { Add<WBChannel>("Ch"); AddWb(); });
        EngineHost.LoadFirstScene(0);
        // RunUntilQuit is given a limit of 600 and must return 1, with Application.Quit as the
        // reason, so the game stops after its first frame instead of running on.
        Equal((1, "Application.Quit"), (EngineHost.RunUntilQuit(600), EngineHost.QuitReason));
    }

    [Fact]
    public void ManagerShowsAdsAndTurnsErrorLogsIntoEvents()
    {
        WBManager w = Wb();
        ADManager ad = ADManager.Instance;
        // The second ShowBanner adds no second banner entry to Opened. HideBanner closes the
        // banner. The native ad is recorded under the name load_msg and leaves the message object
        // shown.
        w.ShowBanner(); w.ShowBanner(); w.ShowAD("level_win"); w.ShowNativeAd(); w.HideBanner();
        True(On(w.load_msg));
        Equal(280, w.load_msg.sizeDelta.y, 3); // 0.56 x its width
        bool? got = null;
        // The reward video succeeds at once here: the callback gets true, the native message is
        // hidden and closed, and only the video reaches TjManager as an event.
        w.ShowRewardVideo("gift_mfzs", ok => got = ok);
        True(got == true && !On(w.load_msg));
        Equal(new[] { "banner", "level_win", "load_msg", "gift_mfzs" }, ad.Opened);
        Equal(new[] { "banner", "load_msg" }, ad.Closed);
        Equal(new[] { "Video:gift_mfzs" }, TjManager.Instance.Events);
        // Only the error and exception log calls become GameAnalytics design events; the plain log
        // adds nothing.
        Debug.Log("l"); Debug.LogError("e"); Debug.LogException(new Exception());
        Equal(new[] { "Design:Error", "Design:Exception" }, GameAnalytics.Events);
    }

    // 0: the watch fails; 1: none ready (notice, no callback); 2: review build: success, no ad.
    [Theory, InlineData(0), InlineData(1), InlineData(2)]
    public void RewardVideoOutcomes(int mode)
    {
        // Mode 2 turns on isPingCe, which this test treats as the review build.
        WBManager w = Wb(mode == 2);
        ADManager ad = ADManager.Instance;
        ad.SetAdFailed("v", mode == 0); ad.SetAdReady("v", mode != 1);
        bool? got = null;
        w.ShowRewardVideo("v", ok => got = ok);
        // Mode 1 never calls back, so got stays null. Mode 0 gets false and mode 2 gets true. Only
        // mode 0 actually opens an ad.
        Equal(mode == 1 ? (bool?)null : mode == 2, got);
        Equal(mode == 0 ? 1 : 0, ad.Opened.Count);
        Empty(TjManager.Instance.Events);
        // The notice text appears only in mode 1. In the other modes the lookup finds no Text and
        // the ?. gives null.
        Equal(mode == 1 ? "暂无视频广告，请稍后重试!" : null, w.floatText.GetComponentInChildren<Text>()?.text);
        w.ShowPushItem(true); // never shown in a review build
        Equal(mode != 2, On(w.pushItem));
    }

    [Fact]
    public void FloatTextsReusePoolNewestFirstAndReturnInRealTime()
    {
        WBManager w = Wb();
        Transform t = w.floatText.transform;
        // With timeScale at 0, scaled time is frozen, so the texts can only expire by running on
        // unscaled time.
        Time.timeScale = 0;
        w.ShowFloatText("ab"); w.ShowFloatText("abcd", new Sprite());
        Equal(198, ((RectTransform)t.GetChild(0)).sizeDelta.x); // newest first, + 170 with an icon
        Equal(114, ((RectTransform)t.GetChild(1)).sizeDelta.x);
        // Seconds(1.15f) is 69 frames of 1/60 s, and the later Seconds(0.1f) adds 6 more. So an
        // item is shown at 1.15 s and hidden by 1.25 s of unscaled time.
        Seconds(1.15f);
        True(On(t.GetChild(0)));
        Seconds(0.1f);
        False(On(t.GetChild(0)) || On(t.GetChild(1)));
        w.ShowFloatText("x");
        // The third text reuses a hidden item: counting inactive ones too, there are still only
        // two FloatTextItem components under the float text.
        Equal(2, t.GetComponentsInChildren<FloatTextItem>(true).Length);
    }

    [Fact]
    public void EscapeOpensQuitDialogOnceAndCloseQuitRestores()
    {
        WBManager w = Wb();
        // An active WbUIMain object is what lets CloseQuit show the push item again, as the next
        // test checks.
        Scene(() => Add<WbUIMain>("Main", m => m.enabled = false));
        w.ShowPushItem(true); w.ShowNativeAd();
        // The four frames alternate Escape down and up, so Escape is pressed twice. The single
        // game_out entry shows that only one quit ad opens.
        for (int i = 0; i < 4; i++) { EngineHost.SetKey(KeyCode.Escape, i % 2 == 0); Frames(1); }
        Single(ADManager.Instance.Opened, "game_out");
        // The dialog hides the push item and the message and pauses time. CloseQuit then shows the
        // push item again and restores timeScale to 1.
        True(w.quitObj.activeSelf && !On(w.pushItem) && !On(w.load_msg) && Time.timeScale == 0);
        w.CloseQuit();
        True(!w.quitObj.activeSelf && On(w.pushItem) && Time.timeScale == 1);
    }

    [Theory, InlineData(false, false), InlineData(true, true)]
    public void CloseQuitKeepsPushHiddenOffMainOrWithLimit(bool main, bool limit)
    {
        WBManager w = Wb();
        Scene(() =>
        {
            // In the (false, false) case an inactive Main keeps the push hidden. In the (true,
            // true) case an active Limit hides it even though Main is active.
            Add<WbUIMain>("Main", m => m.enabled = false).gameObject.SetActive(main);
            Add<WbPushItemLimit>("Limit").gameObject.SetActive(limit);
        });
        w.CloseQuit();
        False(On(w.pushItem));
    }

    [Theory, InlineData(false), InlineData(true)]
    public void QuitGameAndExitConfirmQuit(bool panel)
    {
        ExitPanel p = Add<ExitPanel>("Exit");
        p.CancleClick(); // cancel only hides
        False(p.gameObject.activeSelf || EngineHost.QuitRequested);
        Time.timeScale = 0;
        if (panel) p.SureClick();
        else Obj("W", null, false).AddComponent<WBManager>().QuitGame();
        True(EngineHost.QuitRequested);
        Equal(panel ? 0 : 1, Time.timeScale);
    }

    [Theory, InlineData("oppo", 0), InlineData("vivo", 1), InlineData("huawei", 2), InlineData("common", 3)]
    [InlineData("sucai", 4), InlineData("opposd", 5), InlineData("", 6)]
    public void ChannelMapsSdkStringAndIsReadOnce(string s, int c)
    {
        // The channel is taken from the SDK string when WBChannel is created. The later SetChannel
        // to another string does not change it, and the empty string maps to 6.
        CoreManager.Instance.SetChannel(s);
        WBChannel ch = Add<WBChannel>("Ch");
        Equal((Channel)c, ch.channel);
        CoreManager.Instance.SetChannel(c == 0 ? "vivo" : "oppo");
        Equal((Channel)c, ch.channel);
    }

    [Fact]
    public void FirstMonetizationManagerPersistsAndCountsSessionCopiesAreDestroyed()
    {
        // The value is read first because the checks are relative to the session count before this
        // test.
        int copies = M.CurrentSession;
        M m = Mm();
        GameObject copy = Mm().gameObject;
        // Loading another scene keeps the first manager and destroys the copy. Object's bool
        // conversion makes !copy true once the copy is destroyed.
        EngineHost.RegisterScene(1, "Next", () => { }); SceneManager.LoadScene(1); Frames(1);
        True(m && !copy);
        Same(m, M.Instance);
        Equal(1, M.SessionCount);
        Equal(copies + 1, M.CurrentSession);
    }

    [Theory, InlineData(8, 7, true), InlineData(9, 7, false), InlineData(5, -1, true), InlineData(6, -1, false), InlineData(0, -1, false)]
    public void IapSaleTheSessionAfterOpeningAndEveryFifth(int session, int opened, bool sale)
    {
        M m = Mm();
        // SessionCount holds the opened value when the panel opens, and then moves on to the
        // session under test. The sale is on for the next session (8 after 7) but not the one
        // after (9). With no opening recorded (-1), session 5 has a sale while 6 and 0 do not.
        M.SessionCount = opened; m.IAP_PanelOpened(); M.SessionCount = session;
        Equal(sale, M.IAPSale);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void RewardedButtonsRegisterOnceRefreshUnlessTestModeAndUnregister(bool testMode)
    {
        RewardedButton b = null;
        // Monetisation is on, ManuallyControlDisabling is off, and a Button is added in the
        // inspector step, so the manager takes over the button's interactable state.
        Scene(() => { Mm(m => { m.EnableMonetisation = true; m.TEST_MODE = testMode; }); b = Add<RewardedButton>("B", x => { x.ManuallyControlDisabling = false; x.gameObject.AddComponent<Button>(); }); });
        Frames(1);
        // After the first frame the button must appear in the static list exactly once.
        Single(M.rewardedButtons, x => ReferenceEquals(x, b));
        Button button = b.GetComponent<Button>(); button.interactable = false;
        // Half a second later the refresh has set interactable back to true, except in test mode,
        // where it stays false.
        Seconds(0.5f);
        Equal(!testMode, button.interactable);
        // Destroy takes effect at the end of the frame, so one frame passes before checking that
        // the button has left the static list.
        UnityEngine.Object.Destroy(b.gameObject); Frames(1);
        DoesNotContain(M.rewardedButtons, x => ReferenceEquals(x, b));
    }

    [Fact]
    public void BannerLiftsScreenUnlessNoAdsAndRemoveAdsHidesBannerAndButton()
    {
        M m = Mm();
        RectTransform panel = null; GameObject buy = null;
        Scene(() =>
        {
            // This panel is UIController's first panel, which the banner lifts by setting
            // offsetMin.y to 100. RemoveAds lowers it again and hides the buy button.
            panel = Obj("Panel").AddComponent<RectTransform>();
            Add<UIController>("UI", u => u.panels[0] = panel.gameObject);
            buy = Add<BuyNoAdsButton>("Buy").gameObject;
        });
        m.ShowBanner();
        Equal(100, panel.offsetMin.y);
        m.RemoveAds();
        False(panel.offsetMin.y > 0 || buy.activeSelf);
        // Only the final state is checked: after both shows, the second one with UserConfig.NoAds
        // set, the panel sits at 0.
        m.ShowBanner(); UserConfig.NoAds = true; m.ShowBanner();
        Equal(0, panel.offsetMin.y);
    }

    // The rewarded join: ShowRewarded plays WBManager's reward video, then rewards or closes.
    [Theory, InlineData(false, "Watched"), InlineData(true, "Closed")]
    public void ShowRewardedCollectsOnlyAWatchedAd(bool fail, string ev)
    {
        // Wb supplies the WBManager whose reward video ShowRewarded plays. Placement x3 fails or
        // succeeds depending on the case.
        Wb();
        RewardedButton b = Add<RewardedButton>("B");
        ADManager.Instance.SetAdFailed("x3", fail);
        Mm().ShowRewarded("x3", b);
        // A watched ad hides the button's object, while a failed one leaves it on. Either way, a
        // Rewarded design event names the result and the placement.
        Equal(fail, b.gameObject.activeSelf);
        Contains("Design:Rewarded:" + ev + ":x3", GameAnalytics.Events);
    }

    [Fact]
    public void QueuedCallbacksRunOnceInOrder()
    {
        M m = Mm();
        // The private queue is filled by reflection. Three frames later, each callback has run
        // once, in the order it was added.
        var queue = Get<List<Action>>(m, "callbacksToRun");
        var ran = new List<int>();
        for (int i = 0; i < 3; i++) { int k = i; queue.Add(() => ran.Add(k)); }
        Frames(3);
        Equal(new[] { 0, 1, 2 }, ran);
    }
}
