/*
 * Drives the end-of-level flow in a reloadable level scene. W registers and loads scene 0 and adds
 * the managers every test needs. Race adds the runners, the finish gauge, the villain and a
 * multiplier wall, while Win and Popups save progress and ad readiness before the win screen or
 * hero popups are built. Fill and Put wire serialized fields by reflection, so each test names
 * only the fields it cares about. Tests then advance frames or seconds and read PlayerPrefs, the
 * ad recorder, currency and the reload count in loads. The shared fields are reassigned by each
 * setup call, so they are valid only after it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;
using GameAnalyticsSDK;
using Obdatec;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The final gauge, villain and walls, win and lose screens, hero popup and x3 needle.
public class FinishTests : EngineTest
{
	/// <summary>
	/// Public and private instance fields, used by Put both for the named lookups and for the scan
	/// of empty fields.
	/// </summary>
	const BindingFlags B = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	/// <summary>
	/// PlayerPrefs keys and ad placement names shared by several tests; FILL and IDX hold the hero
	/// unlock progress and which hero popup comes next.
	/// </summary>
	const string FILL = "CurrentFillAmountKey", IDX = "CurrentPopupKey", NATIVE = "load_msg", DBL = "double_mfzs";
	/// <summary>
	/// Six inactive panels handed to UIController; a test sees which panel the flow opened by
	/// reading activeSelf.
	/// </summary>
	readonly GameObject[] P = new GameObject[6]; // FINAL is 4, GAME_OVER 2
	/// <summary>
	/// Bad, good and perfect feedback texts in that order, so the index of the active one equals
	/// the PerfectState value checked in GradeSetsTextLandingCamAndImpulse.
	/// </summary>
	readonly Text[] fb = new Text[3];
	/// <summary>
	/// Raised by the scene-0 build callback; the load inside W makes it 1, so 2 means the flow
	/// reloaded the level.
	/// </summary>
	int loads;
	WBManager wb;
	WbUIWin win;
	HeroPopup[] hp;
	PlayerControlleur pl, ia;
	Rigidbody vrb;
	ParticleSystem fx;
	FinalHandler fin;
	DestroyableWall wall;
	Image gauge;
	static ADManager Ad => ADManager.Instance;
	static CurrencyManager Cur => CurrencyManager.Instance;
	/// <summary>
	/// PlayerPrefs.GetInt gives 0 for a key never set, so an untouched key reads as 0 here.
	/// </summary>
	static int Pref(string k) => PlayerPrefs.GetInt(k);

	// As the inspector does: the named fields get the values, every other empty object field a new object
	// (one level deep into the project's own scripts).
	static T Fill<T>(T o, params object[] kv) => (T)Put(o, 1, kv);
	/// <summary>
	/// d is the depth still allowed; Fill passes 1, so objects created for the target get their own
	/// empty fields filled, and those new objects get none.
	/// </summary>
	static object Put(object o, int d, object[] kv)
	{
		// The named pairs are written first, so those fields are already non-null when the scan
		// below runs and are left alone; a misspelled name makes GetField return null and the
		// SetValue call throws.
		for (int i = 0; i < kv.Length; i += 2)
			o.GetType().GetField((string)kv[i], B).SetValue(o, kv[i + 1]);
		foreach (var f in o.GetType().GetFields(B))
		{
			var t = f.FieldType;
			// Skips fields already set, private fields without SerializeField, and any type that
			// is neither GameObject nor a Component subclass, so lists, arrays and numbers keep
			// their values.
			if (f.GetValue(o) != null || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null
				|| t != typeof(GameObject) && !t.IsSubclassOf(typeof(Component)))
				continue;
			var g = new GameObject(f.Name);
			// A GameObject always has a Transform and AddComponent cannot add a second one, so
			// Transform fields get the new object's own transform.
			object v = t == typeof(GameObject) ? g : t == typeof(Transform) ? g.transform : g.AddComponent(t);
			f.SetValue(o, v);
			// Recursion only into types declared without a namespace; UnityEngine types such as
			// Image or Text have one and are not descended into.
			if (d > 0 && t.Namespace == null)
				Put(v, d - 1, new object[0]);
		}
		return o;
	}

	/// <summary>
	/// Puts the object on the z axis with a 9 x 9 x 2 box, so objects on that line at different z
	/// meet once a test moves one onto the other's z.
	/// </summary>
	static void Box(Component c, float z, string tag = "", bool trigger = false)
	{
		c.transform.position = Vector3.forward * z;
		c.tag = tag;
		var b = c.gameObject.AddComponent<BoxCollider>();
		b.size = new Vector3(9, 9, 2);
		b.isTrigger = trigger;
	}

	// The level scene (reloads counted) with the managers and the ad glue; level L (share 25) is the last of two
	// prefabs, the one just played when the saved level wraps to the first (as at levels 1 and 3).
	void W(Action more)
	{
		// The callback runs on every load of scene 0, so loads counts the load below plus any
		// reload the flow triggers.
		EngineHost.RegisterScene(0, "G", () => loads++);
		SceneManager.LoadScene(0);
		// SceneManager.LoadScene finishes on the next frame, so the frame runs before Scene adds
		// objects to the loaded level.
		Frames(1);
		Scene(() =>
		{
			Add<GameManager>("GM");
			var lv = Add<Level>("L", l => l.ProgressUnlockHeroThisLevel = 25);
			Add<LevelManager>("LM", l => { l.levelHolder = new List<GameObject> { Add<Level>("L0").gameObject, lv.gameObject }; l._bonusLevel = Obj("B"); });
			// Panels start inactive so the only active one is whichever the flow opened.
			for (int i = 0; i < 6; i++)
				P[i] = Obj("P", null, false);
			Add<UIController>("UI", u => u.panels = P);
			Add<CurrencyManager>("CM", c => Fill(c));
			Add<MonetizationManager>("MM");
			Add<WBChannel>("CH");
			Add<BuffManager>("BM");
			wb = AddWb();
			// Runs after the managers are added, so the test's own objects can refer to them.
			more();
		});
	}

	PlayerControlleur Hero(bool isIA, float z)
	{
		// Fills the player with isIA and a 2 s final travel time, which is the 2 s landing the
		// arrival tests wait for, and gives it Flash as an available hero.
		var p = Add<PlayerControlleur>("H", c => Fill(c, "isIA", isIA, "_finalTravelTime", 2f).superHerosAvailable.Add(SuperHero.Flash));
		Box(p, z, "Player");
		return p;
	}

	// Player and rival, the finish gauge at z 0, the villain at 50 and a X<mult> wall at 60.
	void Race(float fill, float drain = 0, float rivalZ = -20, int unlocked = 2, float mult = 3)
	{
		// Saved before the scene builds; with wallMults { 1, 2.5, 3 } the default 2 lets the x3
		// wall open, while 0 keeps a 2.5 wall locked until one upgrade is bought.
		PlayerPrefs.SetInt("WallUnlockKey", unlocked);
		W(() =>
		{
			pl = Hero(false, -20);
			// The default rivalZ -20 puts the rival level with the player, behind the gauge;
			// rivalZ 0 places it inside the finish trigger from the first frame, so it arrives
			// first.
			ia = Hero(true, rivalZ);
			Fill(Add<GameControlleur>("GC"), "player", pl, "IA", new[] { ia });
			Fill(Add<UpgradeManager>("UM"), "_upgrades", new List<UpgradePopup>(), "wallMults", new[] { 1, 2.5f, 3 });
			fx = Add<ParticleSystem>("FX");
			// The villain gets one model with an Animator, the shared fx as its hit effect, and a
			// Rigidbody kept in vrb so tests can read its velocity, drag and constraints.
			var bad = Add<BadGuy>("Bad", b => Fill(b, "_vilainList", new List<GameObject> { Add<Animator>("V").gameObject },
				"_onHitFx", new[] { fx }, "_rb", vrb = b.gameObject.AddComponent<Rigidbody>()));
			Box(bad, 50, "BadGuy");
			wall = Add<DestroyableWall>("W", w => Fill(w, "_currencyMultiplicator", mult));
			// Gives the wall a Renderer so the break test can see it switched off.
			wall.gameObject.AddComponent<Renderer>();
			Box(wall, 60, "", true);
			for (int i = 0; i < 3; i++)
				fb[i] = Obj("fb", null, false).AddComponent<Text>();
			// The gauge starts at fill, loses drain per second and gains .3 per tap, and the tap
			// phase lasts 1 s.
			fin = Add<FinalHandler>("Fin", f => Fill(f, "_badGuy", bad, "_finalDuration", 1f, "_fillDecreaseSpeed", drain,
				"_fillIncreaseAmountOnTap", .3f, "_jaufeFill", gauge = Add<Image>("J", i => i.fillAmount = fill),
				"_badFeedback", fb[0], "_goodFeedback", fb[1], "_perfectFeedback", fb[2]));
			// Unity reports trigger contacts only when one of the two colliders has a Rigidbody,
			// so the finish object gets one.
			fin.gameObject.AddComponent<Rigidbody>();
			Box(fin, 0, "", true);
			Fill(Add<RN_ScreenWin>("SW"));
			// The lose screen sits on the GAME_OVER panel so the retry test can reach OnRetry
			// through it.
			P[2].AddComponent<WbUILose>();
		});
		// One frame lets trigger contacts already in place, such as a rival at z 0, fire before
		// the test body.
		Frames(1);
	}

	/// <summary>
	/// Teleports the player onto the finish trigger at z 0 and runs a frame so the arrival fires.
	/// </summary>
	void Arrive() { pl.transform.position = Vector3.zero; Frames(1); }

	[Fact]
	public void ArrivalRunsHalfSpeedGaugeTapsGradeTheLanding()
	{
		// Empty gauge draining .1 per second.
		Race(0, .1f);
		Arrive(); // the gauge ends after 1 s real (0.5 scaled), the jump lands after 2 s
		Assert.Equal((true, false, .5f), (P[4].activeSelf, ia.gameObject.activeSelf, Time.timeScale));
		// Three taps, each pressed for one frame and released for nine, so every tap is a separate
		// press; 3 x .3 gives about .9 minus the drain.
		for (int i = 0; i < 3; i++)
		{
			EngineHost.SetMouseButton(0, true);
			Frames(1);
			EngineHost.SetMouseButton(0, false);
			Frames(9);
		}
		float f = gauge.fillAmount;
		// One frame without a tap must lower the gauge, showing the drain runs between taps.
		Frames(1);
		Assert.True(f > .8f && gauge.fillAmount < f);
		// Past the 1 s tap phase the perfect text is on and the FINAL panel is closed.
		Seconds(.8f);
		Assert.True(fb[2].gameObject.activeSelf && !P[4].activeSelf);
		// By the 2 s landing the time scale is back to 1 and the wall-break camera's priority is
		// raised.
		Seconds(1.2f);
		Assert.Equal((1f, 1), (Time.timeScale, pl._finalCamWallBreak.Priority));
	}

	[Theory]
	// impulse z: Perfect 2.6 x 60, Good 1.5 x 60 x .75, Bad 60 x .33
	[InlineData(.8f, PerfectState.Perfect, 1, 156f)]
	[InlineData(.4f, PerfectState.Good, 1, 67.5f)]
	[InlineData(.39f, PerfectState.Bad, 0, 19.8f)]
	public void GradeSetsTextLandingCamAndImpulse(float fill, PerfectState s, int wallCam, float vz)
	{
		Race(fill);
		Arrive();
		Seconds(3);
		// Because fb is ordered bad, good, perfect, the index of the active text must equal the
		// grade's numeric value.
		Assert.Equal((s, (int)s, wallCam), (fin.PerfectState, Array.FindIndex(fb, t => t.gameObject.activeSelf), pl._finalCamWallBreak.Priority));
		Assert.Equal(vz, vrb.velocity.z, 2);
	}

	[Fact]
	public void HitVillainBreaksOpenWallStopsAndWins()
	{
		Race(1);
		// High drag slows the villain after the hit.
		vrb.drag = 10;
		// 10 currency times the x3 wall gives the 30 and 3X the win screen is expected to show.
		Cur.AddCurrencyForThisLevel(10, default);
		Arrive();
		// Just after the 2 s landing the villain has been hit, so its rotation is frozen and the
		// hit effect plays.
		Seconds(2.1f);
		Assert.True(vrb.constraints == RigidbodyConstraints.FreezeRotation && fx.isPlaying);
		// One more second brings the villain into the wall at z 60: the multiplier becomes 3, the
		// intact model's renderer goes off, the destroyed model shows and the last camera is
		// raised to 10.
		Seconds(1);
		Assert.Equal((3, false, true, 10), (Cur.CurrentMultiplicator, wall.GetComponent<Renderer>().enabled,
			Get<GameObject>(wall, "_destroyedModel").activeSelf, pl._camLast.Priority));
		// Success is not declared at the wall; it comes within two more seconds.
		Assert.NotEqual(GameState.LEVEL_SUCCESS, GameManager.Instance.CurrentGameState);
		Seconds(2);
		Assert.Equal(GameState.LEVEL_SUCCESS, GameManager.Instance.CurrentGameState);
		var sw = RN_ScreenWin.Instance;
		Assert.Equal("30 3X", Get<TextMeshProUGUI>(sw, "_currencyText").text + " " + Get<TextMeshProUGUI>(sw, "_multiplicatorText").text);
	}

	[Fact]
	public void WallLockedAboveBoughtMultOpensOnUpgradeTruncated()
	{
		Race(1, unlocked: 0, mult: 2.5f);
		var locked = Get<GameObject>(wall, "_lockedWall");
		Assert.True(locked.activeSelf);
		// The villain is teleported into the locked wall, which leaves the multiplier at 1.
		vrb.transform.position = Vector3.forward * 60;
		Frames(1);
		Assert.Equal(1, Cur.CurrentMultiplicator);
		// Moving away first makes the later return a fresh trigger entry.
		vrb.transform.position = Vector3.forward * 40;
		Frames(1);
		UpgradeManager.Instance.BuyWallUpgrade(false);
		Assert.False(locked.activeSelf);
		vrb.transform.position = Vector3.forward * 60;
		Frames(1);
		// The 2.5 wall sets the multiplier to 2, the truncated value.
		Assert.Equal(2, Cur.CurrentMultiplicator);
	}

	[Fact]
	public void RivalFirstMakesArrivalLoseOnceAndLoseScreenRetries()
	{
		// With the rival in the finish trigger from the first frame, the loss is already decided
		// before the player moves.
		Race(1, rivalZ: 0);
		Assert.True(GameControlleur.Instance.HasLost);
		// Set so the test can see the loss clear isRunning.
		pl.isRunning = true;
		Arrive();
		// A second Lose after the arrival must not report the failure again, so exactly one fail
		// event is expected.
		GameControlleur.Instance.Lose(pl);
		Assert.Equal(GameState.GAME_OVER, GameManager.Instance.CurrentGameState);
		Assert.Single(GameAnalytics.Events, "Progression:Fail:001");
		Assert.True(ia.isDancing && !ia.isAngry && pl.isAngry && !pl.isDancing && !pl.isRunning && !P[4].activeSelf);
		Assert.False(Cur.currencyDisplayerPannel.activeSelf);
		Assert.Contains(NATIVE, Ad.Opened);
		// Retry reloads the level (loads 2), opens the level_fail placement and closes the native
		// ad.
		P[2].GetComponent<WbUILose>().OnRetry();
		Frames(1);
		Assert.Equal(2, loads);
		Assert.Contains("level_fail", Ad.Opened);
		Assert.Contains(NATIVE, Ad.Closed);
	}

	/// <summary>
	/// Saves the level, gauge fill, popup index and ad readiness before the scene builds, then adds
	/// 10 currency at x3, so the win screen's total is 30.
	/// </summary>
	void Win(int level, int fill = 50, bool dj = true, bool dbl = true, int index = 0, Action more = null)
	{
		PlayerPrefs.SetInt("LM_CurrentLevel", level);
		PlayerPrefs.SetInt(FILL, fill);
		PlayerPrefs.SetInt(IDX, index);
		Ad.SetAdReady("dj_mfzs", dj);
		Ad.SetAdReady(DBL, dbl);
		W(() =>
		{
			win = Add<WbUIWin>("Win", w => Fill(w, "_heroPopus", new[] { Obj("H0"), Obj("H1") }));
			more?.Invoke();
		});
		Cur.AddCurrencyForThisLevel(10, default);
		Cur.SetMultiplicator(3);
		Frames(1);
	}

	[Fact]
	public void WinShowsTotalSavesProgressNormalPaysAndMovesOn()
	{
		Win(3);
		// At level 3 the played level is L, whose share of 25 moves the saved fill from 50 to 75.
		Assert.Equal(("30", 75), (win.moneyCount.text, Pref(FILL)));
		Assert.Contains(NATIVE, Ad.Opened);
		Assert.False(Cur.currencyDisplayerPannel.activeSelf);
		Assert.True(win.videoBtn.activeSelf && win.videoIcon.activeSelf && !win.norBtn.activeSelf);
		// The normal button appears only after a delay; at 2.6 s it is shown.
		Seconds(2.6f);
		Assert.True(win.norBtn.activeSelf);
		win.OnNormalBtn();
		Frames(1);
		// The normal button pays the 30 shown and reloads the level.
		Assert.Equal((30, 2), (Cur.totalCurrency, loads));
		Assert.Contains("level_win", Ad.Opened);
	}

	[Theory]
	[InlineData(1, true, true, false, false)]
	[InlineData(3, false, false, false, true)]
	public void WinButtonsByLevelAndDoubleAd(int level, bool dbl, bool video, bool icon, bool normal)
	{
		Win(level, dbl: dbl);
		Seconds(3);
		Assert.Equal((video, icon, normal), (win.videoBtn.activeSelf, win.videoIcon.activeSelf, win.norBtn.activeSelf));
	}

	[Theory]
	[InlineData(0, true, true, false, 0, 1)]
	[InlineData(0, false, false, true, 0, 1)]
	[InlineData(2, true, false, false, 80, 2)]
	public void UnlockAtHundredOpensPopupIfDjAdReady(int index, bool dj, bool popup, bool native, int fill, int next)
	{
		Win(3, 80, dj, index: index);
		Assert.Equal((popup, native, fill, next), (win._heroPopus[0].activeSelf, Ad.Opened.Contains(NATIVE), Pref(FILL), Pref(IDX)));
	}

	[Theory]
	[InlineData(2, true, 150)]
	[InlineData(3, false, 150)]
	[InlineData(3, true, 0)]
	public void VideoPaysFiveTimesAtLevelTwoOrIfWatched(int level, bool failed, int bank)
	{
		Win(level);
		Ad.SetAdFailed(DBL, failed);
		win.OnVideoBtn();
		// The null-conditional makes the expected value null when no float text was shown.
		Assert.Equal(bank == 0 ? "视频播放失败!" : null, wb.floatText.GetComponentInChildren<Text>()?.text);
		Assert.Equal(level == 3, Ad.Opened.Contains(DBL));
		Frames(1);
		Assert.Equal((bank, bank == 0 ? 1 : 2), (Cur.totalCurrency, loads));
	}

	[Fact]
	public void UnlockSkinVideoClosesPopupsEquipsSkinUnlocksItem()
	{
		SkinSwitcher sw = null;
		SHR_ShopItem item = null;
		VB_UnlockSkin vb = null;
		Win(3, 80, more: () =>
		{
			// Fill creates the switcher's skin objects so the test can read which one is active.
			sw = Add<SkinSwitcher>("S", s => Fill(s));
			var cat = Add<SHR_Itemcategory>("C", c => { c.hero = SuperHero.Hulk; c.save = "c"; });
			item = Add<SHR_ShopItem>("I", i => Fill(i, "category", cat, "isUnlockableWithMoney", false));
			cat._items = new List<SHR_ShopItem> { item };
			Add<Button>("B", null, item.gameObject);
			Add<SHR_ShopManager>("M", m => m.itemCategories.Add(cat), Obj("R"));
			vb = Add<VB_UnlockSkin>("V", v => { v.Switcher = sw; v.hero = SuperHero.Hulk; v.uiWin = win; });
		});
		Assert.True(win._heroPopus[0].activeSelf);
		// Collecting the reward is expected to close the popup, open the native ad, switch to the
		// second skin, unlock the item and make it the equipped selection.
		vb.CollectReward();
		Assert.False(win._heroPopus[0].activeSelf);
		Assert.Contains(NATIVE, Ad.Opened);
		Assert.True(sw._secondSkin.activeSelf && !sw._vanillaSkin.activeSelf && item.IsUnlocked);
		Assert.Equal((item, "已装备"), (SHR_ShopManager.Instance._currentlySelected, item.equipText.text));
	}

	/// <summary>
	/// A needle sweeping from..to degrees in 1 s at constant speed, a collect button after 2 s, and
	/// two multiplier bands.
	/// </summary>
	MiniGameCurrencyUI Mini(float from, float to) => Add<MiniGameCurrencyUI>("MG", m =>
	{
		Fill(m);
		m.rangeAngle = new Vector2(from, to);
		m.timeNeedleMove = 1;
		m.easeMoveNeedle = Ease.Linear;
		m.delayCollectDisplay = 2;
		m.listMultiplicator = new[] { R(60, 20, 1.5f), R(30, 0, 3) };
	});

	/// <summary>
	/// One band: a single angle pair x..y with multiplier m.
	/// </summary>
	static MiniGameCurrencyUI.multiplicatorAngle R(float x, float y, float m) =>
		new() { angle = new[] { new Vector2(x, y) }, multiplicator = m };

	/// <summary>
	/// Saves the popup index and fill, then builds three hero popups sharing one needle game; the
	/// third starts hidden and is the end popup, and 10 currency makes each popup show 10.
	/// </summary>
	void Popups(int index, int fill)
	{
		PlayerPrefs.SetInt(IDX, index);
		PlayerPrefs.SetInt(FILL, fill);
		W(() =>
		{
			var m = Mini(0, 0);
			hp = new HeroPopup[3];
			for (int i = 0; i < 3; i++)
				hp[i] = Add<HeroPopup>("H", h => Fill(h, "_currencyMiniGame", m));
			hp[2].gameObject.SetActive(false);
			Fill(Add<PopupManager>("PM"), "_heroPopus", new[] { hp[0], hp[1] }, "_popupend", hp[2].gameObject);
		});
		Cur.AddCurrencyForThisLevel(10, default);
		Frames(1);
	}

	[Theory]
	[InlineData(0, 50, 0, 0, 75)]
	[InlineData(0, 80, 0, 1, 0)]
	[InlineData(2, 60, 2, 2, 25)]
	public void PopupShowsSavedFillAndGemsFillsByLevelAtHundredCtaAndNext(int index, int fill, int shown, int next, int nextFill)
	{
		Popups(index, fill);
		Assert.Equal("10", Get<TextMeshProUGUI>(hp[shown], "_diamondAmountText").text);
		// 1.8 s lets the fill and the call-to-action animation finish.
		Seconds(1.8f);
		Assert.Equal((true, next, nextFill), (hp[shown].gameObject.activeSelf, Pref(IDX), Pref(FILL)));
		// The call to action grows to 1.35 only when the gauge completed, which is when the saved
		// fill went back to 0.
		Assert.Equal(nextFill == 0 ? 1.35f : 0, Get<GameObject>(hp[shown], "_callToAction").transform.localScale.x, 3);
	}

	[Fact]
	public void NeedleSwingsX3TextTruncatedNormalCollectPaysAndMovesOn()
	{
		MiniGameCurrencyUI m = null;
		W(() => m = Mini(0, 90));
		// At 0.5 s the needle is at 45 degrees of its 0..90 sweep, inside the (60..20) x1.5 band,
		// so 33 x 1.5 = 49.5 is shown as 49.
		m.Init(33);
		Assert.False(m.buttonNormalCollect.activeSelf);
		Seconds(.5f);
		Assert.True(m.pivotNeedle.localRotation == Quaternion.Euler(0, 0, 45));
		Assert.Equal("49", m.rewardedCurrency.text);
		// The collect button waits for the 2 s delay, so it appears only after the first 2.1 s.
		Seconds(1.6f);
		Assert.True(m.buttonNormalCollect.activeSelf);
		// The normal collect pays the plain 33 without the multiplier, and about 1.6 s later the
		// level reloads.
		m.CollectCurrencyNormal();
		Assert.Equal(33, Cur.totalCurrency);
		Seconds(1.6f);
		Assert.Equal(2, loads);
	}

	[Theory]
	// ranges (60..20) x1.5 then (30..0) x3, bounds excluded, the later match wins
	[InlineData(25, 33, 3, true)]
	[InlineData(60, 33, 1, true)]
	[InlineData(25, 0, 1, false)]
	public void NeedleMultByAngleRangesNeedsAmount(float angle, float amount, float mult, bool x3Shown)
	{
		MiniGameCurrencyUI m = null;
		// Equal bounds keep the needle fixed at the angle under test.
		Scene(() => m = Mini(angle, angle));
		m.Init(amount);
		Frames(2);
		Assert.Equal((mult, x3Shown), (m.currentMultiplicator, m.buttonRewardedCollect.activeSelf));
	}

	[Theory]
	[InlineData(false, 49, 2)]
	[InlineData(true, 0, 1)]
	public void X3PaysAmountTimesMultOrClosedNeedleGoesOn(bool failed, int bank, int loaded)
	{
		MiniGameCurrencyUI m = null;
		RewardedX3 x = null;
		// The 40..50 sweep stays inside the x1.5 band, so a paid x3 gives 33 x 1.5 = 49.5,
		// truncated to 49.
		W(() => x = Add<RewardedX3>("X3", r => r.minGameScript = m = Mini(40, 50)));
		m.Init(33);
		Seconds(.2f);
		m.PressReward();
		// The rotation after the press is kept to see whether the needle moves again.
		var a = m.pivotNeedle.localRotation;
		Ad.SetAdFailed(DBL, failed);
		// A watched video pays 49 and reloads; a failed one pays nothing, does not reload and sets
		// the needle swinging again.
		x.ShowRewardedVideo(DBL);
		Seconds(1.1f);
		Assert.Equal((bank, loaded, failed), (Cur.totalCurrency, loads, m.pivotNeedle.localRotation != a));
	}

	[Fact]
	public void BonusCtaHidesPushItemWhileOpen()
	{
		CTA_BonusLevel c = null;
		// Fill creates the _CTA object read below.
		W(() => c = Add<CTA_BonusLevel>("C", x => Fill(x)));
		var cta = Get<GameObject>(c, "_CTA");
		var push = wb.pushItem.gameObject;
		push.SetActive(true);
		c.OpenCTA();
		// After the 0.5 s opening animation the CTA is at full scale and the push tile is hidden.
		Seconds(.5f);
		Assert.True(cta.activeSelf && cta.transform.localScale == Vector3.one && !push.activeSelf);
		Assert.Contains("mini_video", Ad.Closed);
		// Closing the CTA shows the push tile again and reopens the mini_video placement closed
		// while it was open.
		c.CloseCTA();
		Assert.True(!cta.activeSelf && push.activeSelf);
		Assert.Contains("mini_video", Ad.Opened);
	}
}
