/*
 * Exercises the level flow built by LevelFlowScene: the loading screen, level and hero setup from
 * the saved level, theme rotation, the title screen, the buff offer, the session from start to
 * end, the bonus level and the debug level tools. Each test sets PlayerPrefs and ad readiness
 * before Load, because the scene reads them while it builds, then calls UI entry points. Results
 * are read from panels, PlayerPrefs, the recorded analytics, event, vibration and ad lists, and
 * the build count.
 */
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
    /// <summary>
    /// Expected buff descriptions indexed by buff value, empty for no buff.
    /// </summary>
    static readonly string[] Desc = { "", "所有超人移动速度加快20%", "对手眩晕5秒，停止移动", "5秒内超人会自动切换" };

    // Reads what a frame shows (after Update, before end-of-frame coroutines).
    class Probe : MonoBehaviour
    {
        public Action Late;
        void LateUpdate() => Late();
    }

    [Fact]
    public void LoadingClimbsThenOpensScene1()
    {
        // Registers an empty scene 1 so the loading screen's target loads without building
        // anything.
        EngineHost.RegisterScene(1, "Main", () => { });
        var seen = new List<int>();
        Scene(() =>
        {
            var ls = Add<WbLoadingScene>("Loading", l => (l.txt, l.fillImg) = (Add<Text>("T"), Add<Image>("F")));
            Add<Probe>("Probe", p => p.Late = () =>
            {
                // text[6..^1] drops the first six characters and the last one, leaving the
                // percentage number.
                seen.Add(int.Parse(ls.txt.text[6..^1]));
                Assert.Equal(seen[^1] / 100f, ls.fillImg.fillAmount);
            });
        });
        // The 500-frame cap ends the loop if the loading screen stalls, so the asserts fail
        // instead of hanging.
        while (SceneManager.GetActiveScene().buildIndex != 1 && seen.Count < 500)
            Frames(1);
        Assert.Equal((0, 100, 1), (seen[0], seen[^1], SceneManager.GetActiveScene().buildIndex));
        // Zip pairs each value with the next; every step must be 0 or 1, so the percentage never
        // drops or skips.
        Assert.All(seen.Zip(seen.Skip(1)), p => Assert.InRange(p.Second - p.First, 0, 1));
    }

    [Theory]
    [InlineData(6, 0, 2, true)]
    [InlineData(1, 3, 2, false)]
    public void LevelSetupShowsSavedLevel(int saved, int forced, int shown, bool rivalsSet)
    {
        (force, noRivals) = (forced, !rivalsSet);
        Load(saved);
        Assert.Equal(new[] { shown }, Enumerable.Range(0, 3).Where(i => levels[i].activeSelf));
        // The shown level has three heroes, so the player and the visible buttons get the first
        // shown + 1 heroes.
        Assert.Equal(H.Take(shown + 1), player.superHerosAvailable);
        Assert.Equal(H.Take(shown + 1), buttons.Where(b => b.gameObject.activeSelf).Select(b => b.superHeroButton));
        Assert.Equal("快跑超人", buttons[0].heroTxt.text);
        Assert.All(rivals, r => Assert.Equal(rivalsSet ? H : new SuperHero[0], r.superHerosAvailable));
        Assert.Equal(!rivalsSet, Logs.Contains("Error: IA is not set in Level Manager"));
        // Title and start text show the saved number, not the level index.
        Assert.Equal(("Level " + saved, "关卡:" + saved + " / 100"), (title.text, startText.text));
        Assert.True(panels[0].activeSelf);
    }

    [Fact]
    public void ThemeLastsThreeLoads()
    {
        string order = "";
        // Ten fresh scenes, each with a theme manager switching every 3 loads.
        for (int load = 0; load < 10; load++)
        {
            var th = new Theme[3];
            Camera cam = null;
            Scene(() =>
            {
                for (int i = 0; i < 3; i++)
                    th[i] = Add<Theme>("Theme", t => (t.FogDensity, t.FogColor, t.GlobalTheme) = (i, new Color(i, 0, 0), Obj("Root")));
                Add<ThemeManager>("Themes", m => (m.AllThemes, m.mainCamera, m.ChangeThemeFreq) = (th.ToList(), cam = Add<Camera>("Cam"), 3));
            });
            int on = Array.FindIndex(th, t => t.GlobalTheme.activeSelf);
            order += on;
            Assert.Single(th, t => t.GlobalTheme.activeSelf);
            // Fog density, fog colour and camera background all come from the active theme, whose
            // values are set to its index.
            Assert.Equal((on, new Color(on, 0, 0), new Color(on, 0, 0)), (RenderSettings.fogDensity, RenderSettings.fogColor, cam.backgroundColor));
        }
        // Each theme lasts three loads, then the next one, wrapping back to 0.
        Assert.Equal("0001112220", order);
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void TitleOpens(bool missionReady, bool testBuild)
    {
        ADManager.Instance.SetAdReady("mission_mfzs", missionReady);
        // A buff saved before loading is expected to read as none after the title opens.
        PlayerPrefs.SetInt("BUFFKEY", 2);
        Load(1, testBuild);
        Assert.Equal(testBuild, wb.GMBtn.activeSelf);
        Assert.Equal((false, true, missionReady), (main.settingPanel.activeSelf, main.titlePanel.activeSelf, main.bonusBtn.activeSelf));
        Assert.True(wb.pushItem.gameObject.activeSelf && ADManager.Instance.Opened.Contains("banner"));
        Assert.Contains(wb.GetComponentsInChildren<AudioSource>(), a => a.isPlaying && a.clip.name == "bgm");
        Assert.Equal(buffType.none, BuffManager.instance.GetBuffData());
    }

    [Theory]
    [InlineData(3, false, true)]
    [InlineData(4, true, true)]
    [InlineData(4, false, false)]
    [InlineData(2, true, false)]
    public void TouchOffersBuffOrStarts(int level, bool giftReady, bool offer)
    {
        ADManager.Instance.SetAdReady("gift_mfzs", giftReady);
        Load(level);
        main.OnTouch();
        Assert.Equal(offer, buff.gameObject.activeInHierarchy);
        Assert.Equal(!offer, game.InGame && gc.gameStart);
    }

    [Theory]
    [InlineData(false, UIPanelName.GAME_OVER, "Fail", "FailLevel", "0.9:0.1", 2)]
    [InlineData(true, UIPanelName.LEVEL_SUCCESS, "Complete", "FinishLevel", "0.7:0.9", 3)]
    public void SessionStartsOnceScoresEndsAndRetries(bool win, UIPanelName panel, string ga, string tj, string haptic, int savedAfter)
    {
        Load(2);
        game.StartSession();
        // A second StartSession must not raise another start event or restart the session.
        game.StartSession();
        Assert.Equal((GameState.IN_GAME, true, false), (game.CurrentGameState, panels[(int)UIPanelName.GAMEPLAY].activeSelf, panels[0].activeSelf));
        game.AddScore(5);
        // The score event carries the running total, so 5 then -2 gives score5 then score3.
        game.AddScore(-2);
        if (win)
            game.LevelSuccess();
        else
            game.GameOver();
        Assert.True(panels[(int)panel].activeSelf);
        Assert.Equal(new[] { "start", "score5", "score3", "end:" + panel }, ev);
        // Only the progression events, which start with P.
        Assert.Equal(new[] { "Progression:Start:002", "Progression:" + ga + ":002" }, GameAnalytics.Events.Where(e => e[0] == 'P'));
        Assert.Equal(new[] { "StartLevel:L_2", tj + ":L_2:" }, TjManager.Instance.Events);
        Assert.Equal(new[] { "Transient:" + haptic }, MMVibrationManager.Played);
        Assert.Equal((savedAfter, savedAfter), (PlayerPrefs.GetInt("LM_CurrentLevel"), PlayerPrefs.GetInt("Key_GlobalLevel")));
        // Retry restores the time scale from 0 and reloads the main scene, making builds 2.
        Time.timeScale = 0;
        game.Retry();
        Assert.Equal(1, Time.timeScale);
        Frames(1);
        Assert.Equal(2, builds);
    }

    /// <summary>
    /// Index of the displayed icon, -1 if none; it equals the buff value.
    /// </summary>
    int Shown() => Array.IndexOf(icons, buff.buffIcon.sprite);

    [Theory]
    [InlineData(3, false)]
    [InlineData(4, true)]
    public void BuffOfferThenGiveUp(int level, bool video)
    {
        Load(level);
        // With the time scale at 0, the give-up button's delay has to run on real time.
        Time.timeScale = 0;
        main.OnTouch();
        Assert.Equal(video, buff.videoIcon.activeSelf);
        Seconds(2.4f);
        Assert.False(buff.giveUpBtn.activeSelf);
        Seconds(0.2f);
        Assert.Equal(video, buff.giveUpBtn.activeSelf);
        var seen = new HashSet<int>();
        for (int i = 0; i < 40; i++)
        {
            // Each re-enable picks a buff again; forty tries are expected to show each of the
            // three, with matching text and clip.
            buff.gameObject.SetActive(false);
            buff.gameObject.SetActive(true);
            seen.Add(Shown());
            Assert.Equal(Desc[Shown()], buff.buffDesc.text);
            // Clips are indexed from buff 1, so the clip for buff n is clips[n - 1].
            Assert.Same(clips[Shown() - 1], buff.videoPlayer.clip);
        }
        Assert.Equal(new[] { 1, 2, 3 }, seen.OrderBy(i => i));
        buff.OnGiveUpBtn();
        Assert.True(game.InGame && gc.gameStart);
        Assert.Equal(buffType.none, BuffManager.instance.GetBuffData());
    }

    [Theory]
    [InlineData(3, false, "获得新道具!", true)]
    [InlineData(4, false, "获得新道具!", true)]
    [InlineData(4, true, "视频播放失败!", false)]
    public void GetBuff(int level, bool videoFails, string text, bool given)
    {
        ADManager.Instance.SetAdFailed("gift_mfzs", videoFails);
        Load(level);
        main.OnTouch();
        buff.OnGetBtn();
        Assert.Equal(level > 3, ADManager.Instance.Opened.Contains("gift_mfzs"));
        Assert.Equal(text, UnityEngine.Object.FindObjectOfType<FloatTextItem>().GetComponentInChildren<Text>().text);
        Assert.Equal(given ? Shown() : 0, (int)BuffManager.instance.GetBuffData());
        Assert.Equal(given, game.InGame && gc.gameStart);
    }

    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 2)]
    [InlineData(true, 3)]
    public void BonusLevel(bool viaLoadLevel, int heroes)
    {
        Load(1);
        lm._bonusLevel.GetComponent<Level>().differentHeros = heroes;
        if (viaLoadLevel)
            lm.LoadLevel(true);
        else
            lm.LoadBonusLevel();
        Assert.DoesNotContain(levels, l => l.activeSelf);
        Assert.True(lm._bonusLevel.activeSelf && lm.isBonusLevel);
        Assert.Equal(viaLoadLevel, rivals.All(r => !r.gameObject.activeSelf));
        Assert.Equal(viaLoadLevel, game.InGame && gc.gameStart);
        Assert.Equal(H.Take(heroes), buttons.Where(b => b.gameObject.activeSelf).Select(b => b.superHeroButton));
    }

    [Theory]
    [InlineData("up", 3, 4, 2)]
    [InlineData("down", 3, 2, 2)]
    [InlineData("down", 1, 1, 2)]
    [InlineData("L", 3, 4, 1)]
    [InlineData("R", 3, 3, 2)]
    [InlineData("name", 3, 3, 2)]
    [InlineData("clear", 3, 1, 1)]
    public void DebugToolsSetLevel(string tool, int saved, int level, int loads)
    {
        Load(saved);
        Action use = tool switch
        {
            "up" => wb.OnGMLvUp, "down" => wb.OnGMLvDown, "clear" => lm.ClearPlayerPref,
            "name" => () => lm.LoadLevelByName("Main"), _ => () => EngineHost.SetKey(Enum.Parse<KeyCode>(tool), true)
        };
        use();
        Frames(1);
        Assert.Equal((loads, level), (builds, lm.CurrentLevelIndex));
        // The default 1 covers keys removed by clear.
        Assert.Equal((level, level), (PlayerPrefs.GetInt("LM_CurrentLevel", 1), PlayerPrefs.GetInt("Key_GlobalLevel", 1)));
    }
}
