// Stand-in for the DOTween tweening package (DG.Tweening), written for this project's scripts:
// a small tween engine stepped once per frame by the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    // Unset is the default of a serialized field; it eases like OutQuad, the package's default ease.
    public enum Ease { Unset, Linear, InQuad, OutQuad, OutQuint, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        readonly UnityEngine.Object target;
        readonly bool hasTarget;
        readonly float duration;
        // Called when the tween starts: reads the start value and returns the setter for an eased 0..1 progress.
        readonly Func<Action<float>> begin;
        Action<float> apply;
        Action onComplete, onUpdate;
        float elapsed;
        Ease ease = Ease.Unset;
        int loops = 1;
        LoopType loopType;
        bool started;
        internal bool active = true, playing = true, unscaled;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            this.duration = duration;
            this.begin = begin;
        }

        public Tween SetEase(Ease e) { ease = e; return this; }
        // loops < 0 repeats forever; Yoyo plays every other cycle backwards.
        public Tween SetLoops(int loops, LoopType loopType = LoopType.Restart) { this.loops = loops; this.loopType = loopType; return this; }
        // true: runs on unscaled time, so it goes on while timeScale is 0.
        public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }
        public Tween OnUpdate(Action action) { onUpdate = action; return this; }

        internal void Step(float dt)
        {
            // A tween whose target was destroyed ends silently.
            if (hasTarget && target == null) { active = false; return; }
            if (!playing) { return; }
            if (!started) { started = true; apply = begin?.Invoke(); }
            elapsed += dt;
            int total = loops < 0 ? -1 : Math.Max(1, loops);
            bool done = duration <= 0 || (total > 0 && elapsed >= duration * total);
            int cycle = done ? Math.Max(total, 1) - 1 : (int)(elapsed / duration);
            float p = done ? 1f : (elapsed - cycle * duration) / duration;
            if (loopType == LoopType.Yoyo && cycle % 2 == 1) { p = 1f - p; }
            // Like DOTween, a callback's exception is logged and the tween goes on to complete.
            try { apply?.Invoke(Evaluate(ease, p)); onUpdate?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            if (done)
            {
                active = false;
                onComplete?.Invoke();
            }
        }

        static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutQuint: return 1f - (float)Math.Pow(1f - t, 5);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                default: return t * (2f - t);
            }
        }
    }

    // Like DOTween, these do nothing on a null tween.
    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            if (t != null) { t.active = false; }
        }
        public static void Pause(this Tween t) { if (t != null) { t.playing = false; } }
        public static void Play(this Tween t) { if (t != null) { t.playing = true; } }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineHost.OnUpdate += Update;
            EngineHost.OnReset += tweens.Clear;
        }

        public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Add(new Tween(null, duration, () => { float a = getter(); return k => setter(a + (endValue - a) * k); }));
        }

        internal static Tween Add(Tween t)
        {
            tweens.Add(t);
            return t;
        }

        // Once per frame, after Update: scaled time unless SetUpdate(true).
        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) { continue; }
                try
                {
                    t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class DOVirtual
    {
        // Scaled time by default, as this project's scripts expect; true runs on unscaled time.
        public static Tween DelayedCall(float delay, Action callback, bool ignoreTimeScale = false)
        {
            return DOTween.Add(new Tween(null, delay, () => k => { if (k >= 1f) { callback?.Invoke(); } }))
                .SetEase(Ease.Linear).SetUpdate(ignoreTimeScale);
        }
    }

    public static class ShortcutExtensions
    {
        static Tween Make(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            return DOTween.Add(new Tween(target, duration, begin));
        }

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Make(t, duration, () => { Vector3 a = t.localScale; return k => t.localScale = a + (endValue - a) * k; });
        }

        public static Tween DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(Vector3.one * endValue, duration);
        }

        public static Tween DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Make(t, duration, () => { Vector3 a = t.localPosition; return k => t.localPosition = a + (endValue - a) * k; });
        }

        public static Tween DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Make(t, duration, () =>
            {
                float a = t.localPosition.y;
                return k =>
                {
                    Vector3 p = t.localPosition;
                    p.y = a + (endValue - a) * k;
                    if (snapping) { p.y = (float)Math.Round(p.y); }
                    t.localPosition = p;
                };
            });
        }

        // Moves the world position to endValue along numJumps arcs, each jumpPower high above the straight path.
        public static Tween DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Make(t, duration, () =>
            {
                Vector3 a = t.position;
                return k =>
                {
                    Vector3 p = a + (endValue - a) * k;
                    float f = k * numJumps;
                    f -= (float)Math.Floor(f);
                    p.y += jumpPower * 4f * f * (1f - f);
                    t.position = p;
                };
            });
        }

        // Turns the forward axis toward a world point.
        public static Tween DOLookAt(this Transform t, Vector3 towards, float duration)
        {
            return Make(t, duration, () =>
            {
                Quaternion a = t.rotation;
                Vector3 dir = towards - t.position;
                Quaternion b = dir == Vector3.zero ? a : Quaternion.LookRotation(dir);
                return k => t.rotation = Quaternion.Slerp(a, b, k);
            });
        }

        // The end value is kept within 0..1, the fill range.
        public static Tween DOFillAmount(this Image image, float endValue, float duration)
        {
            endValue = Math.Clamp(endValue, 0f, 1f);
            return Make(image, duration, () => { float a = image.fillAmount; return k => image.fillAmount = a + (endValue - a) * k; });
        }

        public static Tween DOFade(this CanvasGroup group, float endValue, float duration)
        {
            return Make(group, duration, () => { float a = group.alpha; return k => group.alpha = a + (endValue - a) * k; });
        }

        public static Tween DOColor(this Graphic graphic, Color endValue, float duration)
        {
            return Make(graphic, duration, () =>
            {
                Color a = graphic.color;
                return k => graphic.color = new Color(a.r + (endValue.r - a.r) * k, a.g + (endValue.g - a.g) * k,
                    a.b + (endValue.b - a.b) * k, a.a + (endValue.a - a.a) * k);
            });
        }
    }
}
