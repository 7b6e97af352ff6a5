/*
 * Tests the settings panel's saved sound and vibration toggles, WBAudioManager's source pool,
 * music and pause handling, and that UserConfig.NoAds is saved as soon as it is set. Audio builds
 * a scene with a data manager and an audio manager whose pool starts with two sources.
 */
using System.Linq;
using MoreMountains.NiceVibrations;
using Obdatec;
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using U = UserConfig;

public class SettingsAudioTests : EngineTest
{
    static WBAudioManager Audio()
    {
        WBAudioManager a = null;
        Scene(() => { Add<WBDataManager>("Data"); a = Add<WBAudioManager>("Audio", x => x.InitialPoolSize = 2); });
        Frames(1);
        return a;
    }

    [Fact]
    public void SettingsPanelFollowsAndTogglesSavedSoundAndVibration()
    {
        // Sound saved off; icons read soundOpen, soundOff, virbaOn, virbaOff, so "0110" means
        // sound off and vibration on.
        PlayerPrefs.SetInt("SOUNFKEY", 0);
        WBManager w = AdsTests.Wb();
        WBAudioManager a = Audio();
        WbSettingPanel p = null;
        Scene(() => p = Add<WbSettingPanel>("Set", s =>
        {
            s.soundOpen = Obj("a"); s.soundOff = Obj("b"); s.virbaOn = Obj("c"); s.virbaOff = Obj("d");
            s.gameObject.SetActive(false);
        }));
        string Icons() => string.Concat(new[] { p.soundOpen, p.soundOff, p.virbaOn, p.virbaOff }.Select(g => g.activeSelf ? 1 : 0));
        // The push item shown before opening is hidden while the panel is open and back once it
        // closes.
        w.ShowPushItem(true);
        p.gameObject.SetActive(true);
        Equal("0110", Icons());
        False(AdsTests.On(w.pushItem));
        p.OnSound();
        // Turning sound on starts exactly one looping source.
        AudioSource music = a.loopingSources.Single();
        True(music.isPlaying);
        Equal("1010", Icons());
        AudioSource[] more = { a.PlayAudioClip("bgm"), a.PlayAudioClip("bgm"), a.PlayAudioClip("bgm", 1, 1, true) }; // two past the pool
        // Turning sound off stops the music and every source played, pooled or not.
        p.OnSound();
        False(music.isPlaying || more.Any(s => s.isPlaying));
        p.OnVirba();
        Equal("0101", Icons());
        False(MMVibrationManager.HapticsActive);
        p.OnYsBtn(); p.OnUserAgreeBtn();
        Equal(new[] { "PrivacyPolicy", "UserAgreement" }, CoreManager.Instance.OpenedPages);
        p.OnClose();
        False(p.gameObject.activeSelf);
        True(AdsTests.On(w.pushItem));
    }

    [Fact]
    public void PooledSourcePlaysAClipByNameAndReturnsWhenFinished()
    {
        WBAudioManager a = Audio();
        AudioSource s = a.PlayAudioClip("bgm", 0.5f);
        True(s.isPlaying);
        // One of the two pooled sources is in use.
        Single(a.audioSourcePool);
        Seconds(1.5f);
        Equal(2, a.audioSourcePool.Count); // InitialPoolSize
    }

    [Fact]
    public void UnknownNameOrSoundOffGivesNothing()
    {
        WBAudioManager a = Audio();
        // An unknown name gives null; with sound off a clip, a name and music all give null and
        // the pool keeps both sources.
        Null(a.PlayAudioClip("nope"));
        a.SetSound(false);
        Null(a.PlayAudioClip(Resources.Load<AudioClip>("Audio/bgm")));
        Null(a.PlayAudioClip("bgm") ?? a.PlayMusic());
        Equal(2, a.audioSourcePool.Count);
    }

    [Fact]
    public void MusicPlaysOnceUntilStopAllAudio()
    {
        WBAudioManager a = Audio();
        AudioSource m = a.PlayMusic();
        // A second PlayMusic gives null while music plays.
        Null(a.PlayMusic());
        bool called = false;
        // StopAllAudio runs the callback and lets music start again.
        a.StopAllAudio(() => called = true);
        True(called && !m.isPlaying);
        NotNull(a.PlayMusic());
    }

    [Fact]
    public void PausedSourceStaysOutOfPoolAndStoppedOneReturns()
    {
        WBAudioManager a = Audio();
        AudioSource s = a.PlayAudioClip("bgm"), loop = a.PlayAudioClip("bgm", 1, 1, true);
        a.PauseAllAudio();
        Seconds(2);
        // Paused sources stay out for 2 s; after resuming, the finished clip and the stopped loop
        // both return.
        Empty(a.audioSourcePool);
        a.ResumeAllAudio();
        True(s.isPlaying && loop.isPlaying);
        a.StopAudioSource(loop);
        Seconds(1.5f);
        Equal(2, a.audioSourcePool.Count);
    }

    [Fact]
    public void NoAdsIsSavedAtOnce()
    {
        // Starts false; the value set must survive the path reset.
        False(U.NoAds);
        U.NoAds = true;
        EngineHost.SetPersistentDataPath(Application.persistentDataPath); // drops what was not saved
        True(U.NoAds);
    }
}
