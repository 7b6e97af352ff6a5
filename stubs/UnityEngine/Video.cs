// Stand-in for the Unity engine's video player (UnityEngine.Video), written for this project's
// scripts: nothing is decoded; a prepared player "plays" for its clip's length in unscaled time.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

    public class VideoClip : Object
    {
        public double length { get; set; }
        public uint width { get; set; } = 16;
        public uint height { get; set; } = 16;
    }

    public class VideoPlayer : Behaviour
    {
        bool started;
        float startedAt;

        public bool playOnAwake { get; set; } = true;
        public VideoSource source { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public VideoClip clip { get; set; }
        public string url { get; set; }
        public bool isPrepared { get; private set; }
        public Texture texture { get; private set; }

        // Ready at once when there is something to play; the texture takes the clip's size.
        public void Prepare()
        {
            isPrepared = source == VideoSource.VideoClip ? clip != null : !string.IsNullOrEmpty(url);
            texture = isPrepared ? new Texture2D(clip != null ? (int)clip.width : 16, clip != null ? (int)clip.height : 16) : null;
        }

        public void Play()
        {
            if (!isPrepared)
            {
                Prepare();
            }
            started = isPrepared;
            startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            started = false;
            isPrepared = false;
            texture = null;
        }

        // A URL source has no known length and plays until stopped.
        public bool isPlaying =>
            started && (source == VideoSource.Url || clip == null || Time.unscaledTime - startedAt < clip.length);
    }
}
