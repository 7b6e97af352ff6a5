// Stand-in for the Unity engine's Object base class (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public HideFlags hideFlags { get; set; }

        // A component shares the name of its GameObject.
        public string name
        {
            get { return this is Component c && c.gameObject is not null ? c.gameObject.name : objName; }
            set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else objName = value; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => id;

        // Destroyed objects compare equal to null, like the engine's.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => EngineHost.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => EngineHost.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            EngineHost.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            EngineHost.Clone(original, parent, true, position, rotation);

        internal Object ShallowCopy()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++nextId;
            return o;
        }

        // Destroyed at the end of the frame (or t seconds of game time later).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) EngineHost.pendingDestroy.Add((obj, Time.timeD + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child, this keeps its whole root through loads, unlike Unity, which only
            // accepts root objects and warns for a child.
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
        {
            foreach (Object o in EngineHost.Find(typeof(T), includeInactive))
                return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            (T[])FindObjectsOfType(typeof(T), includeInactive);

        // The array really is a T[] for typeof(T), so callers may cast it with `as T[]`.
        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            var found = new List<Object>(EngineHost.Find(type, includeInactive));
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                arr.SetValue(found[i], i);
            return (Object[])arr;
        }
    }
}
