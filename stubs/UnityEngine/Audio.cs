// Stand-in for the Unity engine's audio (UnityEngine), written for this project's scripts: nothing is
// heard; a source "plays" for its clip's length in unscaled time unless it loops.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        bool started, paused;
        float startedAt, pausedAt;

        /// <summary>
        /// Pitch is ignored here: the clip counts as done once its length in unscaled seconds has
        /// passed. In Unity, a higher pitch ends it sooner.
        /// </summary>
        public bool isPlaying => started && !paused && clip != null && (loop || elapsed < clip.length);

        float elapsed => (paused ? pausedAt : Time.unscaledTime) - startedAt;

        public void Play()
        {
            started = clip != null;
            paused = false;
            startedAt = Time.unscaledTime;
        }

        public void Stop() { started = paused = false; }

        public void Pause()
        {
            if (started && !paused)
            {
                paused = true;
                pausedAt = Time.unscaledTime;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startedAt += Time.unscaledTime - pausedAt;
            }
        }
    }
}
