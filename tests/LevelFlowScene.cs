/*
 * Builds the two scenes of the level flow. Load adds the kept WB managers to the current scene,
 * saves the level number and loads build index 1, whose callback Main builds the panels, runners,
 * three levels, level manager, hero buttons, buff panel and title screen. The constructor
 * subscribes to GameManager's static events and records each one in ev, and Dispose removes them
 * so no later test feeds this list. force and noRivals must be set before Load because Main reads
 * them while the scene builds, and builds counts each build, so a reload shows as 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

// The level flow's scenes set up like the inspector: the kept WB object, then the main scene (index 1, "Main").
public abstract class LevelFlowScene : EngineTest, IDisposable
{
    protected static readonly SuperHero[] H = { SuperHero.Flash, SuperHero.Hulk, SuperHero.Spiderman };
    /// <summary>
    /// Buff icons the buff panel picks from; tests map the shown sprite back to its index.
    /// </summary>
    protected readonly Sprite[] icons = { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
    protected readonly VideoClip[] clips = { new VideoClip(), new VideoClip(), new VideoClip() };
    /// <summary>
    /// Event log in order of arrival: start, each score total, and the end state.
    /// </summary>
    protected readonly List<string> ev = new List<string>();
    protected WBManager wb; protected LevelManager lm; protected GameManager game; protected GameControlleur gc;
    protected WbUIMain main; protected WbBuffPanel buff; protected GameObject[] levels, panels; protected ButtonHero[] buttons;
    protected PlayerControlleur player; protected PlayerControlleur[] rivals; protected Text startText; protected TextMeshProUGUI title;
    protected int builds, force; protected bool noRivals;

    protected LevelFlowScene()
    {
        GameManager.OnGameStarted += Started;
        GameManager.OnGameEnded += Ended;
        GameManager.OnScoreUpdate += Score;
    }

    /// <summary>
    /// Removes the static handlers before the rest of the cleanup; left in place they would keep
    /// this instance and keep adding to ev.
    /// </summary>
    void IDisposable.Dispose()
    {
        GameManager.OnGameStarted -= Started;
        GameManager.OnGameEnded -= Ended;
        GameManager.OnScoreUpdate -= Score;
        Dispose();
    }

    void Started() => ev.Add("start");
    void Ended() => ev.Add("end:" + GameManager.Instance.CurrentGameState);
    void Score(int n) => ev.Add("score" + n);

    // Saved level n (and global level n), then the main scene loaded and started.
    protected void Load(int n, bool test = false)
    {
        // Both keys are saved before the scene loads, so the level manager reads n while it
        // builds.
        PlayerPrefs.SetInt("LM_CurrentLevel", n);
        PlayerPrefs.SetInt("Key_GlobalLevel", n);
        Scene(() =>
        {
            GameObject r = Obj("WB");
            Add<WBChannel>("Channel", c => c.isTest = test, r);
            Add<WBDataManager>("Data", null, r);
            Add<BuffManager>("Buffs", b => b.icons = icons, r);
            Add<WBAudioManager>("Audio", null, r);
            Add<MonetizationManager>("Money");
            wb = AddWb(r);
        });
        // The callback runs on every load of index 1, including Retry and the debug reloads.
        EngineHost.RegisterScene(1, "Main", Main);
        SceneManager.LoadScene(1);
        Frames(2);
    }

    void Main()
    {
        builds++;
        // Six inactive panels, indexed by UIPanelName.
        panels = Enumerable.Range(0, 6).Select(i => Obj("Panel" + i, null, false)).ToArray();
        Add<UIController>("UI", u => u.panels = panels);
        game = Add<GameManager>("Game");
        player = Runner(false);
        rivals = new[] { Runner(true), Runner(true) };
        gc = Add<GameControlleur>("GC", g => (g.player, g.IA, g.normalCamera, g.currentLevelStartScreen) =
            (player, rivals, Add<CinemachineVirtualCamera>("Cam"), startText = Add<Text>("Start")));
        // Levels with 1, 2 and 3 different heroes; the bonus level starts with 1, and BonusLevel
        // changes it.
        levels = new[] { LevelObj(1), LevelObj(2), LevelObj(3) };
        GameObject bonus = LevelObj(1);
        lm = Add<LevelManager>("LM", m =>
        {
            (m.levelHolder, m._bonusLevel, m.forceLevel, m.forceLevelIndex, m.playerControlleur) = (new List<GameObject>(levels), bonus, force > 0, force, player);
            buttons = new[] { m.buttonHero1 = Button(), m.buttonHero2 = Button(), m.buttonHero3 = Button() };
            // The third button starts hidden, so a test sees that the level shows it.
            buttons[2].gameObject.SetActive(false);
            // With noRivals the IA fields stay unset, which should make the level manager log an
            // error.
            if (!noRivals)
                (m.IAControlleur, m.IAControlleur1) = (rivals[0], rivals[1]);
        });
        lm.gameObject.AddComponent<ReadCurentLevelIndex>();
        Add<RestartScene>("Restart", s => (s.restartkeyCode, s.skipkeyCode) = (KeyCode.R, KeyCode.S));
        var st = Add<ScreenTitle>("Title");
        Set(st, "_levelText", title = Add<TextMeshProUGUI>("TitleText"));
        buff = Add<WbBuffPanel>("BuffPanel", b =>
        {
            (b.giveUpBtn, b.videoIcon, b.buffDesc, b.buffIcon) = (Obj("GiveUp"), Obj("VideoIcon"), Add<Text>("Desc"), Add<Image>("Icon"));
            (b.speedUpClip, b.vertigoClip, b.autoChangeClip) = (clips[0], clips[1], clips[2]);
            (b.videoPlayer, b.videoImg) = (Add<VideoPlayer>("Video"), Add<RawImage>("VideoImg"));
        }, panels[0]);
        buff.gameObject.SetActive(false);
        main = Add<WbUIMain>("Main", m => (m.settingPanel, m.buffPanel, m.titlePanel, m.bonusBtn) =
            (Obj("Settings"), buff.gameObject, Obj("TitlePanel"), Obj("BonusBtn")), panels[0]);
    }

    /// <summary>
    /// A level with n different heroes whose three hero buttons map to Flash, Hulk and Spiderman.
    /// </summary>
    GameObject LevelObj(int n) => Add<Level>("Level", v => (v.differentHeros, v.heroButton1, v.heroButton2, v.heroButton3) = (n, H[0], H[1], H[2])).gameObject;

    /// <summary>
    /// Runners are disabled, so their own update loop does not run during the flow tests.
    /// </summary>
    PlayerControlleur Runner(bool ia) => Add<PlayerControlleur>("Runner", p => (p.isIA, p.enabled) = (ia, false));

    ButtonHero Button() => Add<ButtonHero>("HeroBtn", b =>
    {
        (b.playerControlleur, b._animator, b.heroTxt) = (player, b.gameObject.AddComponent<Animator>(), Add<Text>("Txt", null, b.gameObject));
        // Each button gets one helper per hero.
        foreach (SuperHero h in H)
            b.buttonHelpers.Add(Add<ButtonHelper>("Helper", x => x.superHero = h, b.gameObject));
    });
}
