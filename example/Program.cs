// The start: does the engine's part for the game's first scene. It registers scene 0 (the loading scene) built
// from the project's classes with their fields set as the scene's inspector sets them, loads it and runs frames
// until the game asks to quit (WBManager's signature check fails here, as it must) or the frame cap is reached.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

const int FrameCap = 600;

EngineHost.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "wb-example"));
EngineHost.LogToConsole = false;
Application.logMessageReceived += (text, stack, type) =>
    Console.WriteLine("[frame " + Time.frameCount + "] " + (type == LogType.Log ? "" : type + ": ") + text
        + (type == LogType.Exception ? "\n" + stack : ""));
EngineHost.RegisterScene(0, "Loading", BuildLoadingScene);

// Like the engine's start, scene 0 is built before the first frame; a quit asked for in Awake ends the game after it.
EngineHost.LoadFirstScene(0);
int frames = EngineHost.RunUntilQuit(FrameCap);

Console.WriteLine(EngineHost.QuitRequested
    ? "Stopped: the game asked to quit (" + EngineHost.QuitReason + ") after " + frames + " frame(s)."
    : "Stopped: frame cap reached after " + frames + " frame(s), no quit request.");

static void BuildLoadingScene()
{
    // The loading screen: progress text and fill bar.
    Transform canvas = Ui("Canvas", null).transform;
    WbLoadingScene loading = canvas.gameObject.AddComponent<WbLoadingScene>();
    loading.txt = Ui("Progress", canvas).AddComponent<Text>();
    loading.fillImg = Ui("Fill", canvas).AddComponent<Image>();

    // The publisher's persistent manager with its UI, channel flags, settings and audio on one root.
    GameObject root = Ui("WBManager", null);
    WBChannel channel = root.AddComponent<WBChannel>();
    channel.isTest = false;
    channel.isPingCe = false;
    root.AddComponent<WBDataManager>();
    root.AddComponent<WBAudioManager>().InitialPoolSize = 4;
    WBManager wb = root.AddComponent<WBManager>();
    wb.pushItem = (RectTransform)Ui("PushItem", root.transform).transform;
    wb.load_msg = (RectTransform)Ui("NativeAd", root.transform).transform;
    wb.load_msg.sizeDelta = new Vector2(500, 0);
    wb.quitObj = Ui("QuitPanel", root.transform);
    wb.vivoFkObj = Ui("VivoFeedback", root.transform);
    wb.GMBtn = Ui("GMBtn", root.transform);
    wb.GMBtn.AddComponent<Button>();
    wb.GMPanel = Ui("GMPanel", root.transform);

    // Float text: the pool's template item (inactive) is a CanvasGroup with a Text whose child is the icon.
    GameObject floatText = Ui("FloatText", root.transform);
    wb.floatText = floatText.AddComponent<UIFloatText>();
    GameObject item = Ui("FloatTextItem", floatText.transform);
    item.SetActive(false);
    item.AddComponent<CanvasGroup>();
    GameObject label = Ui("Text", item.transform);
    label.AddComponent<Text>();
    Ui("Icon", label.transform).AddComponent<Image>();
    wb.floatText.item = item.AddComponent<FloatTextItem>();
}

// A UI object: a GameObject with a RectTransform under parent.
static GameObject Ui(string name, Transform parent)
{
    var go = new GameObject(name);
    go.AddComponent<RectTransform>();
    if (parent != null) go.transform.SetParent(parent, false);
    return go;
}
