// A small replacement for the DOTween tween library, written from the game's calls (not DOTween's code):
// tweens that really move values over frames, linearly, driven by one hidden object kept across scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }

    public enum LogBehaviour { ErrorsOnly }

    public class Tween
    {
        internal float duration;
        internal UnityEngine.Object target;
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal Vector3 to;
        internal bool begun;
        readonly int madeIn = Time.frameCount;
        int loops = 1;
        bool yoyo, relative;
        float clock;
        Vector3 from;

        internal Tween()
        {
            DOTween.Init();
            DOTween.running.Add(this);
        }

        public Tween SetRelative()
        {
            relative = true;
            return this;
        }

        /// <summary>-1 loops forever; with Yoyo every second loop plays back.</summary>
        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            yoyo = loopType == LoopType.Yoyo;
            return this;
        }

        /// <summary>Puts the tween t seconds into one play; the first call reads the start value.</summary>
        internal virtual void Goto(float t)
        {
            if (!begun)
            {
                begun = true;
                from = get();
                if (relative) to += from;
            }
            set(t >= duration ? to : from + (to - from) * (t / duration));
        }

        /// <summary>Moves the tween on by a frame; false once it has ended or its target is gone.</summary>
        internal bool Advance(float deltaTime)
        {
            if (target is not null && target == null) return false;
            if (Time.frameCount == madeIn) return true;
            clock += deltaTime;
            int loop = duration > 0 ? (int)(clock / duration) : loops;
            bool done = loops >= 0 && loop >= loops;
            if (done) loop = loops - 1;
            float t = done ? duration : clock - loop * duration;
            Goto(yoyo && loop % 2 == 1 ? duration - t : t);
            return !done;
        }
    }

    /// <summary>Plays its pieces on its own clock, each from the time it was put at.</summary>
    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> pieces = new List<(float, Tween)>();
        float lastAt;

        public Sequence Append(Tween tween) => Insert(lastAt = duration, tween);
        public Sequence Join(Tween tween) => Insert(lastAt, tween);
        public float Duration() => duration;

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.running.Remove(tween);
            pieces.Add((atPosition, tween));
            duration = Math.Max(duration, atPosition + tween.duration);
            return this;
        }

        internal override void Goto(float t)
        {
            foreach (var (at, tween) in pieces)
            {
                if (t >= at || tween.begun) tween.Goto(Math.Clamp(t - at, 0, tween.duration));
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();
        static GameObject runner;

        /// <summary>
        /// The three arguments are ignored here, whereas DOTween applies them to its settings.
        /// </summary>
        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly)
        {
            if (runner != null) return;
            running.Clear();
            runner = new GameObject("[DOTween]");
            runner.AddComponent<Runner>();
            UnityEngine.Object.DontDestroyOnLoad(runner);
        }

        /// <summary>
        /// Only a Vector3 overload exists here, while DOTween offers To for many value types.
        /// </summary>
        public static Tween To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            new Tween { get = getter, set = setter, to = endValue, duration = duration };

        public static Sequence Sequence() => new Sequence();

        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var tween in running.ToList())
                {
                    if (!tween.Advance(Time.deltaTime)) running.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tween Make(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration) =>
            new Tween { target = target, get = get, set = set, to = to, duration = duration };

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) =>
            Make(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tween DOMoveX(this Transform target, float endValue, float duration) =>
            Make(target, () => new Vector3(target.position.x, 0), v => target.position = new Vector3(v.x, target.position.y, target.position.z), new Vector3(endValue, 0), duration);

        public static Tween DOMoveY(this Transform target, float endValue, float duration) =>
            Make(target, () => new Vector3(0, target.position.y), v => target.position = new Vector3(target.position.x, v.y, target.position.z), new Vector3(0, endValue), duration);

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration) =>
            Make(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);

        public static Tween DOScaleY(this Transform target, float endValue, float duration) =>
            Make(target, () => new Vector3(0, target.localScale.y), v => target.localScale = new Vector3(target.localScale.x, v.y, target.localScale.z), new Vector3(0, endValue), duration);
    }
}
