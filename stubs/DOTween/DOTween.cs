// Stand-in for the DOTween tween library (not rebuilt): real tweens on transforms and colours, advanced by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween offers many more eases; only these five can be chosen here.
    /// </summary>
    public enum Ease { Unset, Linear, InBack, OutBack, InOutCirc }
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// DOTween also has WorldAxisAdd and LocalAxisAdd; only the two modes DORotate handles exist
    /// here.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal const float Eps = 1e-4f;
        internal object id;
        internal UnityEngine.Object target;
        internal float delay, elapsedDelay, time, duration, seqPos;
        internal int loops = 1, cycle;
        internal LoopType loopType;
        internal bool independent, killed, seqDone;
        internal Ease ease;
        internal TweenCallback onComplete;

        internal abstract void Render(float t); // shows the state at time t (0..duration) of one cycle
        internal virtual void Rewind() { }

        // Advances by dt (delay first, then loops); true when the last loop has ended.
        internal bool Step(float dt)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay - Eps) return false;
                dt = Math.Max(0, elapsedDelay - delay);
                elapsedDelay = delay;
            }
            time += dt;
            while (true)
            {
                bool end = time >= duration - Eps;
                float t = end ? duration : time;
                // DOTween plays a Yoyo sequence backwards on its odd loops; here a Yoyo sequence
                // replays forwards each loop.
                bool back = loopType == LoopType.Yoyo && cycle % 2 == 1 && this is Tweener; // sequences loop by restarting
                Render(back ? duration - t : t);
                if (killed || !end) return false;
                cycle++;
                if (loops >= 0 && cycle >= loops) return true;
                time = Math.Max(0, time - duration);
                Rewind();
                if (duration < Eps) return false; // an endless zero-length loop runs once an update
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> begin; // reads the start value, gives the setter for an eased fraction
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target; this.duration = Math.Max(0, duration); this.begin = begin;
            DOTween.active.Add(this);
        }

        internal override void Render(float t)
        {
            if (target == null) { killed = true; return; } // target destroyed: dropped silently
            if (apply == null) apply = begin();
            apply(duration <= 0 ? 1 : Evaluate(ease, t / duration));
        }

        static float Evaluate(Ease e, float x)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return x;
                case Ease.InBack: return x * x * ((s + 1) * x - s);
                case Ease.OutBack: x -= 1; return x * x * ((s + 1) * x + s) + 1;
                case Ease.InOutCirc:
                    x *= 2;
                    if (x < 1) return -0.5f * (MathF.Sqrt(1 - x * x) - 1);
                    x -= 2; return 0.5f * (MathF.Sqrt(Math.Max(0, 1 - x * x)) + 1);
                default: return -x * (x - 2); // OutQuad, DOTween's default ease (also for Unset)
            }
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        float lastInsert;

        internal Sequence() { DOTween.active.Add(this); }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastInsert, t);

        public Sequence PrependInterval(float interval)
        {
            lastInsert = 0;
            duration += interval;
            foreach (var i in items) i.seqPos += interval;
            return this;
        }

        Sequence Insert(float at, Tween t)
        {
            DOTween.active.Remove(t); // nested tweens are driven by the sequence only
            t.seqPos = lastInsert = at + t.delay;
            t.delay = t.elapsedDelay = 0;
            duration = Math.Max(duration, t.seqPos + t.duration);
            items.Add(t);
            return this;
        }

        internal override void Render(float t)
        {
            foreach (var i in items)
            {
                if (killed) return;
                if (i.seqDone || i.killed || t < i.seqPos - Eps) continue;
                float local = Math.Max(0, t - i.seqPos);
                bool end = local >= i.duration - Eps;
                i.Render(end ? i.duration : local);
                if (end && !i.killed) { i.seqDone = true; DOTween.Call(i.onComplete); }
            }
        }

        internal override void Rewind()
        {
            foreach (var i in items) { i.seqDone = false; i.Rewind(); } // start values stay as first read
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            EngineHost.FrameUpdate += Update;
            EngineHost.Resetting += () => { foreach (var t in active) t.killed = true; active.Clear(); };
        }

        public static Sequence Sequence() => new Sequence();

        /// <summary>
        /// DOTween.Kill also takes a complete flag that first sends tweens to their end; here a
        /// killed tween stays where it stopped and its OnComplete never runs.
        /// </summary>
        public static int Kill(object targetOrId)
        {
            int n = 0;
            foreach (var t in active) if (!t.killed && Matches(t, targetOrId)) { t.killed = true; n++; }
            active.RemoveAll(t => t.killed);
            return n;
        }

        public static bool IsTweening(object targetOrId) => active.Exists(t => !t.killed && Matches(t, targetOrId));

        static bool Matches(Tween t, object x) => x != null && (Equals(t.id, x) || ReferenceEquals(t.target, x));

        static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in active.ToArray()) // callbacks may start or kill tweens
            {
                if (t.killed) continue;
                bool done = t.Step(t.independent ? unscaledDeltaTime : deltaTime);
                if (t.killed || !done) continue;
                t.killed = true;
                Call(t.onComplete);
            }
            active.RemoveAll(t => t.killed);
        }

        internal static void Call(TweenCallback callback)
        {
            try { callback?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        // As in DOTween, a delay on a Sequence is an interval prepended to it (so it recurs on each loop).
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t is Sequence s) s.PrependInterval(delay); else t.delay = delay;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float f) => a + (b - a) * f;
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) => new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));
        static Color Lerp(Color a, Color b, float f) => new Color(Lerp(a.r, b.r, f), Lerp(a.g, b.g, f), Lerp(a.b, b.b, f), Lerp(a.a, b.a, f));
        static float Shortest(float d) { d %= 360; return d > 180 ? d - 360 : d < -180 ? d + 360 : d; }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            new Tweener(t, duration, () => { var s = t.localScale; return f => t.localScale = Lerp(s, end, f); });

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);

        public static Tweener DOScaleX(this Transform t, float end, float duration) =>
            new Tweener(t, duration, () => { float s = t.localScale.x; return f => { var v = t.localScale; v.x = Lerp(s, end, f); t.localScale = v; }; });

        public static Tweener DOScaleY(this Transform t, float end, float duration) =>
            new Tweener(t, duration, () => { float s = t.localScale.y; return f => { var v = t.localScale; v.y = Lerp(s, end, f); t.localScale = v; }; });

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            new Tweener(t, duration, () => { var s = t.position; return f => t.position = Lerp(s, end, f); });

        public static Tweener DOMoveX(this Transform t, float end, float duration) =>
            new Tweener(t, duration, () => { float s = t.position.x; return f => { var v = t.position; v.x = Lerp(s, end, f); t.position = v; }; });

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false) =>
            new Tweener(t, duration, () =>
            {
                float s = t.localPosition.y;
                return f => { var v = t.localPosition; v.y = Lerp(s, end, f); if (snapping) v.y = MathF.Round(v.y); t.localPosition = v; };
            });

        // Fast takes the shortest way to the end angles; FastBeyond360 turns the full difference (720 = two turns).
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(t, duration, () =>
            {
                Vector3 s = t.eulerAngles;
                Vector3 c = new Vector3(end.x - s.x, end.y - s.y, end.z - s.z);
                if (mode == RotateMode.Fast) c = new Vector3(Shortest(c.x), Shortest(c.y), Shortest(c.z));
                return f => t.eulerAngles = new Vector3(s.x + c.x * f, s.y + c.y * f, s.z + c.z * f);
            });

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            new Tweener(g, duration, () => { float s = g.color.a; return f => { var c = g.color; c.a = Lerp(s, end, f); g.color = c; }; });

        public static Tweener DOColor(this Graphic g, Color end, float duration) =>
            new Tweener(g, duration, () => { var s = g.color; return f => g.color = Lerp(s, end, f); });

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) =>
            new Tweener(r, duration, () => { float s = r.color.a; return f => { var c = r.color; c.a = Lerp(s, end, f); r.color = c; }; });
    }
}
