/*
 * Builds a race level for tests the way its inspector wires it, then offers helpers that drop
 * colliders, gems and perfect zones into it. Race creates the camera, managers, player and two
 * rivals, three hero buttons, the Level, LevelManager, HUD and GameControlleur in that order, so
 * each later object can take references to earlier ones. Runner fills every public field of
 * PlayerControlleur by reflection, then sets its speeds and layer masks. Terrain with 'B' reads
 * LevelManager.Instance, so Race must run before it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

// A race level joined as its inspector would; Water 4 and Building 8 are TagManager layers.
public abstract class RaceScene : EngineTest
{
    /// <summary>
    /// Layer numbers used both as a Box layer and as masks in Runner through 1 &lt;&lt; n; Ground 9
    /// gives the mask 512.
    /// </summary>
    protected const int Ground = 9, Wall = 10, Tunnel = 11, Enemy = 12;
    protected GameControlleur G;
    protected PlayerControlleur P;
    protected PlayerControlleur[] R;
    /// <summary>
    /// Fixed at three; Race fills indexes 0 to 2 and the LevelManager takes all three.
    /// </summary>
    protected ButtonHero[] B = new ButtonHero[3];
    protected WbUIGamePlay U;
    protected CinemachineBasicMultiChannelPerlin Noise;

    // The level's heroes fill its buttons and the runners' hero lists.
    protected void Race(params SuperHero[] heroes) => Scene(() =>
    {
        // GameControlleur later receives this camera as normalCamera, and the screen-shake tests
        // read the gain of Noise on it.
        var cam = Add<CinemachineVirtualCamera>("Cam");
        Noise = cam.gameObject.AddComponent<CinemachineBasicMultiChannelPerlin>();
        Add<UIController>("UI", u => u.panels[0] = Obj("Title"));
        Add<BuffManager>("Buff", b => b.icons = new Sprite[4]);
        var up = Add<UpgradeManager>("Up", u => Set(u, "wallMults", new float[1]));
        up._finalUpgradeText = up.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
        Set(up, "_upgrades", new List<UpgradePopup>());
        // Player at x 0 and rivals at x -3 and 3; tests that place a zone by x or check a rival's
        // distance from the origin rely on these lanes.
        P = Runner("Player", false, 0);
        R = new[] { Runner("Rival", true, -3), Runner("Rival1", true, 3) };
        for (int i = 0; i < 3; i++)
            B[i] = Add<ButtonHero>("Btn" + i, b =>
            {
                (b.playerControlleur, b.heroTxt, b._animator) = (P, b.gameObject.AddComponent<Text>(), b.gameObject.AddComponent<Animator>());
                // Each button gets one ButtonHelper per hero from Flash through InvisibleWomen, in
                // enum order, all parented to the button.
                for (var h = SuperHero.Flash; h <= SuperHero.InvisibleWomen; h++)
                    b.buttonHelpers.Add(Add<ButtonHelper>("H", x => x.superHero = h, b.gameObject));
            });
        // Pads with three default SuperHero values so hs[0], hs[1] and hs[2] exist for any count:
        // Race(Hulk) gives {Hulk, default, default, default} and differentHeros 1. Heroes past the
        // third are counted but reach no button.
        var hs = heroes.Concat(new SuperHero[3]).ToArray();
        var lv = Add<Level>("Level", l => (l.differentHeros, l.heroButton1, l.heroButton2, l.heroButton3) = (heroes.Length, hs[0], hs[1], hs[2]));
        Add<LevelManager>("LM", m => (m.levelHolder, m._bonusLevel, m.playerControlleur, m.buttonHero1, m.buttonHero2, m.buttonHero3, m.IAControlleur, m.IAControlleur1) =
            (new List<GameObject> { lv.gameObject }, Obj("Bonus"), P, B[0], B[1], B[2], R[0], R[1]));
        U = Add<WbUIGamePlay>("Hud", h => (h.player, h.buffIcon, h.fill) = (P, Obj("Btn").AddComponent<Image>(), Obj("Fill").AddComponent<Image>()));
        (U.buffBtn, U.fillObj) = (U.buffIcon.gameObject, U.fill.gameObject);
        // Created last with gameStart true, so runners move from the first frame unless a test
        // clears it.
        G = Add<GameControlleur>("GC", g => (g.normalCamera, g.currentLevelStartScreen, g.tutoImg, g.player, g.IA, g.gameStart) =
            (cam, g.gameObject.AddComponent<Text>(), Obj("TutoImg"), P, R, true));
    });

    // A child per object/component field; each hero's switcher holds three skins with animators.
    PlayerControlleur Runner(string name, bool ia, float x)
    {
        var p = Add<PlayerControlleur>(name);
        GameObject go = p.gameObject;
        go.tag = "Player";
        go.transform.position = new Vector3(x, 0, 0);
        // Every public field of PlayerControlleur is given a fresh object of its type, so no field
        // is left null when the controller runs.
        FieldInfo[] fs = typeof(PlayerControlleur).GetFields();
        foreach (FieldInfo f in fs)
        {
            System.Type t = f.FieldType;
            // A GameObject field gets a child named after the field and a Transform field that
            // child's transform. The SkinSwitcher branch must come before the general Component
            // branch, since a SkinSwitcher is also a Component.
            if (t == typeof(GameObject))
                f.SetValue(p, Obj(f.Name, go));
            else if (t == typeof(Transform))
                f.SetValue(p, Obj(f.Name, go).transform);
            else if (t == typeof(SkinSwitcher))
            {
                // Strips "SkinSwitcher" from the field name to get the hero key h, which also
                // names the switcher object; RaceTests compares these names with lowercase hero
                // names.
                string h = f.Name.Replace("SkinSwitcher", "");
                var s = Add<SkinSwitcher>(h, null, go);
                GameObject Skin(string k)
                {
                    var a = Obj(k, s.gameObject).AddComponent<Animator>();
                    // Stores the new animator in the field whose lowercased name contains h and
                    // ends with k; First throws if no field matches.
                    fs.First(v => v.Name.ToLower().Contains(h) && v.Name.EndsWith(k)).SetValue(p, a);
                    return a.gameObject;
                }
                (s._vanillaSkin, s._firstSkin, s._secondSkin) = (Skin("Vanilla"), Skin("Skin1"), Skin("Skin2"));
                f.SetValue(p, s);
            }
            else if (t.IsSubclassOf(typeof(Component)))
                f.SetValue(p, Obj(f.Name, go).AddComponent(t));
        }
        // Needs _follower, which the loop filled as a component field; the three height transforms
        // share one object.
        p._follower._groundHeight = p._follower._waterHeight = p._follower._aquamanHeight = Obj("Heights").transform;
        p._rb = go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        (p._gemModel = Gem(0, go).gameObject).SetActive(false);
        // Zero scale hides the perfect feedback until a perfect switch grows it.
        p._perfectFeedback.transform.localScale = Vector3.zero;
        // The speeds that follow are what the speed tests scale: speedRunning 10 over 0.2 s is 2
        // units. Building is masked as 1 << 8 = 256 and water as 1 << 4 = 16.
        p.isIA = ia;
        (p.speedRunning, p.speedRunningTunnel, p.speedSwiming, p.speedCliming, p.speedFlying, p.speedDetectionByEnnemy) = (10, 4, 6, 5, 15, 3);
        (p.distanceDetectionBuilding, p.distanceDetectionWall, p.distanceDetectionGround, p.distanceDetectionWater) = (3, 3, 5, 5);
        (p.layerBuilding, p.layerGround, p.layerWater, p.layerWall, p.layerTunel, p.layerEnnemy) = (1 << 8, 1 << Ground, 1 << 4, 1 << Wall, 1 << Tunnel, 1 << Enemy);
        return p;
    }

    /// <summary>
    /// A gem at (0, 0, z) with a trigger collider, a Renderer and a child particle system as its
    /// pickup effect; given a parent it serves as the runner's hidden gem model.
    /// </summary>
    protected static RN_PickableGem Gem(float z, GameObject parent = null)
    {
        var g = Add<RN_PickableGem>("Gem", c => Set(c, "_onPickupFX", Add<ParticleSystem>("Fx", null, c.gameObject)), parent);
        Set(g, "_renderer", g.gameObject.AddComponent<Renderer>());
        g.transform.position = new Vector3(0, 0, z);
        g.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        return g;
    }

    /// <summary>
    /// The collider defaults to 20 wide, 1 high and 400 long around (0, y, z): at y -.5 it spans -1
    /// to 0, so its top is at the runner's feet, and z runs from -200 to 200.
    /// </summary>
    protected static GameObject Box(int layer, float y, float z, float sy = 1, float sz = 400, float sx = 20)
    {
        var b = Obj("Box");
        b.layer = layer;
        b.transform.position = new Vector3(0, y, z);
        b.AddComponent<BoxCollider>().size = new Vector3(sx, sy, sz);
        return b;
    }

    // Face or Wall ahead, Tunnel or Enemy overhead, Roof, wAter, Ground (B: in a bonus level).
    protected static void Terrain(string kinds)
    {
        // One box per character. 'G' and any unlisted character fall to default and lay ground;
        // 'B' first marks the level as bonus, then also lays ground. An empty string adds nothing,
        // leaving the runner over no surface.
        foreach (char c in kinds)
            switch (c)
            {
                // A building face 10 high and 2 deep, 2 units ahead.
                case 'F': Box(8, 0, 2, 10, 2); break;
                case 'T': Box(Tunnel, 2, 0, 1, 4); break;
                case 'E': Box(Enemy, 2, 1, 1, 4); break;
                case 'W': Box(Wall, .5f, 2, 1, 2); break;
                // A building box whose top is at -.1, lying under the runner in place of ground.
                case 'R': Box(8, -.6f, 2); break;
                case 'A': Box(4, -.5f, 0); break;
                case 'B': LevelManager.Instance.isBonusLevel = true; goto default;
                default: Box(Ground, -.5f, 0); break;
            }
    }

    /// <summary>
    /// The animator of the hero on show: the first in allAnimator that is active and enabled.
    /// </summary>
    protected static Animator Anim(PlayerControlleur p) => p.allAnimator.Find(a => a.isActiveAndEnabled);

    /// <summary>
    /// A 4 by 4 trigger on layer 0 at z whose PerfectZone names h; switching to h inside it is the
    /// perfect case the tests check.
    /// </summary>
    protected static void Perfect(SuperHero h, float z)
    {
        var b = Box(0, 0, z, 4, 4);
        b.GetComponent<Collider>().isTrigger = true;
        Set(b.AddComponent<PerfectZone>(), "_superHeroToSwitchTo", h);
    }
}
