/*
 * Panel shown before a round that offers one random buff: on enable it rolls a buff, shows its
 * icon, text and preview clip, and decides whether claiming it costs a rewarded video. Claiming
 * grants the buff through BuffManager and starts the game; giving up starts the game without it.
 * The clip and delayed give-up coroutines stop whenever the panel is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class WbBuffPanel : MonoBehaviour
{
    public GameObject giveUpBtn;
    public GameObject videoIcon;
    public Text buffDesc;
    public Image buffIcon;
    public VideoClip speedUpClip;
    public VideoClip vertigoClip;
    public VideoClip autoChangeClip;
    public VideoPlayer videoPlayer;
    public RawImage videoImg;

    buffType buff;

    private void OnEnable()
    {
        // The int overload of Random.Range excludes its upper bound, so this yields 1, 2 or 3,
        // cast to buffType.
        buff = (buffType)Random.Range(1, 4);
        buffIcon.sprite = BuffManager.instance.GetBuffIcon(buff);
        buffDesc.text = GetBuffDesc();
        // Past level 3 the buff costs a rewarded video and the give-up button appears after 2.5
        // unscaled seconds; at level 3 or below the give-up button stays hidden.
        if (MonoBehaviourSingleton <LevelManager>.Instance.CurrentLevelIndex > 3)
        {
            videoIcon.SetActive(true);
            giveUpBtn.SetActive(false);
            StartCoroutine(DelayShowGiveUp());
        }
        else
        {
            videoIcon.SetActive(false);
            giveUpBtn.SetActive(false);
        }
        videoPlayer.playOnAwake = false;
        StartCoroutine(PlayVideo());
    }
    IEnumerator PlayVideo()
    {
        videoPlayer.source = VideoSource.VideoClip;
        // Audio output is switched off, so the preview plays silently.
        videoPlayer.audioOutputMode = VideoAudioOutputMode.None;
        videoPlayer.clip = GetClip();
        videoPlayer.Prepare();
        // Polls once per frame and reads the texture only after Prepare has completed.
        while (!videoPlayer.isPrepared)
        {
            yield return null;
        }
        videoImg.texture = videoPlayer.texture;
        videoPlayer.Play();

        while (videoPlayer.isPlaying)
        {
            yield return null;
        }
    }
    
    private void OnDisable()
    {
        // Stops PlayVideo and DelayShowGiveUp, so reopening the panel restarts both from the
        // beginning.
        StopAllCoroutines();
    }
    IEnumerator DelayShowGiveUp()
    {
        yield return new WaitForSecondsRealtime(2.5f);
        giveUpBtn.SetActive(true);
    }
    public void OnGetBtn()
    {
        if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelIndex > 3)
        {
            WBManager.Instance.ShowRewardVideo(WbVideoStr.gift_mfzs, (val) =>
            {
                // On a failed video only a message is shown; the panel stays open and no buff is
                // granted.
                if (val)
                {
                    //玩家获得道具
                    BuffManager.instance.ReceiveBuff(buff);
                    WBManager.Instance.ShowFloatText("获得新道具!");
                    BeginGame();
                }
                else
                {
                    WBManager.Instance.ShowFloatText("视频播放失败!");
                }
            });
            return;
        }
        //玩家获得道具
        BuffManager.instance.ReceiveBuff(buff);
        WBManager.Instance.ShowFloatText("获得新道具!");
        BeginGame();
    }
    public void OnGiveUpBtn()
    {
        BeginGame();
    }
    void BeginGame()
    {
        GameManager.Instance.StartSession();
        MonoBehaviourSingleton<GameControlleur>.Instance.gameStart = true;
    }
    VideoClip GetClip()
    {
        // Falls back to speedUpClip for any buff value not matched below.
        VideoClip c = speedUpClip;
        switch(buff)
        {
            case buffType.speedUp:
                c = speedUpClip;
                break;
            case buffType.vertigo:
                c = vertigoClip;
                break;
            case buffType.autoChange:
                c = autoChangeClip;
                break;
        }
        return c;
    }
    string GetBuffDesc()
    {
        // Unmatched buff values get an empty description.
        string str = "";
        switch (buff)
        {
            case buffType.speedUp:
                str = "所有超人移动速度加快20%";
                break;
            case buffType.vertigo:
                str = "对手眩晕5秒，停止移动";
                break;
            case buffType.autoChange:
                str = "5秒内超人会自动切换";
                break;
        }
        return str;
    }
}
