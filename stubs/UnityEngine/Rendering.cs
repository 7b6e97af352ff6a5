// Stand-in for the Unity engine's animation, particle, renderer and camera components (UnityEngine),
// written for this project's scripts: nothing is drawn; each keeps the state scripts set and read back.
using System.Collections.Generic;

namespace UnityEngine
{
    // Parameters are kept by name. A trigger stays set (GetBool reads true);
    // every SetTrigger call is also appended to TriggerLog for tests.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public List<string> TriggerLog { get; } = new List<string>();
        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetTrigger(string name) { bools[name] = true; TriggerLog.Add(name); }
        public void SetLayerWeight(int layer, float weight) { }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    // Plays from Play until Stop; Play/Stop reach child systems unless withChildren is false.
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int PlayCount { get; private set; }   // for tests

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.isPlaying = true;
                ps.PlayCount++;
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.isPlaying = false;
            }
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public int positionCount
        {
            get => points.Length;
            set => System.Array.Resize(ref points, System.Math.Max(0, value));
        }

        // Copies up to positionCount points, as the engine does.
        public int SetPositions(Vector3[] positions)
        {
            int n = System.Math.Min(positions.Length, points.Length);
            System.Array.Copy(positions, points, n);
            return n;
        }
    }

    [System.Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float farClipPlane { get; set; } = 1000f;
        public DepthTextureMode depthTextureMode { get; set; }

        // The first active, enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        static RenderSettings()
        {
            Clear();
            EngineHost.OnReset += Clear;
        }

        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; }
        public static float fogDensity { get; set; }
        public static Color fogColor { get; set; }

        static void Clear()
        {
            fog = false;
            fogMode = FogMode.ExponentialSquared;
            fogDensity = 0.01f;
            fogColor = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    // Writes nothing: every requested file name is recorded, newest last.
    public static class ScreenCapture
    {
        static ScreenCapture() { EngineHost.OnReset += () => Captures.Clear(); }

        public static List<string> Captures { get; } = new List<string>();

        public static void CaptureScreenshot(string filename, int superSize = 1) { Captures.Add(filename); }
    }
}

namespace UnityEngine.Rendering
{
    // WBAudioManager imports this namespace; it uses none of its members.
    public enum ShadowCastingMode { Off, On }
}
