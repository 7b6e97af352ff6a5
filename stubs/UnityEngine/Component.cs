// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool awakened, onEnabled, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool on = true;

        // Switching it calls OnEnable/OnDisable when the GameObject is active.
        public bool enabled
        {
            get => on;
            set { if (on == value) return; on = value; EngineHost.SyncComponent(this); }
        }

        public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        // Runs to the first yield now; the frame loop resumes it. Refused while the GameObject is inactive.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine just gives null here, whereas Unity throws a NullReferenceException.
            if (routine == null || destroyed) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, lastFrame = Time.frameCount };
            co.stack.Push(routine);
            routines.Add(co);
            EngineHost.routines.Add(co);
            EngineHost.Advance(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in routines)
                co.done = true;
            routines.Clear();
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

        /// <summary>
        /// Here any rate of zero or below gives a single call, and Invoke passes -1 for this. Unity
        /// throws for a rate at or below 0.00001 that is not zero.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, due = Time.timeD + time, rate = repeatRate });

        public void CancelInvoke() => CancelInvoke(null);

        public void CancelInvoke(string methodName)
        {
            foreach (EngineHost.Invocation inv in EngineHost.invokes)
                if (ReferenceEquals(inv.owner, this) && (methodName == null || inv.method == methodName))
                    inv.dead = true;
        }
    }
}
