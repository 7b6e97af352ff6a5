/*
 * Tests the shop and upgrade screens by building small scenes with the EngineTest helpers, then
 * checking buttons, labels, saved PlayerPrefs keys, currency and vibrations. Shop() and Up() seed
 * PlayerPrefs before building their scene, so any key a test sets first is what the components
 * read when they start. Shop fills ft, shop, it, sw and gc for the shop tests, and Up fills pops
 * and um for the upgrade tests. Code and Ban reduce each item or popup to one letter, so a whole
 * row of states is compared as one short string.
 */
using System.Linq;
using MoreMountains.NiceVibrations;
using Obdatec;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : EngineTest
{
    /// <summary>
    /// Set by Wb in both Shop and Up; Float reads the message shown under it.
    /// </summary>
    UIFloatText ft;
    SHR_ShopManager shop;
    SHR_ShopItem[] it;
    SkinSwitcher sw;
    GameControlleur gc;
    GameObject title, panel;
    UpgradeManager um;
    UpgradePopup[] pops;

    /// <summary>
    /// Reads the same key the tests seed, so it shows the balance after purchases.
    /// </summary>
    static int Bank => PlayerPrefs.GetInt("TotalCurrencyKey");
    /// <summary>
    /// Returns null when no Text exists under the float text; inactive children are searched too.
    /// Tests treat null as "no message was shown".
    /// </summary>
    string Float() => ft.GetComponentInChildren<Text>(true)?.text;

    void Wb(bool pingCe = false)
    {
        // The channel flag must be set inside Add's setup callback, before the scene starts, for
        // the shop to see it.
        Add<WBChannel>("ch", c => c.isPingCe = pingCe);
        ft = AddWb().floatText;
    }

    // Items: i0 unlocked by default from level 2, i1 for money from level 1 (its button shows Flash's first skin), i2 by video from level 3.
    void Shop(int level = 0, bool ua = false, bool pingCe = false)
    {
        // The level argument is stored one higher, so Shop() writes 1 and Shop(3) writes 4.
        PlayerPrefs.SetInt("Key_GlobalLevel", level + 1);
        Scene(() =>
        {
            Wb(pingCe);
            Add<LevelManager>("lm", l => { l.levelHolder = new() { Add<Level>("L").gameObject }; l._bonusLevel = Obj("B"); });
            title = Obj("title");
            panel = Obj("panel");
            // The title screen goes in panel slot 0 and the shop panel in slot 5; the ShowShop
            // test checks that opening the shop switches between exactly these two.
            Add<UIController>("ui", u => { u.panels[0] = title; u.panels[5] = panel; });
            gc = Add<GameControlleur>("gc");
            sw = Add<SkinSwitcher>("Flash", s => { s._vanillaSkin = Obj("v", s.gameObject); s._firstSkin = Obj("f", s.gameObject); s._secondSkin = Obj("s", s.gameObject); });
            // The shop is parented under panel, so its active state follows the panel's.
            shop = Add<SHR_ShopManager>("shop", s => { s.UA = ua; s.FlashSwitcher = sw; }, panel);
            var cat = Add<SHR_Itemcategory>("cat", c => c.save = "cat", shop.gameObject);
            // Each tuple is (unlockLevel, IsUnlockedByDefault, isUnlockableWithMoney). The index n
            // is both the name suffix and itemindex.
            it = new[] { (2, true, true), (1, false, true), (3, false, false) }.Select((d, n) => Add<SHR_ShopItem>("i" + n, i =>
            {
                i.category = cat; i.itemindex = n; i.unlockLevel = d.Item1; i.IsUnlockedByDefault = d.Item2; i.isUnlockableWithMoney = d.Item3;
                i._equipButton = Obj("e", i.gameObject);
                i._equipButton.AddComponent<Button>();
                i.EquipButtonImage = i._equipButton.AddComponent<Image>();
                i._BuyButtonMoney = Obj("m", i.gameObject); i._BuyButtonRewarded = Obj("r", i.gameObject); i._lockPannel = Obj("k", i.gameObject);
                i.unlockText = Add<Text>("u", null, i.gameObject); i.equipText = Add<Text>("q", null, i.gameObject);
                i.outline = i.gameObject.AddComponent<Outline>();
            }, cat.gameObject)).ToArray();
            // Only it[1]'s equip button is wired to the first Flash skin, which BuyCosts300 checks
            // through sw._firstSkin.
            it[1]._equipButton.GetComponent<Button>().onClick.AddListener(shop.FlashFirstSkin);
            // The category and the shop share one list, so both see the same three items in the
            // same order.
            cat._items = shop.AllShopItems = it.ToList();
            shop.itemCategories.Add(cat);
        });
    }

    /// <summary>
    /// Checks run in order equip, money, video, unlock text, none, so an item showing several
    /// objects reports the first. For example, an owned item reports "E" whatever else is active.
    /// </summary>
    static string Code(SHR_ShopItem i) => i._equipButton.activeSelf ? "E" : i._BuyButtonMoney.activeSelf ? "M" : i._BuyButtonRewarded.activeSelf ? "V" : i.unlockText.gameObject.activeSelf ? "L" : "N";

    [Fact]
    public void ShowShopShowsShopAloneAndEquipsSavedItem()
    {
        // Saved category value 1 picks item index 1 as equipped; the i1AAZ key marks that item as
        // owned.
        PlayerPrefs.SetInt("cat", 1);
        PlayerPrefs.SetInt("i1AAZ", 1);
        Shop();
        Assert.False(panel.activeSelf);
        gc.ShowShop();
        Assert.True(panel.activeSelf);
        Assert.False(title.activeSelf);
        // At stored level 1, i0 (unlockLevel 2) and i2 (unlockLevel 3) are still locked and show
        // their unlock text, while owned i1 shows its equip button.
        Assert.Equal("LEL", string.Concat(it.Select(Code)));
        Assert.Equal("已装备", it[1].equipText.text);
        // The label shows 3 for an unlockLevel of 2, the same one-step offset that Shop applies to
        // Key_GlobalLevel.
        Assert.Equal("第3关\n解锁", it[0].unlockText.text);
    }

    [Theory]
    [InlineData(0, false, false, true, "LLL")]
    [InlineData(3, false, false, true, "EMV")]
    [InlineData(3, false, false, false, "EMN")]
    [InlineData(0, false, true, true, "EEE")]
    [InlineData(0, true, true, true, "ELL")]
    public void ItemUnlockAndButtonsFollowLevelModeAndAd(int level, bool ua, bool pingCe, bool ad, string codes)
    {
        // Traced rows: level 0 locks everything; at level 3, i0 is unlocked by default, i1 offers
        // money and i2 offers video only if the ad is ready. pingCe alone unlocks all three, but
        // with ua also set only i0 is unlocked.
        Shop(level, ua, pingCe);
        // Ad readiness is changed after the scene is built and only takes effect through the
        // UpdateAllDisplay call that follows.
        ADManager.Instance.SetAdReady("shop_mfzs", ad);
        shop.UpdateAllDisplay();
        Assert.Equal(codes, string.Concat(it.Select(Code)));
    }

    [Fact]
    public void SelectMarksAndEquipsOnlyUnlocked()
    {
        PlayerPrefs.SetInt("i1AAZ", 1);
        Shop(3);
        shop.UpdateAllDisplay();
        // i1 is selected first so that the second Select must move both the outline and the
        // equipped label over to i0.
        it[1].Select();
        it[0].Select();
        Assert.Equal(0f, it[1].outline.effectColor.a);
        Assert.Equal("装备", it[1].equipText.text);
        Assert.Equal("已装备", it[0].equipText.text);
        // i2 is locked at level 3, so selecting it outlines it but leaves its equip text empty and
        // keeps category value 0 from i0.
        it[2].Select();
        Assert.Equal(1f, it[2].outline.effectColor.a);
        Assert.Equal("", it[2].equipText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("cat"));
        // The light vibration is expected from the selections above.
        Assert.Contains("Transient:0.2:0.5", MMVibrationManager.Played);
    }

    [Theory]
    [InlineData(300)]
    [InlineData(299)]
    public void BuyCosts300ElseSaysShort(int gems)
    {
        // Exactly 300 gems is enough, so the 300 row buys and the 299 row fails.
        bool ok = gems >= 300;
        PlayerPrefs.SetInt("TotalCurrencyKey", gems);
        Shop(3);
        it[1].Select();
        // TryBuy acts on the item chosen by Select just before it.
        shop.TryBuy();
        // A successful buy spends all 300; a failed one leaves the balance untouched.
        Assert.Equal(ok ? 0 : gems, Bank);
        Assert.Equal(ok, PlayerPrefs.GetInt("i1AAZ") == 1);
        Assert.Equal(ok ? "已装备" : "", it[1].equipText.text);
        // The outline stays on i1 whether or not the buy succeeds.
        Assert.Equal(1f, it[1].outline.effectColor.a);
        Assert.Equal(ok, sw._firstSkin.activeSelf);
        // The short-of-gems message appears only on failure, along with the strong vibration
        // checked next.
        Assert.Equal(ok ? null : "钻石不足!", Float());
        Assert.Equal(!ok, MMVibrationManager.Played.Contains("Transient:0.9:0.1"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void VideoUnlocksItemElseSaysFailed(bool failed)
    {
        Shop(3);
        it[2].Select();
        // The failure flag is set after i2 is selected and before the reward is collected, because
        // CollectReward unlocks whatever item is selected.
        ADManager.Instance.SetAdFailed("shop_mfzs", failed);
        Add<RB_UnlockItem>("rb").CollectReward();
        Assert.Equal(!failed, it[2].IsUnlocked);
        Assert.Equal(failed ? "视频播放失败!" : null, Float());
    }

    [Fact]
    public void SkinSwitcherRestoresAndShopSkinButtonsNeedUnlockedSelection()
    {
        // Saved value 2 makes the switcher show the second skin when the scene starts.
        PlayerPrefs.SetInt("FlashZZZ", 2);
        Shop(3);
        Assert.True(sw._secondSkin.activeSelf);
        Assert.False(sw._vanillaSkin.activeSelf);
        // Passing false saves skin 1 but leaves the shown skin unchanged, as the next two asserts
        // check.
        sw.EquipFirstSkin(false);
        Assert.Equal(1, PlayerPrefs.GetInt("FlashZZZ"));
        Assert.True(sw._secondSkin.activeSelf);
        // At level 3, i1 is a money item that has not been bought, so FlashVanilla with it
        // selected changes neither the saved skin nor the display.
        shop.SelectNewItem(it[1]);
        shop.FlashVanilla();
        Assert.Equal(1, PlayerPrefs.GetInt("FlashZZZ"));
        shop.SelectNewItem(it[0]);
        // it[0]'s display is refreshed after it is selected; FlashVanilla then takes effect and
        // switches to the vanilla skin.
        it[0].UpdateDisplay();
        shop.FlashVanilla();
        Assert.True(sw._vanillaSkin.activeSelf);
        Assert.False(sw._secondSkin.activeSelf);
    }

    [Fact]
    public void ShopPreviewShowsOneHero()
    {
        var p = Add<ShopPreview>("p");
        string[] n = { "Flash", "Spiderman", "Hulk", "Aquaman", "Antman", "Superman", "Invisible" };
        // Each field is looked up by the lowercased hero name, so a renamed field makes GetField
        // return null and the loop fail.
        var f = n.Select(h => typeof(ShopPreview).GetField(h.ToLower())).ToArray();
        foreach (var x in f) x.SetValue(p, Obj(x.Name));
        for (int i = 0; i < 7; i++)
        {
            typeof(ShopPreview).GetMethod("Enable" + n[i]).Invoke(p, null);
            // After each Enable method, only the field at the same index may be active.
            Assert.Equal(new[] { i }, Enumerable.Range(0, 7).Where(j => ((GameObject)f[j].GetValue(p)).activeSelf));
        }
    }

    // Upgrades: pops[0] the wall (type 0), pops[1] a hero, pops[2] a hero popup locked by default; walls X2, X3, X5.
    void Up(int gems, int wall = 0)
    {
        // Both keys are written before Scene(), so the popups and walls read them when they start.
        PlayerPrefs.SetInt("TotalCurrencyKey", gems);
        PlayerPrefs.SetInt("WallUnlockKey", wall);
        Scene(() =>
        {
            Wb();
            pops = new[] { "wall", "hero", "h2" }.Select((n, k) => Add<UpgradePopup>(n, p =>
            {
                // pops[0] gets type 0 (wall); the other two get type 1.
                p.type = k > 0 ? 1 : 0;
                foreach (var b in new[] { "_classicBandeau", "_rewaBandeau", "fullObj" })
                    Set(p, b, Obj(b, p.gameObject, false));
                Set(p, "_priceText", Add<TextMeshProUGUI>("pr", null, p.gameObject));
                Set(p, "_levelText", Add<Text>("lv", null, p.gameObject));
                // Only the third popup (k == 2) starts locked; AddPopupUnlocksUpToSavedCount
                // relies on this.
                Set(p, "_isUnlockedByDefault", k < 2);
            })).ToArray();
            um = Add<UpgradeManager>("um", u =>
            {
                u._finalUpgradeText = Add<TextMeshProUGUI>("x");
                Set(u, "_upgrades", pops.ToList());
                // Three wall multipliers make two paid wall steps: X2 to X3, then X3 to X5.
                Set(u, "wallMults", new[] { 2f, 3f, 5f });
            });
        });
        // One frame lets the popups and the manager run their start-up before a test acts.
        Frames(1);
    }

    /// <summary>
    /// Precedence is full, then rewarded banner, then a red price meaning unaffordable, else a
    /// classic affordable price.
    /// </summary>
    string Ban(UpgradePopup p) => Get<GameObject>(p, "fullObj").activeSelf ? "F" : Get<GameObject>(p, "_rewaBandeau").activeSelf ? "R"
        : Get<TextMeshProUGUI>(p, "_priceText").color == Color.red ? "c" : "C";

    [Fact]
    public void HeroUpgradeChargesPriceAndKeepsLevel()
    {
        // Hero level 4 makes the hero's displayed price 100.
        PlayerPrefs.SetInt("heroupgrade", 4);
        Up(250);
        Assert.Equal("100", Get<TextMeshProUGUI>(pops[1], "_priceText").text);
        Assert.Equal("等级:4", Get<Text>(pops[1], "_levelText").text);
        pops[1].BuyUpgradeFlash();
        // 250 - 100 leaves 150; the level rises to 5 in both the saved key and the label.
        Assert.Equal(150, Bank);
        Assert.Equal(2, um.GetTotalUpgrade());
        Assert.Equal(5, PlayerPrefs.GetInt("heroupgrade"));
        Assert.Equal("等级:5", Get<Text>(pops[1], "_levelText").text);
        // The wall popup shows 200 at this point, the price WallUpgradeOpensNextWallUntilLast pays
        // for its second step.
        Assert.Equal("200", Get<TextMeshProUGUI>(pops[0], "_priceText").text);
    }

    [Fact]
    public void HeroUpgradeAfterGemsDropSinceDisplayKeepsLevel()
    {
        Up(100);
        CurrencyManager.Instance.RemoveCurrency(50); // no display refresh: the popup still shows it can buy
        pops[1].BuyUpgradeFlash();
        // 100 - 50 leaves 50, below the price of 100, so the buy is refused: the level stays 1 and
        // the short message shows.
        Assert.Equal((50, "等级:1", "钻石不足!"), (Bank, Get<Text>(pops[1], "_levelText").text, Float()));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ShortOfGemsUpgradeIsFreeOnlyWithoutMoney(bool money)
    {
        Up(50);
        // With 50 gems, the money path refuses the upgrade, but the non-money path grants it free
        // and still charges nothing.
        um.BuyUpgradeHulk(money);
        Assert.Equal(50, Bank);
        Assert.Equal(money ? 1 : 2, um.GetTotalUpgrade());
    }

    [Fact]
    public void WallUpgradeOpensNextWallUntilLast()
    {
        Up(300);
        DestroyableWall w = null;
        Scene(() => w = Add<DestroyableWall>("w", d =>
        {
            d.gameObject.AddComponent<Renderer>();
            foreach (var f in new[] { "_text", "_destroyedModel", "_lockedWall" })
                Set(d, f, Obj(f, d.gameObject));
            // A multiplier of 3 matches wallMults[1], so this wall should open once the wall level
            // reaches X3.
            Set(d, "_currencyMultiplicator", 3f);
        }));
        Frames(1);
        Assert.True(w.isLocked);
        // The first step costs 100 (300 to 200) and unlocks the X3 wall.
        pops[0].BuyUpgradeWall();
        Assert.False(w.isLocked);
        Assert.Equal("X3", um._finalUpgradeText.text);
        Assert.Equal(200, Bank);
        pops[0].BuyUpgradeWall();
        Assert.Equal("X5", um._finalUpgradeText.text);
        // After two paid steps (100 + 200) the balance is 0, and a third call only shows the
        // max-level message.
        pops[0].BuyUpgradeWall();
        Assert.Equal("已满级!", Float());
        Assert.Equal(0, Bank);
    }

    [Theory]
    [InlineData(100, 0, "", "CC")]
    [InlineData(0, 0, "", "RR")]
    [InlineData(0, 0, "skin_mfzs", "Rc")]
    [InlineData(0, 0, "buff_mfzs", "cR")]
    [InlineData(100, 2, "", "FC")]
    [InlineData(0, 2, "", "FR")]
    public void PopupBannerFollowsGemsWallAndAd(int gems, int wall, string unready, string ban)
    {
        // An empty key marks no real ad as unready. buff_mfzs feeds the wall popup and skin_mfzs
        // the hero popup, so each unready ad turns only its own popup's banner into a red price.
        ADManager.Instance.SetAdReady(unready, false);
        Up(gems, wall);
        // Rows with wall 2 are already at the last multiplier, so the wall popup shows its full
        // state.
        Assert.Equal(ban, Ban(pops[0]) + Ban(pops[1]));
    }

    [Theory]
    [InlineData(0, true, false, null)]
    [InlineData(0, true, true, "视频播放失败!")]
    [InlineData(0, false, false, "钻石不足!")]
    [InlineData(1, true, false, null)]
    [InlineData(1, true, true, "视频播放失败!")]
    [InlineData(1, false, false, "钻石不足!")]
    public void PopupShortOfGemsOffersVideo(int k, bool ready, bool failed, string text)
    {
        // The wall popup (k 0) uses the buff ad and the hero popup uses the skin ad.
        string ad = k == 0 ? "buff_mfzs" : "skin_mfzs";
        ADManager.Instance.SetAdReady(ad, ready);
        ADManager.Instance.SetAdFailed(ad, failed);
        Up(0);
        if (k == 0) pops[0].BuyUpgradeWall(); else pops[1].BuyUpgradeFlash();
        Assert.Equal(text, Float());
        // A watched video grants one free step, which raises the total from 1 to 2; a failed or
        // unready video leaves it at 1.
        Assert.Equal(text == null ? 2 : 1, um.GetTotalUpgrade());
        Assert.Equal(text == null ? (k == 0 ? "X3" : "等级:2") : (k == 0 ? "X2" : "等级:1"), k == 0 ? um._finalUpgradeText.text : Get<Text>(pops[1], "_levelText").text);
    }

    [Fact]
    public void AddPopupUnlocksUpToSavedCount()
    {
        // A saved count of 2 keeps the third popup locked at start; AddPopup unlocks it and stores
        // 3.
        PlayerPrefs.SetInt("UpgradeNumberKey", 2);
        Up(0);
        Assert.False(pops[2].IsUnlocked);
        um.AddPopup();
        Assert.True(pops[2].IsUnlocked);
        Assert.Equal(3, PlayerPrefs.GetInt("UpgradeNumberKey"));
    }
}
