// Stand-in for the Unity engine's 3D physics (UnityEngine), written for this project's scripts:
// box colliders, rigidbodies moved by velocity (no gravity, no contact response), ray/sphere casts,
// trigger and collision messages for overlapping boxes, and the layer table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public enum ForceMode { Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    // A bare Collider is a unit box around its transform; BoxCollider sets the box.
    public class Collider : Component
    {
        static Collider() { Physics.Hook(); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => Physics.Body<Rigidbody>(this);
        internal virtual Vector3 boxSize => Vector3.one;
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// The box is always centred on the transform, because this stub has no center offset,
        /// while the engine's BoxCollider has a center property that shifts it.
        /// </summary>
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 boxSize => size;
    }

    public class Rigidbody : Component
    {
        static Rigidbody() { Physics.Hook(); }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        const float AngularDrag = 0.05f, MaxAngularVelocity = 7f;   // the engine's defaults
        bool moveQueued;
        Vector3 movePos;

        // Applied at the next physics step, as the engine does.
        public void MovePosition(Vector3 position) { movePos = position; moveQueued = true; }

        // Impulses (the only mode the scripts use) on a unit mass.
        public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
        /// <summary>
        /// Adds the torque straight to angularVelocity and ignores the mode. The engine scales an
        /// impulse torque by the body's inertia tensor, so spin rates here differ from the
        /// engine's.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += torque; }

        static Vector3 Freeze(Vector3 v, RigidbodyConstraints c, int shift) => new Vector3(
            ((int)c & (2 << shift)) != 0 ? 0 : v.x, ((int)c & (4 << shift)) != 0 ? 0 : v.y, ((int)c & (8 << shift)) != 0 ? 0 : v.z);

        internal void Step(float dt)
        {
            if (moveQueued)
            {
                moveQueued = false;
                transform.position = movePos;
            }
            velocity = Freeze(velocity, constraints, 0) * (1f / (1f + drag * dt));
            Vector3 w = Freeze(angularVelocity, constraints, 3) * (1f / (1f + AngularDrag * dt));
            if (w.magnitude > MaxAngularVelocity)
            {
                w = w.normalized * MaxAngularVelocity;
            }
            angularVelocity = w;
            transform.position += velocity * dt;
            if (w.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
            }
        }
    }

    // Passed to OnCollisionEnter/Stay/Exit: describes the other side.
    public class Collision
    {
        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;

        public Collision(Collider other)
        {
            collider = other;
            rigidbody = other != null ? other.attachedRigidbody : null;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct LayerMask
    {
        static string[] names;

        public int value { get; set; }

        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        // Reads the `layers:` list of ProjectSettings/TagManager.asset beside the program; index = layer.
        public static int NameToLayer(string layerName)
        {
            if (names == null)
            {
                var list = new List<string>();
                string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
                bool inLayers = false;
                // With no TagManager.asset beside the program, the list stays empty and even
                // "Default" gives -1. The engine always has its built-in layers, with Default at
                // 0.
                foreach (string raw in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
                {
                    string line = raw.Trim();
                    if (line == "layers:")
                    {
                        inLayers = true;
                    }
                    else if (inLayers && line.StartsWith("-"))
                    {
                        list.Add(line.Substring(1).Trim());
                    }
                    else if (inLayers)
                    {
                        break;
                    }
                }
                names = list.ToArray();
            }
            int i = string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
            return i;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        static readonly Dictionary<(Component, Component), bool> contacts = new Dictionary<(Component, Component), bool>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static Physics()
        {
            EngineHost.OnFixedStep += Simulate;
            EngineHost.OnReset += () => { contacts.Clear(); Physics2D.Clear(); };
        }

        // Touched by the static constructors of colliders and bodies so the step is hooked once.
        internal static void Hook() { }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, 0f, out _, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask);

        // The nearest component of type T on the object or its parents.
        internal static T Body<T>(Component c) where T : Component
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                T b = t.GetComponent<T>();
                if (b != null)
                {
                    return b;
                }
            }
            return null;
        }

        internal static bool Usable(Collider c) => c.enabled && c.gameObject.activeInHierarchy;

        // Nearest box entered by the ray (boxes grown by radius for a sphere); boxes holding the origin are skipped.
        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Usable(c) || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Transform t = c.transform;
                Vector3 lo = t.InverseTransformPoint(origin);
                Vector3 ld = t.InverseTransformPoint(origin + d) - lo;
                Vector3 s = t.lossyScale;
                Vector3 half = Vector3.Scale(c.boxSize, new Vector3(0.5f, 0.5f, 0.5f));
                // Growing the box by the radius on each axis gives it square corners. Near the
                // box's edges and corners this reports hits that the engine's rounded sphere sweep
                // would pass by.
                Vector3 grow = new Vector3(Grow(radius, s.x), Grow(radius, s.y), Grow(radius, s.z));
                Vector3 min = -half - grow, max = half + grow;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Axis(lo, i), v = Axis(ld, i), a = Math.Min(Axis(min, i), Axis(max, i)), b = Math.Max(Axis(min, i), Axis(max, i));
                    if (Math.Abs(v) < 1e-9f)
                    {
                        miss = o < a || o > b;
                        continue;
                    }
                    float t1 = (a - o) / v, t2 = (b - o) / v;
                    tmin = Math.Max(tmin, Math.Min(t1, t2));
                    tmax = Math.Min(tmax, Math.Max(t1, t2));
                    miss = tmin > tmax;
                }
                if (miss || tmin < 0f || tmin > maxDistance || tmin >= best)
                {
                    continue;
                }
                best = tmin;
                // For a sphere, the point is placed on the sweep line, one radius beyond the
                // centre at impact. The engine reports the true contact point, which lies off that
                // line for glancing hits.
                hit = new RaycastHit { point = origin + d * (tmin + radius), distance = tmin, collider = c };
            }
            return hit.collider != null;
        }

        static float Grow(float r, float scale) => r == 0f || scale == 0f ? 0f : r / Math.Abs(scale);
        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // World-space bounds of a local box under the transform (all eight corners).
        internal static void Bounds(Transform t, Vector3 size, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 p = t.TransformPoint(corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }

        internal static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, bool useZ) =>
            amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && (!useZ || (amin.z <= bmax.z && bmin.z <= amax.z));

        // One physics step: bodies move, then overlapping pairs get their messages.
        static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                rb.Step(dt);
            }
            var live = new List<(Component c, Component rb, bool trigger, Vector3 min, Vector3 max)>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (Usable(c))
                {
                    // Overlap is tested on the axis-aligned world bounds of each box. A rotated
                    // box therefore gets its messages earlier than under the engine's exact
                    // oriented-box test.
                    Bounds(c.transform, c.boxSize, out Vector3 min, out Vector3 max);
                    live.Add((c, c.attachedRigidbody, c.isTrigger, min, max));
                }
            }
            List<(Component, Component, bool)> now = Pairs(live, true);
            Track(contacts, now, "", o => new Collision((Collider)o));
            Physics2D.Simulate(dt);
        }

        // Overlapping pairs of colliders where one side has a body and the bodies differ; a trigger if either is one.
        internal static List<(Component, Component, bool)> Pairs(List<(Component c, Component rb, bool trigger, Vector3 min, Vector3 max)> live, bool useZ)
        {
            var now = new List<(Component, Component, bool)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i];
                    var b = live[j];
                    if ((a.rb == null && b.rb == null) || a.rb == b.rb || !Overlap(a.min, a.max, b.min, b.max, useZ))
                    {
                        continue;
                    }
                    now.Add((a.c, b.c, a.trigger || b.trigger));
                }
            }
            return now;
        }

        // Enter for new pairs, Stay for kept ones, Exit for pairs gone (disabled, inactive, destroyed or apart).
        internal static void Track(Dictionary<(Component, Component), bool> table, List<(Component, Component, bool)> now, string suffix, Func<Component, object> collision)
        {
            var seen = new HashSet<(Component, Component)>();
            foreach (var (a, b, trigger) in now)
            {
                var key = table.ContainsKey((b, a)) ? (b, a) : (a, b);
                if (!seen.Add(key))
                {
                    continue;
                }
                bool had = table.TryGetValue(key, out bool wasTrigger);
                bool trig = had ? wasTrigger : trigger;
                table[key] = trig;
                Fire(key.Item1, key.Item2, trig, had ? "Stay" : "Enter", suffix, collision);
            }
            var gone = new List<(Component, Component)>();
            foreach (var key in table.Keys)
            {
                if (!seen.Contains(key))
                {
                    gone.Add(key);
                }
            }
            foreach (var key in gone)
            {
                bool trig = table[key];
                table.Remove(key);
                Fire(key.Item1, key.Item2, trig, "Exit", suffix, collision);
            }
        }

        static void Fire(Component a, Component b, bool trigger, string phase, string suffix, Func<Component, object> collision)
        {
            string name = (trigger ? "OnTrigger" : "OnCollision") + phase + suffix;
            Send(a, b, name, trigger, collision);
            Send(b, a, name, trigger, collision);
        }

        // Sends the message to every MonoBehaviour on the collider's object and on its body's object.
        static void Send(Component self, Component other, string name, bool trigger, Func<Component, object> collision)
        {
            if (self == null)
            {
                return;
            }
            object arg = trigger ? other : collision(other);
            Component body = self is Collider c3 ? c3.attachedRigidbody : (Component)((Collider2D)self).attachedRigidbody;
            GameObject own = self.gameObject;
            foreach (GameObject go in body != null && body.gameObject != own ? new[] { own, body.gameObject } : new[] { own })
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    Invoke(mb, name, arg);
                }
            }
        }

        static void Invoke(MonoBehaviour mb, string name, object arg)
        {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    foreach (MethodInfo cand in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (cand.Name == name && cand.GetParameters().Length <= 1)
                        {
                            m = cand;
                            break;
                        }
                    }
                }
                methods[(type, name)] = m;
            }
            if (m == null)
            {
                return;
            }
            EngineHost.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }
}
