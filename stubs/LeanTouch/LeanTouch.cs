// Stand-in for the Lean Touch input package (Lean.Touch), written for this project's scripts:
// the Input stand-in's mouse is finger 0 while mouse button 0 is held.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 ScreenPosition;
        // Movement in pixels since the last frame (zero on the frame the finger goes down).
        public Vector2 ScreenDelta;
        // ScreenDelta on a reference screen 1920 pixels high, so a drag over the same share of the
        // screen gives the same value at any resolution.
        public Vector2 ScaledDelta { get { return ScreenDelta * LeanTouch.ScalingFactor; } }
    }

    public static class LeanTouch
    {
        public const float ReferenceHeight = 1920f;
        public static readonly List<LeanFinger> Fingers = new List<LeanFinger>();
        static readonly LeanFinger mouseFinger = new LeanFinger();
        // The mouse as sampled at the end of the last two frames.
        static Sample last, before;

        struct Sample
        {
            public int frame;
            public Vector2 position;
            public bool down;
        }

        static LeanTouch()
        {
            EngineHost.OnUpdate += EndFrame;
            EngineHost.OnReset += () => { last = before = new Sample(); Fingers.Clear(); };
        }

        // Touched by LeanFingerFilter's static constructor so the frame sampling is hooked before the first drag.
        internal static void Hook() { }

        public static float ScalingFactor { get { return Screen.height > 0 ? ReferenceHeight / Screen.height : 1f; } }

        static void EndFrame()
        {
            before = last;
            last = new Sample { frame = Time.frameCount, position = Input.mousePosition, down = Input.GetMouseButton(0) };
        }

        // Refreshes Fingers from the Input stand-in; the delta is measured from the previous frame's
        // end, whether asked during the frame (Update) or after it (a test).
        public static List<LeanFinger> GetFingers()
        {
            Fingers.Clear();
            if (Input.GetMouseButton(0))
            {
                Sample from = last.frame == Time.frameCount ? before : last;
                Vector2 pos = Input.mousePosition;
                mouseFinger.ScreenDelta = from.down ? pos - from.position : Vector2.zero;
                mouseFinger.ScreenPosition = pos;
                Fingers.Add(mouseFinger);
            }
            return Fingers;
        }
    }

    public class LeanFingerFilter
    {
        static LeanFingerFilter() { LeanTouch.Hook(); }

        public LeanFingerFilter(bool ignoreStartedOverGui)
        {
        }

        // There is no UI hit test here, so every current finger passes.
        public List<LeanFinger> GetFingers(bool ignoreUpFingers = false)
        {
            return new List<LeanFinger>(LeanTouch.GetFingers());
        }
    }

    public static class LeanGesture
    {
        // Average scaled delta of the fingers; zero without fingers.
        public static Vector2 GetScaledDelta(List<LeanFinger> fingers)
        {
            Vector2 sum = Vector2.zero;
            if (fingers == null || fingers.Count == 0) { return sum; }
            foreach (LeanFinger f in fingers) { sum += f.ScaledDelta; }
            return sum / fingers.Count;
        }
    }
}
