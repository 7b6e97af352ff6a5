using System;
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

// The level flow as the scenes join it, fields set like the inspector: the kept WBManager object (channel, data,
// buffs, audio, float text) and the main scene (build index 1, "Main"): UI panels, GameManager, three levels and a
// bonus, hero buttons, player and rivals (their controllers unticked), GameControlleur, title, WbUIMain and its buff panel.
public abstract class LevelFlowScene : EngineTest, IDisposable
{
    protected static readonly SuperHero[] H = { SuperHero.Flash, SuperHero.Hulk, SuperHero.Spiderman };
    protected readonly Sprite[] icons = { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
    protected readonly VideoClip[] clips = { new VideoClip { length = 9 }, new VideoClip(), new VideoClip() };
    protected readonly List<string> ev = new List<string>();
    protected WBManager wb;
    protected LevelManager lm;
    protected GameManager game;
    protected GameControlleur gc;
    protected WbUIMain main;
    protected WbBuffPanel buff;
    protected GameObject[] levels, panels;
    protected ButtonHero[] buttons;
    protected PlayerControlleur player;
    protected PlayerControlleur[] rivals;
    protected Text startText;
    protected TextMeshProUGUI title;
    protected int builds, force;
    protected bool noRivals;

    protected LevelFlowScene()
    {
        GameManager.OnGameStarted += Started;
        GameManager.OnGameEnded += Ended;
        GameManager.OnScoreUpdate += Score;
    }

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
            GameObject item = Obj("Item", r, false);
            item.AddComponent<CanvasGroup>();
            item.AddComponent<RectTransform>();
            Obj("Icon", Add<Text>("Text", null, item).gameObject).AddComponent<Image>();
            wb = r.AddComponent<WBManager>();
            wb.floatText = Add<UIFloatText>("Float", f => f.item = item.AddComponent<FloatTextItem>(), r);
            wb.pushItem = Obj("Push", r).AddComponent<RectTransform>();
            wb.load_msg = Obj("Msg", r).AddComponent<RectTransform>();
            wb.quitObj = Obj("Quit", r);
            wb.vivoFkObj = Obj("Fk", r);
            wb.GMBtn = Obj("GMBtn", r);
            wb.GMPanel = Obj("GMPanel", r);
        });
        EngineHost.RegisterScene(1, "Main", Main);
        SceneManager.LoadScene(1);
        Frames(2);
    }

    void Main()
    {
        builds++;
        panels = new GameObject[6];
        for (int i = 0; i < 6; i++)
            panels[i] = Obj("Panel" + i, null, false);
        Add<UIController>("UI", u => u.panels = panels);
        game = Add<GameManager>("Game");
        player = Runner(false);
        rivals = new[] { Runner(true), Runner(true) };
        gc = Add<GameControlleur>("GC", g =>
        {
            g.player = player;
            g.IA = rivals;
            g.normalCamera = Add<CinemachineVirtualCamera>("Cam");
            g.currentLevelStartScreen = startText = Add<Text>("Start");
        });
        levels = new[] { LevelObj(1), LevelObj(2), LevelObj(3) };
        GameObject bonus = LevelObj(1);
        lm = Add<LevelManager>("LM", m =>
        {
            m.levelHolder = new List<GameObject>(levels);
            m._bonusLevel = bonus;
            m.forceLevel = force > 0;
            m.forceLevelIndex = force;
            m.playerControlleur = player;
            buttons = new[] { m.buttonHero1 = Button(), m.buttonHero2 = Button(), m.buttonHero3 = Button() };
            buttons[2].gameObject.SetActive(false);
            if (!noRivals)
                (m.IAControlleur, m.IAControlleur1) = (rivals[0], rivals[1]);
        });
        lm.gameObject.AddComponent<ReadCurentLevelIndex>();
        Add<RestartScene>("Restart", s => (s.restartkeyCode, s.skipkeyCode) = (KeyCode.R, KeyCode.S));
        var st = Add<ScreenTitle>("Title");
        typeof(ScreenTitle).GetField("_levelText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(st, title = Add<TextMeshProUGUI>("TitleText"));
        buff = Add<WbBuffPanel>("BuffPanel", b =>
        {
            b.giveUpBtn = Obj("GiveUp");
            b.videoIcon = Obj("VideoIcon");
            b.buffDesc = Add<Text>("Desc");
            b.buffIcon = Add<Image>("Icon");
            (b.speedUpClip, b.vertigoClip, b.autoChangeClip) = (clips[0], clips[1], clips[2]);
            b.videoPlayer = Add<VideoPlayer>("Video");
            b.videoImg = Add<RawImage>("VideoImg");
        }, panels[0]);
        buff.gameObject.SetActive(false);
        main = Add<WbUIMain>("Main", m =>
        {
            m.settingPanel = Obj("Settings");
            m.buffPanel = buff.gameObject;
            m.titlePanel = Obj("TitlePanel");
            m.bonusBtn = Obj("BonusBtn");
        }, panels[0]);
    }

    GameObject LevelObj(int n) => Add<Level>("Level", v => (v.differentHeros, v.heroButton1, v.heroButton2, v.heroButton3) = (n, H[0], H[1], H[2])).gameObject;

    PlayerControlleur Runner(bool ia) => Add<PlayerControlleur>("Runner", p => (p.isIA, p.enabled) = (ia, false));

    ButtonHero Button() => Add<ButtonHero>("HeroBtn", b =>
    {
        b.playerControlleur = player;
        b._animator = b.gameObject.AddComponent<Animator>();
        b.heroTxt = Add<Text>("Txt", null, b.gameObject);
        foreach (SuperHero h in H)
            b.buttonHelpers.Add(Add<ButtonHelper>("Helper", x => x.superHero = h, b.gameObject));
    });

    protected string FloatText() => UnityEngine.Object.FindObjectOfType<FloatTextItem>().GetComponentInChildren<Text>().text;
}
