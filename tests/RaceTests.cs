/*
 * Drives RaceScene levels frame by frame and checks what play shows: runner speed per terrain and
 * hero, animator flags, hero buttons and skins, perfect zones, rival heroes, jumps with screen
 * shake, tutorial pauses, gems, cars, buffs and the race progress bar. Each test calls Race before
 * adding terrain, zones or objects, and saved PlayerPrefs such as the buff or upgrade count are
 * set before Race. Speeds are read as the distance the player covers over fixed 0.02 s frames.
 */
using System.Linq;
using Cinemachine;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;
using static SuperHero;
using H = SuperHero;

public class RaceTests : RaceScene
{
    /// <summary>
    /// Measures distance, not z change, so sideways or vertical motion also counts; Moved(10)
    /// covers 0.2 s, so speed 10 gives 2 units.
    /// </summary>
    float Moved(int steps)
    {
        var a = P.transform.position;
        Frames(steps, .02f);
        return (P.transform.position - a).magnitude;
    }

    [Fact]
    public void RunnerMovesOnlyWhileTheRaceIsOn()
    {
        // Movement must stop in each of the three states: not started, won and lost.
        Race(Flash);
        Terrain("G");
        G.gameStart = false;
        Equal(0, Moved(5));
        (G.gameStart, G.win) = (true, true);
        Equal(0, Moved(5));
        (G.win, G.lose) = (false, true);
        Equal(0, Moved(5));
    }

    /// <summary>
    /// Rows give terrain, hero, speed and the animator bool expected; the distance checked is speed
    /// x 0.2, so Flash in water at 1.8 must move 0.36.
    /// </summary>
    [Theory]
    [InlineData("F", Flash, 5, "Climb")]
    [InlineData("F", Hulk, 1, "Climb")]
    [InlineData("T", Antman, 4, "Blocked")]
    [InlineData("T", Flash, 0, "Blocked")]
    [InlineData("E", InvisibleWomen, 3, "Detected")]
    [InlineData("E", Flash, 0, "Detected")]
    [InlineData("WG", Flash, 0, null)]
    [InlineData("R", Flash, 10, "OnBuilding")]
    [InlineData("R", Hulk, 12, "OnBuilding")]
    [InlineData("GA", Aquaman, 6, "Swim")]
    [InlineData("GA", Superman, 15, "Run")]
    [InlineData("GA", Flash, 3, "Swim")]
    [InlineData("A", Aquaman, 6, "Swim")]
    [InlineData("A", Superman, 15, "Swim")]
    [InlineData("A", Flash, 1.8, "Swim")]
    [InlineData("G", Flash, 10, "Run")]
    [InlineData("B", Flash, 20, "Run")]
    [InlineData("G", Hulk, 8, "Run")]
    [InlineData("", Superman, 15, "Run")]
    [InlineData("", Flash, 2, "Baloon")]
    public void TerrainAndHeroSetSpeedAndAnimation(string terrain, H hero, float speed, string flag)
    {
        // Upgrade count 0, so the 5 saved by the speed-up buff test cannot change these speeds.
        PlayerPrefs.SetInt("TotalUpgradeKey", 0);
        Race(hero);
        Terrain(terrain);
        Equal(speed * .2f, Moved(10), 3);
        // A null flag, as in the "WG" row, checks only that the runner stops.
        True(flag == null || Anim(P).GetBool(flag));
        // The outline is on only for Antman under a tunnel.
        Equal(terrain == "T" && hero == Antman, P.outlinable.enabled);
    }

    [Fact]
    public void HeroButtonsFollowAndSwitchThePlayerOnceStarted()
    {
        Race(Hulk, Antman);
        G.gameStart = false;
        Frames(1);
        // Before the start the buttons show the level's heroes: button 0 shows only Hulk's helper,
        // and with two heroes the third button is hidden.
        Equal(new[] { Hulk }, B[0].buttonHelpers.Where(b => b.gameObject.activeSelf).Select(b => b.superHero));
        Equal("缩小超人", B[1].heroTxt.text);
        False(B[2].gameObject.activeSelf);
        // While gameStart is false, pressing Antman's button keeps Hulk.
        B[1].ChangeHero();
        Equal(Hulk, P.currentSuperHero);
        G.gameStart = true;
        // Once started, an inactive button still switches the hero but shows no selection;
        // activating it again shows IsSelected.
        B[1].gameObject.SetActive(false);
        B[1].ChangeHero();
        Equal(Antman, P.currentSuperHero);
        False(B[0]._animator.GetBool("IsSelected") || B[1]._animator.GetBool("IsSelected"));
        B[1].gameObject.SetActive(true);
        True(B[1]._animator.GetBool("IsSelected"));
    }

