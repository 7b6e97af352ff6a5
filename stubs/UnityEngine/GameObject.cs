// Stand-in for the Unity engine's GameObject (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            EngineHost.objects.Add(this);
            Attach(new Transform());
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        /// <summary>
        /// This stub takes any string as a tag. Unity throws when a tag that is not defined is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// This stub keeps any int as the layer. Unity accepts only 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.par is null || transform.par.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            EngineHost.SyncTree(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
            EngineHost.comps.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
                return transform is RectTransform rt ? rt : EngineHost.SwapToRect(this);
            // Required components come first, as the engine adds them.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.type != null && GetComponent(rc.type) == null)
                    AddComponent(rc.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            EngineHost.SyncComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in comps)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.kids.ToArray())
                Collect(child.gameObject, includeInactive, list);
        }

        // Calls the named method (any access, no parameter or one matching parameter) on every component.
        public void SendMessage(string methodName, object value = null)
        {
            // If no component has a matching method, this stub does nothing. Unity's SendMessage,
            // with its default options, logs an error that the message has no receiver.
            foreach (Component c in comps.ToArray())
            {
                for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                {
                    MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        x => x.Name == methodName && (x.GetParameters().Length == 0 ||
                             x.GetParameters().Length == 1 && (value == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(value))));
                    if (m == null) continue;
                    EngineHost.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
                    break;
                }
            }
        }
    }
}
