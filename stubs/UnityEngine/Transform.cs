// Stand-in for the Unity engine's Transform and RectTransform (UnityEngine), written for this project's scripts.
using System.Collections.Generic;

namespace UnityEngine
{
    // Local position/rotation/scale relative to the parent; world values are worked out through the chain.
    public class Transform : Component
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }

        public Vector3 position
        {
            get => par is null ? lp : par.TransformPoint(lp);
            set => lp = par is null ? value : par.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => par is null ? lr : par.rotation * lr;
            set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value;
        }

        public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Transform parent { get => par; set => SetParent(value, true); }
        public Transform root => par is null ? this : par.root;
        public Transform GetChild(int index) => kids[index];

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = lr * Vector3.Scale(ls, p) + lp;
            return par is null ? q : par.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(lr) * ((par is null ? p : par.InverseTransformPoint(p)) - lp);
            return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
        // Like the engine, a missing target does nothing.
        public void LookAt(Transform target) { if (target != null) LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f)
                rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        /// <summary>
        /// A root transform is left where it is in this stub, while Unity moves a root object to
        /// the front of its scene's root list.
        /// </summary>
        public void SetAsFirstSibling()
        {
            if (par is null) return;
            par.kids.Remove(this);
            par.kids.Insert(0, this);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, par)) return;
            for (Transform t = p; t is not null; t = t.par)
                if (ReferenceEquals(t, this)) { Debug.LogError("Cannot parent a transform under its own child."); return; }
            Vector3 wp = position, wsc = lossyScale;
            Quaternion wr = rotation;
            par?.kids.Remove(this);
            par = p;
            p?.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p is null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
            }
            EngineHost.SyncTree(gameObject);
        }
    }

    // A UI transform: a size and anchors on top of the Transform. anchoredPosition is the local x/y.
    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// The local x/y is read and written directly, with no anchor offset. In Unity,
        /// anchoredPosition differs from localPosition once the anchors do not sit at the parent's
        /// pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(lp.x, lp.y);
            set => lp = new Vector3(value.x, value.y, lp.z);
        }

        // Size = sizeDelta plus the anchors' share of the parent rect (the screen for a root).
        public Rect rect
        {
            get
            {
                float pw = Screen.width, ph = Screen.height;
                if (par is RectTransform pr) { Rect r = pr.rect; pw = r.width; ph = r.height; }
                float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * pw, h = sizeDelta.y + (anchorMax.y - anchorMin.y) * ph;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        // Lower-left corner relative to the lower-left anchor; moving it keeps the other corner.
        public Vector2 offsetMin
        {
            get => new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y);
            set
            {
                Vector2 o = offsetMin, d = new Vector2(value.x - o.x, value.y - o.y);
                sizeDelta = new Vector2(sizeDelta.x - d.x, sizeDelta.y - d.y);
                anchoredPosition = new Vector2(anchoredPosition.x + d.x * (1f - pivot.x), anchoredPosition.y + d.y * (1f - pivot.y));
            }
        }
    }
}