    [Theory]
    [InlineData(false, Antman, true)]
    [InlineData(false, Hulk, false)]
    [InlineData(false, None, false)]
    [InlineData(true, Antman, true)]
    public void ChangeSuperHeroShowsOnlyThatSkin(bool ia, H to, bool smoke)
    {
        Race(Hulk, Antman);
        var r = ia ? R[0] : P;
        // None falls back to Hulk, the level's first hero; told stays None unless heroChange
        // fires, which only the player rows expect.
        H told = None, shown = to == None ? Hulk : to;
        r.heroChange += h => told = h;
        Frames(1);
        r.ChangeSuperHero(to);
        Equal(shown, r.currentSuperHero);
        // Exactly one switcher shows its current skin, named after the hero in lowercase.
        Equal(new[] { shown.ToString().ToLower() }, r.GetComponentsInChildren<SkinSwitcher>().Where(s => s.CurrentlyEquiped.activeSelf).Select(s => s.name));
        // Smoke plays only in the Antman rows, and the 1:0.6 haptic only for the player.
        Equal(smoke ? 1 : 0, r.tranformationFX.PlayCount);
        Equal(smoke && !ia, MMVibrationManager.Played.Contains("Transient:1:0.6"));
        Equal(ia ? None : shown, told);
    }

    [Fact]
    public void PerfectHeroGivesFiveGemsAndPopsFeedback()
    {
        Race(Hulk, Antman);
        // The zone at z 0 encloses the player's start, so the first Antman press counts as
        // perfect.
        Perfect(Antman, 0);
        Frames(3);
        B[1].ChangeHero();
        B[1].ChangeHero(); // the hero in use again: no more gems
        // The feedback is at full size 0.25 s after the presses and back to zero by 1.25 s, with 5
        // gems given in all.
        Seconds(.25f);
        Equal(1, P._perfectFeedback.transform.localScale.x, 3);
        Seconds(1);
        Equal(5, CurrencyManager.Instance.CurrencyForThisLevel);
        Equal(0, P._perfectFeedback.transform.localScale.x, 3);
    }

    [Fact]
    public void SlowRivalRollsLevelHeroesAndWinnerDancesInPlace()
    {
        // Seed 5 makes the rival's random hero picks repeatable.
        Random.InitState(5);
        Race(Hulk, Flash);
        Terrain("G");
        // A rival marked as winner stays at its start, 3 from the origin, and dances.
        R[1]._IAHasWon = true;
        Seconds(.9f);
        // R[0] is still Hulk at 0.9 s, is Flash by 10.9 s and plays no smoke in the next 3 s.
        Equal(Hulk, R[0].currentSuperHero);
        Seconds(10);
        Equal(Flash, R[0].currentSuperHero);
        var smokes = R[0].tranformationFX.PlayCount;
        Seconds(3);
        Equal(smokes, R[0].tranformationFX.PlayCount);
        Equal(3, R[1].transform.position.magnitude);
        True(Anim(R[1]).GetBool("Dance"));
    }

    [Fact]
    public void JumpTriggerJumpsPlayerAndLandingShakesTheScreenBriefly()
    {
        Race(Flash);
        Terrain("G");
        // The trigger sits at the origin, around the player's start.
        Add<JumpTrigger>("Jump").gameObject.AddComponent<BoxCollider>().isTrigger = true;
        Frames(1, .02f);
        // The brain updates in LateUpdate while the player jumps and in FixedUpdate once landed.
        Equal(CinemachineBrain.UpdateMethod.LateUpdate, P.brain.m_UpdateMethod);
        // Capped at 100 frames (2 s) so a jump that never ends fails the asserts instead of
        // looping.
        for (int i = 0; i < 100 && P.isJumping; i++)
            Frames(1, .02f);
        Equal(.5f, P.transform.position.y, 3);
        Equal(10.2f, P.transform.position.z, 1);
        True(P.isRunning);
        Equal(CinemachineBrain.UpdateMethod.FixedUpdate, P.brain.m_UpdateMethod);
        Frames(1);
        // Landing sets the shake gain to the controller's amplitude, and it is 0 again after
        // durationScreenShake.
        Equal(G.amplitudeScreenShake, Noise.m_AmplitudeGain);
        Seconds(G.durationScreenShake);
        Equal(0, Noise.m_AmplitudeGain);
    }

