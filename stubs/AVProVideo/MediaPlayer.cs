// Stand-in for the AVPro Video player (RenderHeads.Media.AVProVideo), written for this project's
// scripts: no frames are decoded; opening an existing file and playing it raises FirstFrameReady
// on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None }

    public class MediaPlayerEvent
    {
        public enum EventType { FirstFrameReady, FinishedPlaying }

        readonly List<Action<MediaPlayer, EventType, ErrorCode>> listeners = new List<Action<MediaPlayer, EventType, ErrorCode>>();

        public void AddListener(Action<MediaPlayer, EventType, ErrorCode> call) { listeners.Add(call); }

        internal void Invoke(MediaPlayer mp, EventType et, ErrorCode code)
        {
            foreach (var call in listeners.ToArray()) { call(mp, et, code); }
        }
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { RelativeToPeristentDataFolder }

        MediaPlayerEvent events;
        public MediaPlayerEvent Events { get { return events ?? (events = new MediaPlayerEvent()); } }

        // For tests: the full path of the open file (null when none), and whether it plays.
        public string OpenedPath { get; private set; }
        public bool IsPlaying { get; private set; }
        bool firstFrameSent;
        int openedFrame;

        // An absolute path stays as it is (Path.Combine keeps a rooted second part).
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            string full = Path.Combine(Application.persistentDataPath, path);
            IsPlaying = false;
            if (!File.Exists(full))
            {
                OpenedPath = null;
                return false;
            }
            OpenedPath = full;
            firstFrameSent = false;
            openedFrame = Time.frameCount;
            IsPlaying = autoPlay;
            return true;
        }

        public void Play() { if (OpenedPath != null) { IsPlaying = true; } }
        public void Pause() { IsPlaying = false; }

        void Update()
        {
            if (IsPlaying && !firstFrameSent && Time.frameCount > openedFrame)
            {
                firstFrameSent = true;
                Events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
            }
        }
    }
}
