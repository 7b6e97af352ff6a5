// Stand-in for the Unity engine's coroutine and yield types (UnityEngine), written for this project's scripts.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    // Resumes after this many seconds of game (scaled) time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Resumes after the frame's LateUpdate.
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Resumes after this many seconds of unscaled time (run as a nested enumerator that waits out the time).
    public class WaitForSecondsRealtime : IEnumerator
    {
        double end = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public object Current => null;
        public void Reset() { end = -1; }

        public bool MoveNext()
        {
            if (end < 0) end = Time.realtimeD + waitTime;
            if (Time.realtimeD < end) return true;
            end = -1;
            return false;
        }
    }

    // A running coroutine; yielding it waits for it to finish. Nested enumerators run on its stack.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int lastFrame;
        internal bool done;
    }

    // Something that finishes later (a scene load, a web request); a coroutine may yield it.
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; protected internal set; }
        public virtual float progress { get; protected internal set; }
        public bool allowSceneActivation { get; set; } = true;

        // Marks it finished (progress 1).
        protected internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }
}