    /// <summary>
    /// Puts a finger and a TutoZone for Antman at x, then steps two 0.02 s frames so the trigger
    /// fires.
    /// </summary>
    TutoFingers Tuto(float x)
    {
        var f = Obj("Finger").AddComponent<Image>().gameObject.AddComponent<TutoFingers>();
        var z = Add<TutoZone>("Zone", t => (t.tutoFingers, t.superHeroTuto) = (f, Antman));
        z.transform.position = new Vector3(x, 0, 0);
        z.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        Frames(2, .02f);
        return f;
    }

    [Fact]
    public void TutoZonePausesUntilItsHeroIsPickedWhileTheFingerBobs()
    {
        Race(Hulk, Antman);
        // A zone at the player's x shows the finger and tutorial image and saves Zone_tuto as 1.
        var f = Tuto(0);
        True(f.gameObject.activeSelf && G.tutoImg.activeSelf);
        Equal(1, PlayerPrefs.GetInt("Zone_tuto"));
        float y = f.transform.localPosition.y;
        // The wrong hero keeps the race paused (no motion) while the finger's y keeps changing.
        B[0].ChangeHero();
        Equal(0, Moved(10));
        NotEqual(y, f.transform.localPosition.y);
        // Picking the zone's hero ends the pause and hides finger and image.
        B[1].ChangeHero();
        False(G.gamePause || G.tutoImg.activeSelf || f.gameObject.activeSelf);
        Equal(Antman, P.currentSuperHero);
    }

    [Theory]
    [InlineData(-3, Hulk, 0)]
    [InlineData(0, Antman, 0)]
    [InlineData(0, Hulk, 1)]
    public void TutoZoneSkipsRivalsTheRightHeroAndASeenZone(float x, H hero, int seen)
    {
        // Rows: at x -3 only rival R[0] enters; an Antman player already has the zone's hero; seen
        // 1 marks the zone as shown. No row shows the finger or changes the saved flag.
        PlayerPrefs.SetInt("Zone_tuto", seen);
        Race(hero);
        False(Tuto(x).gameObject.activeSelf);
        Equal(seen, PlayerPrefs.GetInt("Zone_tuto"));
    }

    [Theory]
    [InlineData(true, false, 0, 1)]
    [InlineData(false, false, 0, 0)]
    [InlineData(true, true, 8, 1)]
    [InlineData(true, true, 12, 0)]
    [InlineData(true, false, 8, 0)]
    public void GemIsPickedByThePlayerOrPulledInABonusLevel(bool state, bool bonus, float z, int got)
    {
        Race(Flash);
        LevelManager.Instance.isBonusLevel = bonus;
        var g = Gem(z);
        // Rows give state, bonus, z and gems expected. A gem set false is not taken even on the
        // player; in a bonus level an active gem 8 ahead is pulled in within 0.6 s and one 12
        // ahead is not; outside a bonus level the gem 8 ahead stays.
        g.SetState(state);
        Frames(30, .02f);
        Equal(got, CurrencyManager.Instance.CurrencyForThisLevel);
        // A taken gem hides its renderer and collider and plays its particles.
        Equal(got == 0, g.GetComponent<Renderer>().enabled);
        Equal(got == 0, g.GetComponent<Collider>().enabled);
        Equal(got == 1, g.GetComponentInChildren<ParticleSystem>().isPlaying);
    }

    static Car Car(int layer, float z)
    {
        // A 1 by 1 by 1 box resting at y .5, with a Rigidbody and a Car whose impact effect is a
        // child particle system.
        var b = Box(layer, .5f, z, 1, 1, 1);
        b.AddComponent<Rigidbody>();
        var car = b.AddComponent<Car>();
        Set(car, "_impactFX", Add<ParticleSystem>("Fx", null, b));
        return car;
    }

    [Fact]
    public void OnlyHulkThrowsACarThatShrinksAndBreaksOnABuilding()
    {
        Race(Flash, Hulk);
        Terrain("G");
        // Wall-layer cars 2 and 12 ahead, and a building 200 high at z 110 for them to break on.
        var car = Car(Wall, 2);
        var car2 = Car(Wall, 12);
        Box(8, 0, 110, 200, 20);
        // As Flash the cars stay put; after the switch to Hulk the first is still for 8 frames,
        // then gets forward velocity with the 1:0.5 haptic.
        Frames(20, .02f);
        B[1].ChangeHero();
        Frames(8, .02f);
        Equal(Vector3.zero, car.GetComponent<Rigidbody>().velocity);
        Frames(5, .02f);
        True(car.GetComponent<Rigidbody>().velocity.z > 0);
        Contains("Transient:1:0.5", MMVibrationManager.Played);
        Seconds(1.7f, .02f);
        // The thrown car shrinks to 0 by 1.7 s and is destroyed 0.5 s later, when Unity's == null
        // is true; by then car2 is thrown too.
        Equal(0, car.transform.localScale.x, 3);
        Seconds(.5f, .02f);
        True(car == null && car2.GetComponent<Rigidbody>().velocity.z > 0);
    }

