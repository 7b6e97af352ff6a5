using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Base of every test: a fresh engine world with its own save folder, and helpers that build objects the way
// a scene's inspector does (fields set before Awake). Tests run one at a time: the engine's state is global.
public abstract class EngineTest : IDisposable
{
    protected readonly List<string> Logs = new List<string>();
    readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        EngineHost.Reset();
        EngineHost.LogToConsole = false;
        EngineHost.SetPersistentDataPath(dir);
        Application.logMessageReceived += (msg, stack, type) => Logs.Add(type + ": " + msg);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
    }

    // Runs build as a scene load does: Awake and OnEnable wait until every field is set.
    protected static void Scene(Action build) => EngineHost.Build(build);

    protected static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    // A component on a new object (child of parent when given), with set applied like the inspector.
    protected static T Add<T>(string name, Action<T> set = null, GameObject parent = null) where T : Component
    {
        T c = Obj(name, parent).AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    // WBManager as a scene holds it (call inside Scene): its float texts, whose template item is a CanvasGroup with
    // a Text and the Text's icon, and its other UI fields; all on root when given.
    protected static WBManager AddWb(GameObject root = null)
    {
        GameObject it = Obj("Item", root, false);
        it.AddComponent<RectTransform>(); it.AddComponent<CanvasGroup>();
        Add<Image>("Icon", null, Add<Text>("Text", null, it).gameObject);
        WBManager w = root != null ? root.AddComponent<WBManager>() : Add<WBManager>("WB");
        w.floatText = Add<UIFloatText>("Float", f => f.item = it.AddComponent<FloatTextItem>(), root);
        (w.pushItem, w.load_msg) = (Add<RectTransform>("Push", null, root), Add<RectTransform>("Msg", null, root));
        (w.quitObj, w.vivoFkObj, w.GMBtn, w.GMPanel) = (Obj("Quit", root), Obj("Fk", root), Obj("GM", root), Obj("GMP", root));
        return w;
    }

    // A script's private serialized field, set or read as the inspector does.
    protected static void Set(object o, string field, object value) => Field(o, field).SetValue(o, value);
    protected static T Get<T>(object o, string field) => (T)Field(o, field).GetValue(o);
    static FieldInfo Field(object o, string f) => o.GetType().GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    protected static void Frames(int n, float dt = 1f / 60f)
    {
        for (int i = 0; i < n; i++)
            EngineHost.Step(dt);
    }

    protected static void Seconds(float s, float dt = 1f / 60f) => Frames((int)Math.Ceiling(s / dt - 1e-4), dt);
}
