/*
 * Tests small gameplay and tool components one by one inside EngineTest scenes, advancing frames
 * or seconds and checking transforms, colors, texts, logs, saved captures and files. Helpers Ev
 * and Follow cut setup: Ev records which UnityEvent fired by adding a tag to a shared list, and
 * Follow builds a FollowGameObject with a target object. Several tests depend on a fixed frame
 * step and on time scale, and the singleton and scene tests rely on a registered second scene to
 * check what survives loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ToolsTests : EngineTest
{

    /// <summary>
    /// The list records firing order, so asserts can check both which events fired and their
    /// sequence.
    /// </summary>
    static UnityEvent Ev(List<string> hits, string s)
    {
        var e = new UnityEvent();
        e.AddListener(() => hits.Add(s));
        return e;
    }

    static FollowGameObject Follow(Action<FollowGameObject> set, GameObject parent = null)
    {
        FollowGameObject f = null;
        // The set callback runs inside the Add setup, before the follower starts, so the offset is
        // measured from the positions set there.
        Scene(() => f = Add<FollowGameObject>("F", x => { x.Target = Obj("T").transform; set(x); }, parent));
        return f;
    }

    [Fact]
    public void FollowKeepsOffsetOneWayThenStops()
    {
        // The target starts at z 10 with the follower at 0, giving an offset of -10 on Z only.
        var f = Follow(x => { x.Target.position = new Vector3(0, 0, 10); x.Z = true; x.OneWay_Z = true; });
        f.Target.position = new Vector3(3, 3, 15);
        Frames(1);
        // With only Z followed, x and y stay 0, and z becomes 15 - 10 = 5.
        Assert.Equal(new Vector3(0, 0, 5), f.transform.position);
        f.Target.position = new Vector3(0, 0, 12);
        Frames(1);
        // One-way Z means the move back to 12 (which would give 2) is ignored.
        Assert.Equal(5, f.transform.position.z);
        f.StopFollow();
        f.Target.position = new Vector3(0, 0, 20);
        Frames(1);
        // After StopFollow the follower keeps z 5 even though the target moves to 20.
        Assert.Equal(5, f.transform.position.z);
    }

    // Parent at x 2, offset -2: x 10 gives 12 * 0.6 in world space; local space adds the parent's 2.
    [Theory, InlineData(false, 7.2f), InlineData(true, 9.2f)]
    public void FollowLimitsXOnceAndLooksAtTarget(bool local, float x)
    {
        GameObject p = Obj("P");
        p.transform.position = new Vector3(2, 0, 0);
        var f = Follow(v => { v.X = true; v.LimitX = true; v.Follow_Local = local; v.lookAtTargetConstant = true; }, p);
        f.Target.position = new Vector3(10, 0, 5);
        Frames(1);
        Assert.Equal(x, f.transform.position.x, 3);
        Assert.Equal((f.Target.position - f.transform.position).normalized.x, f.transform.forward.x, 3);
    }

    [Fact]
    public void FollowLookingAtNoTargetYetWaitsQuietly()
    {
        Follow(x => { x.Target = null; x.LoockAtTarget = true; });
        Frames(1);
        // No errors or warnings may be logged while the target is still null.
        Assert.Empty(Logs);
    }

    [Fact]
    public void SmoothFollowIsCappedPerSecond()
    {
        var f = Follow(x => { x.Z = true; x.SmoothMove = true; x.SmoothFollowMaxSpeed = 6; });
        f.Target.position = new Vector3(0, 0, 10);
        Frames(30);
        // A cap of 6 per second over 30 frames gives the asserted 3 only at one sixtieth of a
        // second per frame, so the cap, not the 10-unit gap, sets the distance.
        Assert.Equal(3, f.transform.position.z, 3);
    }

    [Fact]
    public void FollowPlayerSmoothDampsAtParentDepth()
    {
        GameObject p = Obj("P");
        p.transform.position = new Vector3(2, 0, 5);
        var f = Add<FollowPlayer>("F", x => { x.target = Obj("T").transform; x.target.position = new Vector3(1, 0, 9); }, p).transform;
        Frames(1);
        // After one frame it must have moved only part of the way toward its end point.
        Assert.InRange(f.position.x, 2.001f, 2.9f);
        Seconds(3);
        // It settles at x 3, the target's x of 1 plus the parent's 2, while z stays at the
        // parent's 5 rather than the target's 9.
        Assert.Equal(3, f.position.x, 3);
        Assert.Equal(5, f.position.z);
    }

    [Fact]
    public void CameraTurnsEachFrame()
    {
        var r = Add<RotateTheCamera>("C", x => { Set(x, "axis", Vector3.up); Set(x, "speed", 2f); });
        Frames(10);
        // 10 frames at speed 2 give 20 degrees about the up axis, so the turn is per frame and
        // does not use elapsed time.
        Assert.True(r.transform.rotation == Quaternion.Euler(0, 20, 0));
    }

    [Theory, InlineData(DepthTextureMode.None, DepthTextureMode.Depth), InlineData(DepthTextureMode.DepthNormals, DepthTextureMode.DepthNormals)]
    public void DepthModeIsSetOnlyWhenNone(DepthTextureMode from, DepthTextureMode to)
    {
        var c = Add<Camera>("Cam", x => x.depthTextureMode = from);
        c.gameObject.AddComponent<EnableCameraDepthInForward>();
        Frames(1);
        // A camera that already has DepthNormals keeps it; only None is changed, to Depth.
        Assert.Equal(to, c.depthTextureMode);
    }

    [Fact]
    public void TintGoesBackAndForth()
    {
        var t = Add<Text>("T", x => x.color = Color.black);
        t.gameObject.AddComponent<TintFade>();
        // Each 60-frame stretch takes red fully from one end to the other: black to 1, back to 0,
        // then to 1 again.
        Frames(60);
        Assert.Equal(1, t.color.r, 2);
        Frames(60);
        Assert.Equal(0, t.color.r, 2);
        Frames(60);
        Assert.Equal(1, t.color.r, 2);
    }

    [Fact]
    public void TapPulseStopsAfterItsLoops()
    {
        var t = Add<Tapfast>("Tap").transform;
        Seconds(9.95f);
        // At 9.95 seconds the pulse still holds 0.8; by 10.05 seconds the loops have ended and the
        // scale is back to 1.
        Assert.Equal(0.8f, t.localScale.x, 2);
        Seconds(0.1f);
        Assert.Equal(1, t.localScale.x, 3);
    }

    [Fact]
    public void PerfectFeedbackRises150AndFades()
    {
        var t = Add<Text>("P", x => { x.color = Color.red; x.transform.localPosition = new Vector3(0, 20); });
        t.gameObject.AddComponent<PerfectFeedback>();
        Seconds(1.1f);
        // Starting from y 20, rising 150 reaches 170, while alpha drops to 0 within 1.1 seconds.
        Assert.Equal(170, t.transform.localPosition.y, 2);
        Assert.Equal(0, t.color.a, 2);
    }

    [Fact]
    public void FingerHidesThenBobsWhilePausedOnceShown()
    {
        var img = Add<Image>("Finger", x => x.transform.localPosition = new Vector3(0, 100));
        var f = img.gameObject.AddComponent<TutoFingers>();
        Frames(1);
        Assert.False(img.enabled || img.gameObject.activeSelf);
        // Time scale is set to 0 before ShowFinger, so the bob that follows must run on unscaled
        // time.
        Time.timeScale = 0;
        f.ShowFinger();
        Frames(29);
        Assert.True(img.enabled && img.gameObject.activeSelf);
        // From y 100, the finger is at 50 after 29 frames even though game time is stopped.
        Assert.Equal(50, img.transform.localPosition.y, 1);
    }

    [Fact]
    public void CollisionEnterFiresEvent()
    {
        var hits = new List<string>();
        Add<EnterColissionEvent>("E", x => { x.onCollisionEnter = Ev(hits, "C"); x.gameObject.AddComponent<BoxCollider>(); });
        GameObject o = Obj("O");
        o.AddComponent<BoxCollider>();
        o.AddComponent<Rigidbody>();
        // Several frames let the physics step detect the overlap; exactly one enter event must
        // fire.
        Frames(6);
        Assert.Equal(new[] { "C" }, hits);
    }

    [Theory, InlineData(true, "T"), InlineData(false, "C")]
    public void Collision2DForwardsEachCallback(bool trigger, string p)
    {
        var hits = new List<string>();
        Add<EventCollision2D>("E", x =>
        {
            foreach (string k in new[] { "Enter", "Stay", "Exit" })
            {
                Set(x, "_onTrigger" + k + "2D", Ev(hits, "T" + k));
                Set(x, "_onCollision" + k + "2D", Ev(hits, "C" + k));
            }
            x.gameObject.AddComponent<BoxCollider2D>().isTrigger = trigger;
        });
        GameObject o = Obj("O");
        o.AddComponent<BoxCollider2D>();
        o.AddComponent<Rigidbody2D>();
        Frames(6);
        o.transform.position = new Vector3(5, 0);
        Frames(3);
        // Distinct collapses the repeated Stay calls; a trigger collider must fire only the T
        // events and a solid one only the C events.
        Assert.Equal(new[] { p + "Enter", p + "Stay", p + "Exit" }, hits.Distinct());
    }

    [Fact]
    public void TimersCountTogetherOnlyWhileStarted()
    {
        // Start and stop are static and shared by every counter, so the timer is stopped first to
        // clear state from earlier tests.
        TimeCounter.StopTimer();
        Action<TimeCounter> set = x => x.timeText = x.gameObject.AddComponent<TextMeshProUGUI>();
        TimeCounter a = Add("A", set), b = Add("B", set);
        Frames(5, 1f);
        Assert.Equal("00:00", a.timeText.text);
        TimeCounter.StartTimer();
        Frames(76, 1f);
        // 76 one-second frames show 01:15, so the text trails the counted time by one frame.
        Assert.Equal("01:15", b.timeText.text);
        TimeCounter.StopTimer();
        Frames(5, 1f);
        // The frame after stopping still shows the last second, 01:16; after that, the display
        // stops growing.
        Assert.Equal("01:16", a.timeText.text);
    }

    [Fact]
    public void TouchGivesScaledDragTimesSensitivity()
    {
        var t = Add<TouchControlleur>("Touch", x => x.LeanTouchstrenghSensibility = 2);
        EngineHost.SetMousePosition(new Vector3(100, 100));
        EngineHost.SetMouseButton(0, true);
        Frames(1);
        EngineHost.SetMousePosition(new Vector3(110, 95));
        Frames(1);
        // The drag (10, -5) times sensitivity 2 gives (20, -10).
        Assert.Equal(new Vector2(20, -10), t.GetInputFromLeanTouch());
    }

    [Fact]
    public void KeptSurviveLoadSecondManagersGo()
    {
        EngineHost.RegisterScene(1, "Next", () => { });
        GameObject keep = null, plain = null;
        AdjustManager adj = null;
        SocialManager soc = null;
        Scene(() => { keep = Add<DontDestroyOnLoad>("Keep").gameObject; plain = Obj("Plain"); adj = Add<AdjustManager>("Adj"); soc = Add<SocialManager>("Soc"); });
        Frames(1);
        SceneManager.LoadScene(1);
        Frames(1);
        // The kept object and both managers survive the load, while the plain object is destroyed.
        Assert.True(keep && adj && soc);
        Assert.False(plain);
        GameObject a2 = Obj("Adj2");
        a2.AddComponent<AdjustManager>();
        var s2 = Add<SocialManager>("Soc2");
        Frames(1);
        Assert.True(a2);
        // A second AdjustManager loses only its component, and its object survives; the second
        // SocialManager is gone, and Instance still returns the first.
        Assert.False(a2.GetComponent<AdjustManager>() || s2);
        Assert.Same(soc, SocialManager.Instance);
    }

    [Fact]
    public void SingletonFindsFirstAndLogsWhenSeveral()
    {
        var a = Add<TouchControlleur>("A");
        Add<TouchControlleur>("B");
        // The first instance found is returned, and the duplicate is reported in the log.
        Assert.Same(a, TouchControlleur.Instance);
        Assert.Contains("Error: There is more than one TouchControlleur in the scene.", Logs);
    }

    [Fact]
    public void SingletonMakesHiddenKeptOneWhenNone()
    {
        EngineHost.RegisterScene(1, "Next", () => { });
        var t = TouchControlleur.Instance;
        // With none in the scene, Instance creates one with flags that hide it and keep it out of
        // saves.
        Assert.Equal(HideFlags.HideAndDontSave, t.gameObject.hideFlags);
        SceneManager.LoadScene(1);
        Frames(1);
        // The created instance survives the scene load and is returned again.
        Assert.Same(t, TouchControlleur.Instance);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void WallExplodesShakesOnlyWhenAsked(bool haptic)
    {
        // The controller is disabled so only the shake flag set by DestroyWall changes.
        var gc = Add<GameControlleur>("GC", g => g.enabled = false);
        var fx = Add<ParticleSystem>("FX");
        var w = Add<Wall>("Wall", x => { x.explosionFX = fx; x.offset = Vector3.up; x.transform.position = new Vector3(1, 0, 0); });
        w.DestroyWall(haptic);
        Frames(1);
        Assert.False(w);
        // The explosion is expected at the wall's position plus offset: (1, 0, 0) + (0, 1, 0).
        Assert.Equal(new Vector3(1, 1, 0), UnityEngine.Object.FindObjectsOfType<ParticleSystem>()[1].transform.position);
        // Vibration and camera shake happen only when haptic is requested.
        Assert.Equal(haptic ? new[] { "Transient:1:0" } : new string[0], MMVibrationManager.Played);
        Assert.Equal(haptic, gc.cameraShakeActivate);
    }

    [Fact]
    public void RepeaterBuildsGridRoundingUp()
    {
        var r = Add<GameObjectRepeater>("R", x => { x.Target = Obj("Cube"); x.CloneCount = new Vector3(2, 2.5f, 2); x.DistanceBetweenClones = new Vector3(1, 2, 3); });
        r.CloneTarget();
        var got = r.GetComponentsInChildren<Transform>().Skip(1).Select(k => k.localPosition).ToList();
        // Clone count (2, 2.5, 2) rounds up to 2 × 3 × 2 = 12 distinct positions.
        Assert.Equal(12, got.Distinct().Count());
        // (1, 4, 3) is grid index (1, 2, 1) times the spacing (1, 2, 3).
        Assert.Contains(new Vector3(1, 4, 3), got);
    }

    [Theory, InlineData(true, "Must Specify Target"), InlineData(false, "Clone count must be at least 1 in X,Y,Z")]
    public void RepeaterLogsAndStops(bool noTarget, string msg)
    {
        // A y count of 0.5 is rejected, while 2.5 in the grid test is rounded up.
        var r = Add<GameObjectRepeater>("R", x => { x.Target = noTarget ? null : Obj("Cube"); x.CloneCount = new Vector3(2, noTarget ? 1 : 0.5f, 1); });
        r.CloneTarget();
        // Only the repeater's own transform remains, so nothing was cloned after the error.
        Assert.Single(r.GetComponentsInChildren<Transform>());
        Assert.Contains("Error: " + msg, Logs);
    }

    [Fact]
    public void ScreenshotNamesEachCaptureAndCounts()
    {
        var s = Add<DEBUG_ScreenshotMaker>("S", x => x.screenshotName = "shop");
        s.TakeScreenshot();
        s.TakeScreenshot();
        Assert.Equal(2, s.currentScreenshot);
        // The second capture's name must carry the configured name, then index 1 and two to four
        // more digits.
        Assert.Matches(@"^Screenshot_shop_1\d{2,4}\.png$", ScreenCapture.Captures[1]);
    }

    [Fact]
    public void ShellRunsZshWritesScriptAndEscapes()
    {
        // The test runs in a fresh temp directory so the script file and output land there, and
        // the finally block restores and deletes it.
        string home = Directory.GetCurrentDirectory(), tmp = Directory.CreateTempSubdirectory().FullName;
        Directory.SetCurrentDirectory(tmp);
        try
        {
            ShellScriptCall.RunShellCommand("echo $ZSH_NAME > out");
            ShellScriptCall.RunShellCommandInSeparatedTerminal("echo hi");
            // The separate-terminal call writes the command plus a newline to a script file in the
            // current directory.
            Assert.Equal("echo hi\n", File.ReadAllText("TempShellScript.sh"));
            // The first command runs in the background, so the test polls up to 100 × 50 ms for
            // non-empty output.
            for (int i = 0; i < 100 && !(File.Exists("out") && File.ReadAllText("out") != ""); i++) Thread.Sleep(50);
            Assert.Equal("zsh\n", File.ReadAllText("out"));
            // Escaping puts a backslash before every character, including the space.
            Assert.Equal(@"\a\ \$", ShellScriptCall.GetEscapedString("a $"));
        }
        finally
        {
            Directory.SetCurrentDirectory(home);
            Directory.Delete(tmp, true);
        }
    }

    [Fact]
    public void PathLineFollowsAgentOrHides()
    {
        var d = Add<DrawPathNavMeshAgent>("D", x => { x.agentToDebug = x.gameObject.AddComponent<NavMeshAgent>(); x.gameObject.AddComponent<LineRenderer>(); });
        var l = d.GetComponent<LineRenderer>();
        Frames(1);
        // With no path yet, the line renderer stays off.
        Assert.False(l.enabled);
        d.agentToDebug.SetDestination(new Vector3(0, 0, 9));
        Frames(1);
        Assert.True(l.enabled && d.hasPath);
        Assert.Equal(new[] { Vector3.zero, new Vector3(0, 0, 9) }, Get<Vector3[]>(l, "points")); // the agent's path corners
    }
}