    [Fact]
    public void CarBreaksOnTheFinish()
    {
        // No Race here: a car on layer 0 overlapping a FinalHandler box is destroyed within 3
        // frames.
        var car = Car(0, 0);
        Box(0, 0, 0).AddComponent<FinalHandler>();
        Frames(3, .02f);
        True(car == null);
    }

    [Fact]
    public void SpeedUpBuffFromTheHudSpeedsOnlyThePlayer()
    {
        PlayerPrefs.SetInt("BUFFKEY", (int)buffType.speedUp);
        PlayerPrefs.SetInt("TotalUpgradeKey", 5);
        Race(Flash);
        Terrain("G");
        // A saved speedUp buff shows the HUD button before it is pressed.
        True(U.buffBtn.activeSelf);
        Frames(1);
        U.OnBuffBtn();
        // 12.6 for the player over 0.2 s gives 2.52, while rival R[0] has moved 2 in total.
        Equal(12.6f * .2f, Moved(10), 3);
        Equal(2, R[0].transform.position.z, 3);
        True(P.speedupFx.activeSelf);
        False(U.buffBtn.activeSelf);
        // The buff is used up: button hidden, stored buff none.
        Equal(buffType.none, BuffManager.instance.GetBuffData());
    }

    [Fact]
    public void VertigoBuffFreezesRivalsFiveSeconds()
    {
        PlayerPrefs.SetInt("BUFFKEY", (int)buffType.vertigo);
        Race(Flash);
        Terrain("G");
        Frames(1);
        U.OnBuffBtn();
        // 245 frames are 4.9 s, with rival R[0] still at z 0 and R[1] showing vertigo; 15 more
        // frames pass 5 s and the rivals move again.
        True(Moved(245) > 0);
        Equal(0, R[0].transform.position.z);
        True(R[1].vertigoFx.activeSelf && Anim(R[1]).GetBool("vertigo"));
        Frames(15, .02f);
        True(R[0].transform.position.z > 0);
        False(R[1].vertigoFx.activeSelf || Anim(R[1]).GetBool("vertigo"));
    }

    [Fact]
    public void AutoChangeBuffTakesEachPerfectHeroForFiveSeconds()
    {
        PlayerPrefs.SetInt("BUFFKEY", (int)buffType.autoChange);
        Race(Hulk, Antman, Aquaman);
        Terrain("G");
        // Zones at z 5, 20 and 50, met in that order.
        Perfect(Antman, 5);
        Perfect(Aquaman, 20);
        Perfect(Hulk, 50);
        Frames(1);
        U.OnBuffBtn();
        Seconds(1, .02f);
        Equal(Antman, P.currentSuperHero);
        True(U.buffBtn.activeSelf && U.fillObj.activeSelf);
        // After 1 s of the 5, 0.8 of the fill remains; by 7 s the player holds Aquaman and the
        // buff button and fill are hidden.
        Equal(.8f, U.fill.fillAmount, 1);
        Seconds(6, .02f);
        Equal(Aquaman, P.currentSuperHero);
        False(U.buffBtn.activeSelf || U.fillObj.activeSelf);
    }

    [Fact]
    public void RaceMarkersFollowZFromStartToFinishClamped()
    {
        Race(Flash);
        G.gameStart = false;
        // Finish at z 100, with the start and end markers at x 0 and 200.
        Add<FinalHandler>("Finish").transform.position = Vector3.forward * 100;
        var m = new RectTransform[4];
        for (int i = 0; i < 4; i++)
            (m[i] = Obj("M").AddComponent<RectTransform>()).position = Vector3.right * (i == 1 ? 200 : 0);
        var rp = Add<RacePosition>("Race", r => (r.player, r.IA, r.sliderProgression, r.startPos, r.endPos, r.playerPositionUI, r.IAPositionUI) =
            (P, R[0], Obj("S").AddComponent<Slider>(), m[0], m[1], m[2], m[3]));
        // A rival past the finish (z 150) is clamped to the end marker at x 200.
        R[0].transform.position = Vector3.forward * 150;
        Frames(1);
        P.transform.position = Vector3.forward * 25;
        Frames(1);
        // Player at z 25 of 100 gives progress 0.25 and a marker at 0 + 0.25 x 200 = 50.
        Equal(.25f, rp.sliderProgression.value, 3);
        Equal(50, m[2].position.x, 3);
        Equal(200, m[3].position.x, 3);
    }
}
