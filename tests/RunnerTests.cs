/*
 * Registers Rig as scene 0, loads it and starts a session before each test, then drives triggers,
 * mouse drags and time through the runner to check steering, obstacle hits, thieves, hero switch
 * zones and the finish. Rig adds objects in dependency order: managers and level, panels, four
 * cameras, the gem template, then the player's models, animation, controller, switcher and
 * interactions, setting fields by name through S. Enter moves an object onto the player for three
 * frames so its trigger fires; Hit then parks it at y 500 so the next Enter is a new entry.
 */
using System.Linq;
using Cinemachine;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The runner rig as its scene joins it: player (controller, interactions, animation, model switcher with
// Flash, Aquaman and Hulk models), follow target, lost-gem model, four cameras, FINAL panel; in game.
public class RunnerTests : EngineTest
{
    GameObject p, t, gem, fx, fin;
    GameObject[] m;
    Animator[] an;
    ParticleSystem hit, rHook, lHook, swFx, hr, hl;
    CinemachineVirtualCamera[] cams;
    RN_PlayerInteractions pi;

    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts from a freshly loaded rig.
    /// </summary>
    public RunnerTests()
    {
        EngineHost.RegisterScene(0, "Runner", Rig);
        SceneManager.LoadScene(0);
        Frames(1);
        GameManager.Instance.StartSession();
    }

    /// <summary>
    /// Takes name/value pairs with names at even indexes; an odd count fails on kv[i + 1]. Returns
    /// o so calls can nest.
    /// </summary>
    static T S<T>(T o, params object[] kv)
    {
        for (int i = 0; i < kv.Length; i += 2)
            Set(o, (string)kv[i], kv[i + 1]);
        return o;
    }

    static ParticleSystem Fx(GameObject parent = null) => Add<ParticleSystem>("fx", null, parent);

    /// <summary>
    /// Trigger boxes start at y 500, out of reach until moved onto the player.
    /// </summary>
    static GameObject Box(string name, string tag = "Untagged", float y = 500)
    {
        GameObject g = Obj(name);
        g.tag = tag;
        g.AddComponent<BoxCollider>().isTrigger = true;
        g.transform.position = Vector3.up * y;
        return g;
    }

    void Rig()
    {
        Add<GameManager>("GM");
        GameObject lv = Obj("L");
        lv.AddComponent<Level>();
        Add<LevelManager>("LM", l => { l.levelHolder = new() { lv }; l._bonusLevel = Obj("B"); });
        fin = Obj("Final", active: false);
        Add<UIController>("UI", u => { u.panels[1] = Obj("G"); u.panels[(int)UIPanelName.FINAL] = fin; });
        // Priorities 1, 0, 0, 0 leave the first camera live; the interactions take them as
        // gameplay, final, break-wall and police in that order.
        cams = new[] { 1, 0, 0, 0 }.Select(n => Add<CinemachineVirtualCamera>("C", c => c.Priority = n)).ToArray();
        // Template for dropped gems, parked at y -100 with a 6 x 3 x 1 trigger.
        gem = Box("Gem", y: -100);
        gem.GetComponent<BoxCollider>().size = new Vector3(6, 3, 1);
        S(gem.AddComponent<RN_PickableGem>(), "_onPickupFX", Fx(gem), "_renderer", gem.AddComponent<Renderer>());
        p = Box("P", "Player", 0);
        p.AddComponent<Rigidbody>();
        t = Obj("T");
        t.transform.position = Vector3.forward * 5;
        SuperHero[] h = { SuperHero.Flash, SuperHero.Aquaman, SuperHero.Hulk };
        // Flash, Aquaman and Hulk models under the player with only Flash active; an[0], Flash's
        // animator, is also the one RN_PlayerAnimation starts with.
        m = h.Select((x, i) => Obj(x + "", p, i == 0)).ToArray();
        an = m.Select(g => g.AddComponent<Animator>()).ToArray();
        var models = m.Select((g, i) => S(g.AddComponent<RN_SuperHeroModel>(), "_heroAnimator", an[i], "_superHero", h[i])).ToList();
        m[0].AddComponent<RN_FlashSpecific>();
        S(m[2].AddComponent<RN_HulkSpecific>(), "_right", hr = Fx(m[2]), "_left", hl = Fx(m[2]));
        var anim = S(p.AddComponent<RN_PlayerAnimation>(), "_playerAnimator", an[0]);
        var pc = p.AddComponent<RN_PlayerController>();
        var sw = S(p.AddComponent<RN_PlayerModelSwitcher>(), "_playerAnimations", anim, "_superHeros", models,
            "_PlayerController", pc, "_onSwitchFx", swFx = Fx());
        // Forward speed 10, lateral 3, bounce back 5; fx is the first Aquaman effect object.
        S(pc, "_PlayerModelSwitcher", sw, "_forwardSpeed", 10f, "_lateralSpeed", 3f, "_followTarget", t.transform,
            "_bounceBackAmount", 5, "_gemToDropModel", gem, "_aquamanFX1", fx = Obj("A1"), "_aquamanFX2", Obj("A2"));
        pi = S(p.AddComponent<RN_PlayerInteractions>(), "_gameplayCam", cams[0], "_finalCam", cams[1], "_breakWallCam", cams[2],
            "_policeCam", cams[3], "_playerAnimation", anim, "_PlayerController", pc, "_onHitFX", hit = Fx(),
            "_rightHookParticle", rHook = Fx(), "_leftHookParticle", lHook = Fx());
    }

    Vector3 P => p.transform.position;

    // Puts o on the player: the next physics steps send the entry.
    void Enter(GameObject o)
    {
        // Three frames let physics report the trigger entry.
        o.transform.position = P;
        Frames(3);
    }

    void Hit(GameObject o)
    {
        Enter(o);
        // Moved away so a later Enter counts as a new entry.
        o.transform.position = Vector3.up * 500;
    }

    static int Count(string haptic) => MMVibrationManager.Played.Count(s => s == haptic);

    /// <summary>
    /// In the order of cams: gameplay, final, break-wall, police.
    /// </summary>
    int[] Priorities => cams.Select(c => c.Priority).ToArray();

    [Fact]
    public void DragSteersTheTargetWithinTheClampAndThePlayerFollowsFacingIt()
    {
        // A 540-wide screen sets how drag pixels scale.
        EngineHost.SetScreenSize(540, 960);
        Frames(30);
        // The target, started at z 5, is about 10 after 30 frames, with the player between.
        Assert.InRange(t.transform.position.z, 9.9f, 10.1f);
        Assert.InRange(P.z, 0.5f, 9f);
        EngineHost.SetMousePosition(new Vector3(100, 0));
        EngineHost.SetMouseButton(0, true);
        Frames(1);
        EngineHost.SetMousePosition(new Vector3(110, 0));
        Frames(1);
        // 10 px on a 540-wide screen count as 20: 20 x 3 x 1/60
        Assert.Equal(1f, t.transform.position.x, 3);
        // A far drag right is clamped at x 2.4; the player turns toward the target and reaches 2.4
        // after 120 more frames.
        EngineHost.SetMousePosition(new Vector3(900, 0));
        Frames(2);
        Assert.Equal(2.4f, t.transform.position.x, 3);
        Assert.InRange(P.x, 0.1f, 2f);
        Assert.True(p.transform.rotation == Quaternion.LookRotation(t.transform.position - P));
        Frames(120);
        Assert.Equal(2.4f, P.x, 1);

        // Restart replaces the controller singleton and leaves the game not in play.
        var old = RN_PlayerController.Instance;
        old.Restart();
        Frames(1);
        Assert.True(old == null && RN_PlayerController.Instance != null);
        Assert.False(GameManager.Instance.InGame);
    }

    [Fact]
    public void ObstacleHitDropsAFifthOfTheGemsAndBlocksHitsUntilRecovered()
    {
        CurrencyManager.Instance.AddCurrencyForThisLevel(14, P);
        GameObject o = Box("O", "Obstacle");
        Frames(30);
        float z = P.z;
        Hit(o);
        Assert.Equal(1, hit.PlayCount);
        // Flash's animator gets BounceBack, with one 1:0.5 haptic.
        Assert.Equal(new[] { "BounceBack" }, an[0].TriggerLog);
        Assert.Equal(1, Count("Transient:1:0.5"));
        Assert.Equal(12, CurrencyManager.Instance.CurrencyForThisLevel); // 14 x 0.2 = 2.8 -> 2
        Seconds(1.1f);
        // The bounce moves the player back about the bounce amount of 5 within 1.1 s.
        Assert.InRange(P.z, z - 5.3f, z - 4.7f);
        // The first Aquaman effect is off after the hit and on again by 1.3 s.
        Assert.False(fx.activeSelf);
        Seconds(0.2f);
        Assert.True(fx.activeSelf);
        // A hit during recovery plays no effect; after 2 s more the next one counts again.
        Hit(o);
        Assert.Equal(1, hit.PlayCount);
        Seconds(2f);
        // the two lost gems landed behind the hit and were picked up on the way back
        Assert.Equal(14, CurrencyManager.Instance.CurrencyForThisLevel);
        Hit(o);
        Assert.Equal(2, hit.PlayCount);
        Assert.Equal(2, an[0].TriggerLog.Count);
    }

    [Fact]
    public void ThievesArePunchedOnARandomSideButNotTheSameTwiceInARow()
    {
        // Seed 2 fixes the random punch sides.
        Random.InitState(2);
        RN_BasicThief[] th = new RN_BasicThief[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject g = Box("Thief");
            th[i] = S(g.AddComponent<RN_BasicThief>(), "_animator", g.AddComponent<Animator>(), "_gemToDropModel", gem);
        }
        bool[] right = new bool[2];
        for (int i = 0; i < 2; i++)
        {
            int l0 = lHook.PlayCount;
            Enter(th[i].gameObject);
            Vector3 at = th[i].transform.position;
            Seconds(2f);
            // a thief's gems count only when the player reaches them where they landed (the first's by the second)
            Assert.Equal(5 * i, CurrencyManager.Instance.CurrencyForThisLevel);
            right[i] = an[0].TriggerLog[i] == "Punch_Right";
            Assert.Equal(new[] { "Death" }, th[i].GetComponent<Animator>().TriggerLog);
            // The punched thief lands 10 to the punch side; a right punch plays the left hook
            // particle.
            Assert.Equal(at.x + (right[i] ? 10 : -10), th[i].transform.position.x, 2);
            Assert.Equal(i + 1, rHook.PlayCount + lHook.PlayCount);
            Assert.Equal(right[i] ? l0 + 1 : l0, lHook.PlayCount);
            var drops = Object.FindObjectsOfType<RN_PickableGem>().Where(x => x.gameObject != gem).ToArray();
            // Each thief drops five gems 25 to 34 ahead of where it stood.
            Assert.Equal(5 * (i + 1), drops.Length);
            Assert.All(drops.Skip(5 * i), d => Assert.InRange(d.transform.position.z - at.z, 24.9f, 34.1f));
            // Entering a punched thief again gives no second punch.
            Enter(th[i].gameObject);
            Assert.Equal(i + 1, an[0].TriggerLog.Count);
        }
        Assert.NotEqual(right[0], right[1]);
    }

    [Fact]
    public void PlayerEntryInAZoneSwitchesToItsHeroOnly()
    {
        // An Aquaman zone and an unrelated rigidbody box, both at x 50, overlap each other but not
        // the player.
        var z = S(Box("Z").AddComponent<RN_HeroSwitchZone>(), "_heroToSwitchTo", SuperHero.Aquaman);
        var other = Box("X");
        other.AddComponent<Rigidbody>();
        other.transform.position = z.transform.position = Vector3.right * 50;
        // Flash's FlashVibration event gives one 0.5:0.3 haptic, and the zone/box overlap switches
        // nothing.
        m[0].SendMessage("FlashVibration");
        Seconds(1f);
        Assert.Equal(0, swFx.PlayCount);
        Assert.Equal(0, Count("Transient:0.3:0.6"));
        Assert.Equal(1, Count("Transient:0.5:0.3"));

        Enter(z.gameObject);
        // Player entry shows only Aquaman's model, sets its InGame flag, plays one switch effect
        // with a 0.5:0.5 haptic, then about 8 or 9 0.3:0.6 haptics a second.
        Assert.Equal(new[] { false, true, false }, m.Select(g => g.activeSelf));
        Assert.True(an[1].GetBool("InGame"));
        Assert.Equal(1, swFx.PlayCount);
        Assert.Equal(1, Count("Transient:0.5:0.5"));
        Seconds(1f);
        Assert.InRange(Count("Transient:0.3:0.6"), 8, 9);

        Hit(z.gameObject);
        // Entering again for the hero in use plays no effect.
        Assert.Equal(1, swFx.PlayCount);
        // Superman has no model: an error is logged and Aquaman is kept.
        S(z, "_heroToSwitchTo", SuperHero.Superman);
        Frames(3);
        Hit(z.gameObject);
        Assert.Contains("Error: There is no super hero named : Superman", Logs);
        Assert.True(m[1].activeSelf);

        S(z, "_heroToSwitchTo", SuperHero.Hulk);
        Frames(3);
        Enter(z.gameObject);
        Assert.Equal(new[] { false, false, true }, m.Select(g => g.activeSelf));
        // Hulk's PlayRight and Playleft events each play one particle and a 1:0.3 haptic.
        m[2].SendMessage("PlayRight");
        m[2].SendMessage("Playleft");
        Assert.Equal(new[] { 1, 1 }, new[] { hr.PlayCount, hl.PlayCount });
        Assert.Equal(2, Count("Transient:1:0.3"));
    }

    [Fact]
    public void FinishSlowsTimeJumpsToTheEndAndTheGaugeHandsOverTheCameras()
    {
        Transform end = Obj("E").transform;
        end.position = Vector3.forward * 40;
        // End at z 40, with a gauge lasting 6.25 s.
        Enter(S(Box("F").AddComponent<FinalHandler>(), "_endFinalPosition", end, "_finalDuration", 6.25f,
            "_jaufeFill", Add<Image>("J"), "_perfectFeedback", Add<Text>("B")).gameObject);
        // Entry shows FINAL, hands priority to the final camera, triggers FinalAttack and sets the
        // fixed step to 0.01.
        Assert.True(fin.activeSelf);
        Assert.Equal(new[] { 0, 1, 0, 0 }, Priorities);
        Assert.Contains("FinalAttack", an[0].TriggerLog);
        Assert.Equal(0.01f, Time.fixedDeltaTime, 4);
        Seconds(5.8f);
        // Still short of 38.9 at 5.8 s, at (0, .22, 39) by 6.1 s.
        Assert.True(P.z < 38.9f);
        Seconds(0.3f);
        Assert.True(Vector3.Distance(P, new Vector3(0, 0.22f, 39)) < 0.01f);
        Seconds(0.1f); // the gauge ends 6.25 s after the start
        Assert.False(fin.activeSelf);
        // Time scale 1 and fixed step 0.02 are back.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime, 4);
        Seconds(0.5f);
        // The break-wall camera's priority reaches 10 between 6.7 and 6.85 s after entry.
        Assert.Equal(0, cams[2].Priority);
        Seconds(0.15f);
        Assert.Equal(new[] { 0, 1, 10, 0 }, Priorities);
        // TriggerCamLast leaves only the police camera live.
        pi.TriggerCamLast();
        Assert.Equal(new[] { 0, 0, 0, 1 }, Priorities);
    }
}
