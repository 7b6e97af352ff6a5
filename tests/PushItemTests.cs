/*
 * Tests the PushItem tile against the XyxManager singleton. Tile queues entries in the adlist list
 * and builds a tile with a bound object, a media player and a raw image; the tile then takes an
 * entry, loads its icon or video and reports exposures and clicks back to the manager. Media comes
 * from files the tests write, reached by file URLs, and cache files are named by the cache folder,
 * url.GetHashCode() and the extension. Until polls frames with short sleeps because the file reads
 * finish outside the frame loop.
 */
using System;
using System.IO;
using System.Threading;
using Obdatec;
using Obdatec.Extend;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;

// PushItem with the XyxManager stand-in. Downloads only read files the test writes (file:// URLs).
public class PushItemTests : EngineTest
{
    static XyxManager X => MonoSingleton<XyxManager, XyxBase>.Instance;
    const string Missing = "file:///nowhere/none";

    static PushItem Tile(string type, string url, int entries = 1)
    {
        for (int i = 0; i < entries; i++)
            X.AddEntry("adlist", new NativeListItem { id = "AB"[i] + "", renderType = type, icon = url, video = url });
        PushItem p = null;
        Scene(() =>
        {
            GameObject b = Obj("Bind");
            p = Add<PushItem>("Push", t => { t.bindObj = b; t.mediaPlayer = b.AddComponent<MediaPlayer>(); t.iconRawImage = Add<RawImage>("Icon", null, b); });
        });
        return p;
    }

    // A PNG header.
    static string Png(string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var d = new byte[24];
        new byte[] { 0x89, 80, 78, 71 }.CopyTo(d, 0);
        File.WriteAllBytes(path, d);
        return path;
    }

    static void Until(Func<bool> done)
    {
        // At most 1000 frames with 5 ms sleeps, then the condition must hold.
        for (int i = 0; i < 1000 && !done(); i++) { Frames(1); Thread.Sleep(5); }
        True(done());
    }

    /// <summary>
    /// The tile counts as shown once its bound object is at full scale.
    /// </summary>
    static bool Shown(PushItem p) => p.bindObj.transform.localScale == Vector3.one;

    [Fact]
    public void TileDownloadsItsImageShowsAndCachesIt()
    {
        string url = "file://" + Png(Application.persistentDataPath + "/a.png");
        PushItem p = Tile("Icon", url);
        Until(() => X.Exposures.Count > 0);
        True(Shown(p) && p.iconRawImage.texture != null);
        // The downloaded image is cached under the URL's hash.
        True(File.Exists(p.imageCachePath + url.GetHashCode() + ".png"));
        Equal(new[] { "A" }, X.Exposures);
    }

    [Fact]
    public void DownloadEndingAfterTheNextEntryIsTakenKeepsItsOwnEntry()
    {
        string url = "file://" + Png(Application.persistentDataPath + "/a.png");
        PushItem p = Tile("icon", url);
        X.AddEntry("adlist", new NativeListItem { id = "B", renderType = "video", video = url });
        p.OnClick(false); // A's image download starts; Start then takes B, a video, before it ends
        Until(() => X.Exposures.Count == 2);
        Contains("A", X.Exposures);
        True(File.Exists(p.imageCachePath + url.GetHashCode() + ".png"));
    }

    [Fact]
    public void TileHidesWithoutEntry()
    {
        // With no entry, the tile hides its bound object.
        PushItem p = Tile("icon", Missing, 0);
        Frames(1);
        False(p.bindObj.activeSelf);
    }

    [Theory, InlineData("icon", ".png"), InlineData("video", ".mp4")]
    public void CachedFileIsShownWithoutDownload(string type, string ext)
    {
        PushItem p = Tile(type, Missing);
        // The file already at the cache name is the only source, since the URL does not exist.
        string path = Png((type == "icon" ? p.imageCachePath : p.videoCachePath) + Missing.GetHashCode() + ext);
        Until(() => Shown(p));
        // An icon never opens the media player; a video opens the cached path.
        Equal(type == "icon" ? null : path, p.mediaPlayer.OpenedPath);
        Equal(type == "icon", p.iconRawImage.texture != null);
    }

    [Fact]
    public void DownloadedVideoIsCachedAndShownOnItsFirstFrame()
    {
        string url = "file://" + Png(Application.persistentDataPath + "/v.mp4");
        PushItem p = Tile("video", url);
        Until(() => p.mediaPlayer.OpenedPath != null);
        // The video is opened but the tile stays hidden until a frame later, when its first frame
        // is ready.
        False(Shown(p));
        Frames(1);
        True(Shown(p));
        Equal(p.videoCachePath + url.GetHashCode() + ".mp4", p.mediaPlayer.OpenedPath);
    }

    [Fact]
    public void ClickReportsEntryTakesNextAndDestroyHandsItBack()
    {
        PushItem p = Tile("icon", Missing, 2);
        Frames(1);
        p.OnClick();
        Equal(new[] { "A" }, X.Clicks);
        Equal(0, X.GetEnablePushIndex("adlist")); // A was handed back, B is held
        UnityEngine.Object.Destroy(p.gameObject);
        Frames(1);
        // Destroying the tile returns B as well.
        Equal(1, X.GetEnablePushIndex("adlist"));
    }

    [Fact]
    public void VideosRotateEveryLoopTimeRealSecondsWhileVisibleAndActiveFlagReloads()
    {
        PushItem p = Tile("video", Missing, 2);
        Png(p.videoCachePath + Missing.GetHashCode() + ".mp4");
        // With the time scale at 0, rotation has to run on real time; nothing rotates by 14.5 s
        // and B is shown by 15.5 s.
        Time.timeScale = 0;
        Seconds(14.5f, 0.25f);
        Single(X.Exposures);
        Seconds(1, 0.25f);
        Equal(new[] { "A", "B" }, X.Exposures);
        p.SetVisible(false);
        // A hidden tile does not rotate, even after 20 s.
        Seconds(20, 0.25f);
        Equal(2, X.Exposures.Count);
        X.setIsActive(true); // the manager's flag reloads the tile, without a click
        Frames(2);
        False(X.getIsActive());
        Equal(new[] { "A", "B", "A" }, X.Exposures);
        X.setIsActive(true); // set again later in the session: it reloads again
        Frames(2);
        False(X.getIsActive());
        Equal(4, X.Exposures.Count);
        Empty(X.Clicks);
    }
}
