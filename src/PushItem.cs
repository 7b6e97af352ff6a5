/*
 * Shows one promoted entry from XyxManager's list for pushKey, either as an image in a RawImage or
 * as a video in a MediaPlayer. OnClick does the main work: when asked it reports a click on the
 * held entry, hands that entry back to the manager, takes the next enabled one, and loads its file
 * from the persistent-data cache or downloads and caches it. bindObj stays at zero scale until the
 * file is loaded and the item is visible. Update reloads when the manager's active flag is set
 * and, for videos, after loopTime visible seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Obdatec;
using Obdatec.Extend;

public class PushItem : MonoBehaviour
{
    /// <summary>
    /// Key passed with every manager call, selecting which list entries are taken from and returned
    /// to.
    /// </summary>
    public string pushKey = "adlist";
    /// <summary>
    /// -1 means no entry is held, so OnClick neither reports a click nor returns an index to the
    /// manager.
    /// </summary>
    int dataIndex = -1;
    /// <summary>
    /// Scale captured once in Init; SetVisible restores it to show bindObj, and zero scale hides
    /// it.
    /// </summary>
    Vector3 showScaleV3 = Vector3.one;

    /// <summary>
    /// Visible heartbeat seconds before a video entry is replaced; with 15, a video rotates after
    /// 15 visible seconds.
    /// </summary>
    [SerializeField]
    int loopTime = 15;
    /// <summary>
    /// Counts frames while the manager's active flag is set; it is reset when the reload fires, so
    /// each time the flag is set the reload comes two frames later.
    /// </summary>
    private int reloopTime = 2;
    private XYXFileType fileType = XYXFileType.Image;

    public MediaPlayer mediaPlayer;
    public GameObject bindObj;
    public RawImage iconRawImage;

    private NativeListItem xyxItem;
    private int cLoopTime;

    private bool isVisible = true;
    private bool isLoaded = false;
    private bool isInited = false;
    /// <summary>
    /// Accumulates Time.unscaledDeltaTime, so heartbeats keep one-second pacing even when timeScale
    /// is changed or zero.
    /// </summary>
    private float unscaledTime;

    public string videoCachePath { get { return Application.persistentDataPath + "/VideoCache/"; } }
    public string imageCachePath { get { return Application.persistentDataPath + "/ImageCache/"; } }
    private enum XYXFileType
    {
        Video,
        Image
    }

    delegate void HandleFinishDownload(UnityWebRequest request);
    void Awake() { Init(); }
    public void OnEnable()
    {
        SetVisible(true);
    }
    public void OnDisable()
    {
        SetVisible(false);
    }
    private void Init()
    {
        // The guard lets both Awake and SetVisible call Init while the scale is captured only
        // once, before OnClick first sets it to zero.
        if (isInited) { return; }
        isInited = true;
        showScaleV3 = this.bindObj.transform.localScale;
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("PushItem Start~~~~~~~~~~");
        if (!Directory.Exists(videoCachePath))
        {
            Directory.CreateDirectory(videoCachePath);
        }
        if (!Directory.Exists(imageCachePath))
        {
            Directory.CreateDirectory(imageCachePath);
        }
        // dataIndex is still -1 here, so this call only takes and loads the first enabled entry.
        OnClick();

        mediaPlayer.Events.AddListener(OnMediaPlayerEvent);
    }

    public void OnMediaPlayerEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.FirstFrameReady:
                Debug.Log("OnMediaPlayerEvent Started");
                // isLoaded is set as soon as a video is opened, so calling SetVisible here brings
                // bindObj to full scale once a frame is ready.
                if (isVisible)
                {
                    SetVisible(isVisible);
                }
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                Debug.Log("OnMediaPlayerEvent FinishedPlaying");
                break;
        }
    }

    private XYXFileType GetFileType(NativeListItem item)
    {
        // Only a renderType of "icon", in any letter case, is an image; every other value is
        // treated as video.
        if (item.renderType.ToLower().Equals("icon"))
        {
            return XYXFileType.Image;
        }
        return XYXFileType.Video;
    }

    IEnumerator DownLoad(string url, XYXFileType fileType, HandleFinishDownload finishFun)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.timeout = 30;
        if (fileType == XYXFileType.Image)
        {
            request.downloadHandler = new DownloadHandlerTexture();
        }
        yield return request.SendWebRequest();
        // On failure the callback is skipped, so isLoaded stays false and bindObj stays at zero
        // scale.
        if (request.isHttpError || request.isNetworkError)
        {
            Debug.Log("download error  =>   " + request.error);
        }
        else
        {
            if (finishFun != null)
            {
                finishFun(request);
            }
        }
        // Disposed after the callback returns, so callbacks must take the texture or bytes they
        // need before returning.
        request.Dispose();
    }

    private string SaveImageCache(string url, byte[] data)
    {
        // The file name comes from the URL's hash code and must match the path OnClick checks for
        // the same URL.
        string path = imageCachePath + url.GetHashCode() + ".png";
        File.WriteAllBytes(path, data);
        return path;
    }

    private string SaveVideoCache(string url, byte[] data)
    {
        if (data.Length == 0)
        {
            Debug.LogError("SaveVideoCache:data length is 0");
        }
        string path = videoCachePath + url.GetHashCode() + ".mp4";
        File.WriteAllBytes(path, data);
        return path;
    }

    public void OnClick()
    {
        OnClick(true);
    }

    public void OnClick(bool isHandleClick)
    {
        Debug.Log("OnClick " + isHandleClick);
        cLoopTime = 0;

        if (dataIndex >= 0)
        {
            if (isHandleClick)
            {
                HandleClick();
            }
            // The held index is returned before the next one is requested.
            MonoSingleton<XyxManager, XyxBase>.Instance.PushToEnablePushData(dataIndex, pushKey);
        }

        int _index = MonoSingleton<XyxManager, XyxBase>.Instance.GetEnablePushIndex(pushKey);

        if (_index < 0)
        {
            // With no enabled entry, the whole item is hidden.
            bindObj.SetActive(false);
            return;
        }
        dataIndex = _index;
        xyxItem = MonoSingleton<XyxManager, XyxBase>.Instance.GetPushData(dataIndex, pushKey);
        // Hidden and marked unloaded until the new file is ready; SetVisible shows it again once
        // isLoaded is true.
        bindObj.transform.localScale = Vector3.zero;
        isLoaded = false;
        fileType = GetFileType(xyxItem);
        mediaPlayer.enabled = fileType == XYXFileType.Video;
        iconRawImage.gameObject.SetActive(!mediaPlayer.enabled);
        // The downloads below may finish after a later call has taken another entry, so their
        // callbacks keep this entry and its type.
        NativeListItem item = xyxItem;
        XYXFileType type = fileType;
        if (fileType == XYXFileType.Video)
        {
            string path = videoCachePath + xyxItem.video.GetHashCode() + ".mp4";
            if (File.Exists(path))
            {
                Debug.Log("PushItem OnClick : " + path);
                // Cached video: isLoaded is set here, but the scale is only restored when
                // FirstFrameReady arrives.
                mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToPeristentDataFolder, path);
                MonoSingleton<XyxManager, XyxBase>.Instance.XyxAdClickExposure(false, xyxItem.id);
                isLoaded = true;
                return;
            }
        }
        else if (fileType == XYXFileType.Image)
        {
            string path = imageCachePath + xyxItem.icon.GetHashCode() + ".png";
            if (File.Exists(path))
            {
                Debug.Log("PushItem OnClick : " + path);
                // A cached image is read back through DownLoad with a file URL, so it is decoded
                // by the same texture handler as a remote image.
                StartCoroutine(DownLoad("file:///" + path, fileType, (UnityWebRequest w) =>
                {
                    this.iconRawImage.texture = DownloadHandlerTexture.GetContent(w);

                    MonoSingleton<XyxManager, XyxBase>.Instance.XyxAdClickExposure(false, item.id);
                    isLoaded = true;
                    if (isVisible)
                    {
                        SetVisible(isVisible);
                    }
                }));
                return;
            }
        }
        string url = "";
        if (fileType == XYXFileType.Video)
        {
            url = xyxItem.video;
        }
        else
        {
            url = xyxItem.icon;
        }
        // Not cached: downloads from the remote URL, saves the bytes under the hashed name, then
        // shows the result; the exposure is reported only after a successful download.
        StartCoroutine(DownLoad(url, fileType, (UnityWebRequest w) =>
        {
            Debug.Log("PushItem OnClick22 : " + url);
            if (type == XYXFileType.Video)
            {
                string filePath = SaveVideoCache(url, w.downloadHandler.data);
                mediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToPeristentDataFolder, filePath);
                isLoaded = true;
            }
            else if (type == XYXFileType.Image)
            {
                this.iconRawImage.texture = DownloadHandlerTexture.GetContent(w);
                SaveImageCache(url, w.downloadHandler.data);
                isLoaded = true;
                if (isVisible)
                {
                    SetVisible(isVisible);
                }
            }
            MonoSingleton<XyxManager, XyxBase>.Instance.XyxAdClickExposure(false, item.id);
        }));
    }

    private void HandleClick()
    {
        Debug.Log("handleClick : " + dataIndex);
        MonoSingleton<XyxManager, XyxBase>.Instance.handleClick(xyxItem);
    }

    // Update is called once per frame
    void Update()
    {
        if (MonoSingleton<XyxManager, XyxBase>.Instance &&
            MonoSingleton<XyxManager, XyxBase>.Instance.getIsActive())
        {
            Debug.Log("reloopTime1 = " + reloopTime);
            reloopTime--;
            if (reloopTime == 0)
            {
                Debug.Log("reloopTime2 = " + reloopTime);
                reloopTime = 2;
                MonoSingleton<XyxManager, XyxBase>.Instance.setIsActive(false);
                OnClick(false);
            }
        }
        unscaledTime += Time.unscaledDeltaTime;
        if (unscaledTime >= 1)
        {
            HeatBeat();
            // Reset to 0 rather than reduced by 1, so any excess beyond one second, e.g. 0.02 s,
            // is dropped.
            unscaledTime = 0;
        }
    }

    void OnDestroy()
    {
        // Returns the held index to the manager only if the manager instance still exists.
        if (dataIndex >= 0 && MonoSingleton<XyxManager, XyxBase>.Instance)
        {
            MonoSingleton<XyxManager, XyxBase>.Instance.PushToEnablePushData(dataIndex, pushKey);
        }
    }

    void OnApplicationQuit()
    {
        // Clearing dataIndex on quit makes the later OnDestroy skip returning the index while the
        // application shuts down.
        dataIndex = -1;
    }


    private void HeatBeat()
    {
        if (!isVisible)
        {
            return;
        }
        cLoopTime++;
        if (cLoopTime >= loopTime)
        {
            Loop();
        }
    }

    private void Loop()
    {
        // Image entries never rotate on this timer; for them cLoopTime keeps growing until the
        // next OnClick.
        if (fileType == XYXFileType.Video && isVisible)
        {
            OnClick(false);
        }
    }

    public void SetVisible(bool isVisible)
    {
        Debug.Log("SetVisible : " + isVisible);
        this.isVisible = isVisible;
        Init();
        // Shown at the captured scale only when both visible and loaded; any other combination
        // keeps zero scale.
        bindObj.transform.localScale = isVisible && isLoaded ? showScaleV3 : Vector3.zero;
        if (isVisible)
        {
            mediaPlayer.Play();
        }
        else
        {
            mediaPlayer.Pause();
        }
    }


}
