using System;
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using MoreMountains.NiceVibrations;
using Obdatec;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelFlowTests : LevelFlowScene
{
    static readonly string[] Desc = { "", "所有超人移动速度加快20%", "对手眩晕5秒，停止移动", "5秒内超人会自动切换" };

    // Samples what a frame shows: after Update, before the end-of-frame coroutines.
    class Probe : MonoBehaviour
    {
        public Action Late;
        void LateUpdate() => Late();
    }

    [Fact]
    public void LoadingClimbsOnePercentAFrameThenActivatesScene1()
    {
        EngineHost.RegisterScene(1, "Main", () => { });
        var seen = new List<int>();
        Scene(() =>
        {
            var ls = Add<WbLoadingScene>("Loading", l => (l.txt, l.fillImg) = (Add<Text>("T"), Add<Image>("F")));
            Add<Probe>("Probe", p => p.Late = () =>
            {
                seen.Add(int.Parse(ls.txt.text[6..^1]));
                Assert.Equal(seen[^1] / 100f, ls.fillImg.fillAmount);
            });
        });
        while (SceneManager.GetActiveScene().buildIndex != 1 && seen.Count < 500)
            Frames(1);
        Assert.Equal((0, 100, 1), (seen[0], seen[^1], SceneManager.GetActiveScene().buildIndex));
        Assert.All(seen.Zip(seen.Skip(1)), p => Assert.InRange(p.Second - p.First, 0, 1));
    }

    [Theory]
    [InlineData(1, 0, 0)]
    [InlineData(2, 0, 1)]
    [InlineData(6, 0, 2)]
    [InlineData(1, 3, 2)]
    public void LevelSetupShowsOnlyTheSavedLevelAndItsHeroes(int saved, int forced, int shown)
    {
        force = forced;
        Load(saved);
        Assert.Equal(new[] { shown }, Enumerable.Range(0, 3).Where(i => levels[i].activeSelf));
        Assert.Equal(H.Take(shown + 1), player.superHerosAvailable);
        Assert.Equal(shown + 1, buttons.Count(b => b.gameObject.activeSelf));
        Assert.Equal(H.Take(shown + 1), buttons.Take(shown + 1).Select(b => b.superHeroButton));
        Assert.Equal("快跑超人", buttons[0].heroTxt.text);
        Assert.All(rivals, r => Assert.Equal(H, r.superHerosAvailable));
        Assert.Equal("Level " + saved, title.text);
        Assert.Equal("关卡:" + saved + " / 100", startText.text);
        Assert.True(panels[(int)UIPanelName.TITLE_SCREEN].activeSelf);
    }

    [Fact]
    public void LevelSetupWithoutRivalsLogsTheError()
    {
        noRivals = true;
        Load(1);
        Assert.Contains("Error: IA is not set in Level Manager", Logs);
    }

    [Fact]
    public void ThemeLastsThreeLoadsThenMovesOnAndWraps()
    {
        string order = "";
        for (int load = 0; load < 10; load++)
        {
            var th = new Theme[3];
            Camera cam = null;
            Scene(() =>
            {
                cam = Add<Camera>("Cam");
                for (int i = 0; i < 3; i++)
                    th[i] = Add<Theme>("Theme", t => (t.FogDensity, t.FogColor, t.GlobalTheme) = (i, new Color(i, 0, 0), Obj("Root")));
                Add<ThemeManager>("Themes", m => (m.AllThemes, m.mainCamera) = (th.ToList(), cam));
            });
            int on = Array.FindIndex(th, t => t.GlobalTheme.activeSelf);
            order += on;
            Assert.Single(th, t => t.GlobalTheme.activeSelf);
            Assert.Equal((true, FogMode.ExponentialSquared, on, new Color(on, 0, 0)), (RenderSettings.fog, RenderSettings.fogMode, RenderSettings.fogDensity, RenderSettings.fogColor));
            Assert.Equal(new Color(on, 0, 0), cam.backgroundColor);
        }
        Assert.Equal("0001112220", order);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TitleOpensWithMusicPushItemBannerAndNoBuff(bool missionReady)
    {
        ADManager.Instance.SetAdReady("mission_mfzs", missionReady);
        PlayerPrefs.SetInt("BUFFKEY", 2);
        Load(1);
        Assert.Equal((false, true, missionReady), (main.settingPanel.activeSelf, main.titlePanel.activeSelf, main.bonusBtn.activeSelf));
        Assert.True(wb.pushItem.gameObject.activeSelf);
        Assert.Contains("banner", ADManager.Instance.Opened);
        Assert.Contains(wb.GetComponentsInChildren<AudioSource>(), a => a.isPlaying && a.clip.name == "bgm");
        Assert.Equal(buffType.none, BuffManager.instance.GetBuffData());
    }

    [Theory]
    [InlineData(3, false, true)]
    [InlineData(4, true, true)]
    [InlineData(4, false, false)]
    [InlineData(2, true, false)]
    public void TouchOffersTheBuffAtLevel3OrLaterWithTheGiftAd(int level, bool giftReady, bool offer)
    {
        ADManager.Instance.SetAdReady("gift_mfzs", giftReady);
        Load(level);
        main.OnTouch();
        Assert.Equal(offer, buff.gameObject.activeInHierarchy);
        Assert.Equal(!offer, game.InGame && gc.gameStart);
    }

    [Fact]
    public void SessionStartsOnceWithItsEvents()
    {
        Load(2);
        game.StartSession();
        game.StartSession();
        Assert.Equal(new[] { "start" }, ev);
        Assert.Equal(new[] { "StartLevel:L_2" }, TjManager.Instance.Events);
        Assert.Single(GameAnalytics.Events, "Progression:Start:02");
    }

    [Theory]
    [InlineData(false, UIPanelName.GAME_OVER, "Fail", "FailLevel", "0.9:0.1", 2)]
    [InlineData(true, UIPanelName.LEVEL_SUCCESS, "Complete", "FinishLevel", "0.7:0.9", 3)]
    public void SessionEndsInGameOverOrLevelSuccess(bool win, UIPanelName panel, string ga, string tj, string haptic, int savedAfter)
    {
        Load(2);
        game.StartSession();
        if (win)
            game.LevelSuccess();
        else
            game.GameOver();
        Assert.True(panels[(int)panel].activeSelf);
        Assert.Equal(new[] { "start", "end:" + panel }, ev);
        Assert.Contains("Progression:" + ga + ":002", GameAnalytics.Events);
        Assert.Contains(tj + ":L_2:", TjManager.Instance.Events);
        Assert.Equal(new[] { "Transient:" + haptic }, MMVibrationManager.Played);
        Assert.Equal((savedAfter, savedAfter), (PlayerPrefs.GetInt("LM_CurrentLevel"), PlayerPrefs.GetInt("Key_GlobalLevel")));
    }

    [Fact]
    public void RetryRestoresTimeAndReloadsTheScene()
    {
        Load(2);
        Time.timeScale = 0;
        game.Retry();
        Assert.Equal(1, Time.timeScale);
        Frames(1);
        Assert.Equal(2, builds);
    }

    [Fact]
    public void AddScoreSendsTheRunningTotal()
    {
        GameManager g = null;
        Scene(() => g = Add<GameManager>("Game"));
        g.AddScore(5);
        g.AddScore(-2);
        Assert.Equal(new[] { "score5", "score3" }, ev);
    }

    int Shown() => Array.IndexOf(icons, buff.buffIcon.sprite);

    [Theory]
    [InlineData(3, false)]
    [InlineData(4, true)]
    public void BuffOfferShowsARandomBuffAndAfterLevel3TheVideoAndLateGiveUp(int level, bool video)
    {
        Load(level);
        Time.timeScale = 0;
        main.OnTouch();
        Frames(1);
        Assert.NotNull(buff.videoImg.texture);
        Assert.Equal(video, buff.videoIcon.activeSelf);
        Seconds(2.4f);
        Assert.False(buff.giveUpBtn.activeSelf);
        Seconds(0.2f);
        Assert.Equal(video, buff.giveUpBtn.activeSelf);
        var seen = new HashSet<int>();
        for (int i = 0; i < 40; i++)
        {
            buff.gameObject.SetActive(false);
            buff.gameObject.SetActive(true);
            seen.Add(Shown());
            Assert.Equal(Desc[Shown()], buff.buffDesc.text);
            Assert.Same(clips[Shown() - 1], buff.videoPlayer.clip);
        }
        Assert.Equal(new[] { 1, 2, 3 }, seen.OrderBy(i => i));
    }

    [Theory]
    [InlineData(3, false, "获得新道具!", true)]
    [InlineData(4, false, "获得新道具!", true)]
    [InlineData(4, true, "视频播放失败!", false)]
    public void GetBuffIsFreeUpToLevel3ThenNeedsAWatchedVideo(int level, bool videoFails, string text, bool given)
    {
        ADManager.Instance.SetAdFailed("gift_mfzs", videoFails);
        Load(level);
        main.OnTouch();
        buff.OnGetBtn();
        Assert.Equal(level > 3, ADManager.Instance.Opened.Contains("gift_mfzs"));
        Assert.Equal(text, FloatText());
        Assert.Equal(given ? Shown() : 0, (int)BuffManager.instance.GetBuffData());
        Assert.Equal(given, game.InGame && gc.gameStart);
    }

    [Fact]
    public void GiveUpStartsWithoutABuff()
    {
        Load(4);
        main.OnTouch();
        buff.OnGiveUpBtn();
        Assert.True(game.InGame && gc.gameStart);
        Assert.Equal(buffType.none, BuffManager.instance.GetBuffData());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BonusLevelReplacesTheLevels(bool viaLoadLevel)
    {
        Load(2);
        if (viaLoadLevel)
            lm.LoadLevel(true);
        else
            lm.LoadBonusLevel();
        Assert.All(levels, l => Assert.False(l.activeSelf));
        Assert.True(lm._bonusLevel.activeSelf && lm.isBonusLevel);
        Assert.Equal(viaLoadLevel, rivals.All(r => !r.gameObject.activeSelf));
        Assert.Equal(viaLoadLevel, game.InGame && gc.gameStart);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GMButtonOnlyInTestBuilds(bool test)
    {
        Load(1, test);
        Assert.Equal(test, wb.GMBtn.activeSelf);
    }

    [Theory]
    [InlineData("up", 3, 4, 2)]
    [InlineData("down", 3, 2, 2)]
    [InlineData("down", 1, 1, 2)]
    [InlineData("skip", 3, 4, 2)]
    [InlineData("L", 3, 4, 1)]
    [InlineData("R", 3, 3, 2)]
    [InlineData("S", 3, 4, 2)]
    [InlineData("name", 3, 3, 2)]
    [InlineData("clear", 3, 1, 1)]
    public void DebugToolsChangeSaveAndReloadTheLevel(string tool, int saved, int level, int loads)
    {
        Load(saved);
        switch (tool)
        {
            case "up": wb.OnGMLvUp(); break;
            case "down": wb.OnGMLvDown(); break;
            case "skip": lm.SkipLevel(); break;
            case "name": lm.LoadLevelByName("Main"); break;
            case "clear": lm.ClearPlayerPref(); break;
            default: EngineHost.SetKey(Enum.Parse<KeyCode>(tool), true); break;
        }
        Frames(1);
        Assert.Equal((loads, level), (builds, lm.CurrentLevelIndex));
        Assert.Equal((level, level), (PlayerPrefs.GetInt("LM_CurrentLevel", 1), PlayerPrefs.GetInt("Key_GlobalLevel", 1)));
    }
}
