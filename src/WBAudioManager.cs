/*
 * Plays sounds through a pool of AudioSource components added to this GameObject. Clips are loaded
 * by name from Resources under "Audio/" and cached by name, including a failed load. GetSource
 * takes a source from the end of the pool, or adds a new one, and records it as playing or
 * looping. The PlayClipAndReturn coroutine then plays it, polls every half second while it plays
 * or is paused, and finally ReturnSourceToPool resets it and moves it back. openSound gates every
 * play call and is read in Start from WBDataManager, whose instance must be set by then;
 * isPlayingMusic lets PlayMusic start only once until StopAllAudio clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System;

public class WBAudioManager : MonoBehaviour
{
    public List<AudioSource> audioSourcePool = new List<AudioSource>();
    /// <summary>
    /// Holds sources taken for one-shot sounds, while looping ones go to loopingSources; stop,
    /// pause and resume walk both lists.
    /// </summary>
    public List<AudioSource> playingSources = new List<AudioSource>();
    public List<AudioSource> loopingSources = new List<AudioSource>();
    /// <summary>
    /// Holds sources paused by PauseAllAudio, so the polling in PlayClipAndReturn does not treat a
    /// paused source, whose isPlaying is false, as finished.
    /// </summary>
    private List<AudioSource> pausedStateList = new List<AudioSource>();

    public int InitialPoolSize;

    private float fadeOutDuration = 0.25f;
    private float fadeInDuration = 1f;

    private string audioPath = "Audio/";

    private Dictionary<string, AudioClip> soundCache = new Dictionary<string, AudioClip>();

    public bool openSound = true;

    public static WBAudioManager instance;

    private bool isBusyStoppingAudioSources;
    private bool isPlayingMusic;
    private bool didTouchUI;

    public enum SourceType
    {
        Music, SFX
    }

    private const float musicSourceVolume = 1;

    /// <summary>
    /// Keeps the first instance; a later copy leaves instance unchanged and is not destroyed.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        Init();
    }


    public void Init()
    {
        LoadAudioSourcePool();

        // GetSoundSetting defaults to 1, so sound starts on unless 0 was stored.
        openSound = WBDataManager.instance.GetSoundSetting() != 0;
    }

    /// <summary>
    /// Changes only the runtime switch and does not call WBDataManager.SetSound, so the stored
    /// setting is left as it was.
    /// </summary>
    public void SetSound(bool open)
    {
        openSound = open;

        if (open)
        {
            if (!isPlayingMusic)
            {
                PlayMusic();
            }
        }
        else
        {
            StopAllAudio(() => { });
        }
    }

    /// <summary>
    /// With fade-in requested, volume is set to 1 and the volume argument is not applied. Returns
    /// null when sound is off or the clip is null. Otherwise it returns the source before it
    /// starts, since playback waits in the coroutine for delay.
    /// </summary>
    public AudioSource PlayAudioClip(AudioClip clip, float volume = 1, float pitch = 1, bool isLoop = false, bool isFadeIn = false, float delay = 0f)
    {
        if (!openSound)
        {
            return null;
        }

        AudioSource source = null;
        if (clip != null)
        {
            //Check for clip, then return available source from pool.
            source = GetSource(SourceType.SFX, isLoop);
            source.loop = isLoop;
            source.clip = clip;
            source.pitch = pitch;

            //Play clip
            if (!isFadeIn)
            {
                source.volume = volume;
            }
            else
            {
                source.volume = 1f;
            }

            StartCoroutine(PlayClipAndReturn(source, delay));
        }

        return source;
    }

    public AudioSource PlayAudioClip(string clipName, float volume = 1, float pitch = 1, bool isLoop = false, bool isFadeIn = false, float delay = 0f)
    {
        if (!openSound)
        {
            return null;
        }

        AudioClip clip;
        // A missing clip is cached as null, so later calls with that name return null without
        // calling Resources.Load again.
        if (!soundCache.ContainsKey(clipName))
        {
            clip = Resources.Load<AudioClip>(audioPath + clipName);
            soundCache.Add(clipName, clip);
        }
        else
        {
            clip = soundCache[clipName];
        }

        if (clip != null)
        {
            return PlayAudioClip(clip, volume, pitch, isLoop, isFadeIn, delay);
        }

        return null;
    }

    /// <summary>
    /// Music goes through the same SFX path, so with the default isLoop true it lands in
    /// loopingSources. isPlayingMusic turns true only when the clip loads, so a missing clip does
    /// not block later calls.
    /// </summary>
    public AudioSource PlayMusic(string clipName = "bgm", float volume = 0.75f, float pitch = 1, bool isLoop = true, bool isFadeIn = false, float delay = 0f)
    {
        if (isPlayingMusic || !openSound)
        {
            return null;
        }

        AudioClip clip;
        if (!soundCache.ContainsKey(clipName))
        {
            clip = Resources.Load<AudioClip>(audioPath + clipName);
            soundCache.Add(clipName, clip);
        }
        else
        {
            clip = soundCache[clipName];
        }

        if (clip != null)
        {
            isPlayingMusic = true;
            return PlayAudioClip(clip, volume, pitch, isLoop, isFadeIn, delay);
        }

        return null;
    }

    /// <summary>
    /// The coroutine calls Play again after this call and returns the source to the pool once it
    /// stops.
    /// </summary>
    public void PlayAudioSource(AudioSource s)
    {
        if (s != null && s.clip != null)
        {
            s.Play();
            StartCoroutine(PlayClipAndReturn(s));
        }
    }

    /// <summary>
    /// Returns a tracked but unplayed source with volume 1, possibly with a null clip. Nothing here
    /// starts the return coroutine, so the source reaches the pool again only through
    /// PlayAudioSource.
    /// </summary>
    public AudioSource GetNewAudioSourceWithClip(string clipName, bool isLoop = false)
    {
        AudioClip clip;
        if (!soundCache.ContainsKey(clipName))
        {
            clip = Resources.Load<AudioClip>(audioPath + clipName);
            soundCache.Add(clipName, clip);
        }
        else
        {
            clip = soundCache[clipName];
        }

        AudioSource source = GetSource(SourceType.SFX, isLoop);
        source.loop = isLoop;
        source.clip = clip;
        source.volume = 1;
        return source;
    }

    /// <summary>
    /// Only sources in the playing or looping lists are stopped; the source stays listed until its
    /// PlayClipAndReturn loop sees it stopped and returns it.
    /// </summary>
    public void StopAudioSource(AudioSource s, float fadeDuration = 0.5f)
    {
        if (s != null && playingSources.Contains(s))
        {
            FadeOutSourceAndStop(s, fadeDuration);
            return;
        }

        if (s != null && loopingSources.Contains(s))
        {
            FadeOutSourceAndStop(s, fadeDuration);
            return;
        }
    }

    /// <summary>
    /// Clears isPlayingMusic first so PlayMusic can start again. StartCoroutine runs
    /// WaitForAllAudioToBeStopped up to its first yield at once, so the busy flag is reset and
    /// callback runs before this method returns.
    /// </summary>
    public void StopAllAudio(Action callback)
    {
        if (!isBusyStoppingAudioSources)
        {
            isBusyStoppingAudioSources = true;
            isPlayingMusic = false;

            for (int i = 0; i < playingSources.Count; i++)
            {
                FadeOutSourceAndStop(playingSources[i], fadeOutDuration);
            }

            for (int i = 0; i < loopingSources.Count; i++)
            {
                FadeOutSourceAndStop(loopingSources[i], fadeOutDuration);
            }

            //Wait for all sources to be stopped before issuing a callback.
            StartCoroutine(WaitForAllAudioToBeStopped(callback));
        }
        else
        {
            //Stopping audio sources is handled by another call.
            callback();
        }
    }

    /// <summary>
    /// The Contains checks keep each source listed once even if pause is called repeatedly.
    /// </summary>
    public void PauseAllAudio()
    {
        for (int i = 0; i < playingSources.Count; i++)
        {
            playingSources[i].Pause();
            if (!pausedStateList.Contains(playingSources[i]))
            {
                pausedStateList.Add(playingSources[i]);
            }
        }

        for (int i = 0; i < loopingSources.Count; i++)
        {
            loopingSources[i].Pause();
            if (!pausedStateList.Contains(loopingSources[i]))
            {
                pausedStateList.Add(loopingSources[i]);
            }
        }
    }

    /// <summary>
    /// Unpausing makes isPlaying true again and removal from the paused list lets the polling loop
    /// return each source once it ends.
    /// </summary>
    public void ResumeAllAudio()
    {
        for (int i = 0; i < playingSources.Count; i++)
        {
            playingSources[i].UnPause();
            if (pausedStateList.Contains(playingSources[i]))
            {
                pausedStateList.Remove(playingSources[i]);
            }
        }

        for (int i = 0; i < loopingSources.Count; i++)
        {
            loopingSources[i].UnPause();
            if (pausedStateList.Contains(loopingSources[i]))
            {
                pausedStateList.Remove(loopingSources[i]);
            }
        }
    }

    private bool GetPauseStateOf(AudioSource s)
    {
        if (pausedStateList.Contains(s))
        {
            return true;
        }
        return false;
    }

    private IEnumerator WaitForAllAudioToBeStopped(Action callback)
    {
        isBusyStoppingAudioSources = false;
        callback();
        yield return null;
    }

    /// <summary>
    /// Sets volume to zero and stops at once; the source remains in its list until the polling loop
    /// returns it to the pool.
    /// </summary>
    private void FadeOutSourceAndStop(AudioSource s, float fadeDuration)
    {
        s.volume = 0;
        s.Stop();
    }

    /// <summary>
    /// Takes the last pooled source, an O(1) removal; an empty pool grows by adding a component,
    /// with no upper bound. Only SFX sources are recorded in the lists.
    /// </summary>
    private AudioSource GetSource(SourceType type, bool isLoop)
    {
        AudioSource source;
        if (audioSourcePool.Count > 0)
        {
            source = audioSourcePool[audioSourcePool.Count - 1];
            audioSourcePool.RemoveAt(audioSourcePool.Count - 1);
        }
        else//Create a new audio source.
        {
            source = this.gameObject.AddComponent<AudioSource>();
        }

        if (type == SourceType.SFX)
        {
            if (isLoop)
            {
                loopingSources.Add(source);
            }
            else
            {
                playingSources.Add(source);
            }
        }
        return source;
    }

    /// <summary>
    /// A zero or negative InitialPoolSize adds nothing, leaving GetSource to create sources on
    /// demand.
    /// </summary>
    private void LoadAudioSourcePool()
    {
        for (int i = 0; i < InitialPoolSize; i++)
        {
            AudioSource s = this.gameObject.AddComponent<AudioSource>();
            audioSourcePool.Add(s);
        }
    }

    /// <summary>
    /// The Contains guard keeps a source from entering the pool twice. Volume is not reset here;
    /// each taker sets it.
    /// </summary>
    private void ReturnSourceToPool(AudioSource s)
    {
        if (s != null && !audioSourcePool.Contains(s))
        {
            s.clip = null;
            s.pitch = 1;
            s.loop = false;
            s.Stop();
            audioSourcePool.Add(s);

            if (playingSources.Contains(s))
            {
                playingSources.Remove(s);
            }
            else if (loopingSources.Contains(s))
            {
                loopingSources.Remove(s);
            }
        }
    }

    /// <summary>
    /// A delay of 0 skips the wait. The 0.5 s poll returns a source up to half a second after its
    /// clip ends, e.g. a 2.1 s clip returns at about 2.5 s. A looping source keeps isPlaying true
    /// and stays out of the pool until stopped.
    /// </summary>
    private IEnumerator PlayClipAndReturn(AudioSource s, float delay = 0f)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        s.Play();

        while (s.isPlaying || GetPauseStateOf(s))
        {
            yield return new WaitForSeconds(0.5f);
        }

        ReturnSourceToPool(s);
    }

    void OnDestroy()
    {
    }

}
