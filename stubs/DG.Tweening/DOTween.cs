// Stand-in for DOTween (DG.Tweening): Transform scale/rotate/move tweens and sequences, advanced each frame by a lazily created runner.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        OutQuart,
        OutCirc
    }

    public abstract class Tween
    {
        internal Ease ease = Ease.OutQuad;

        // Advances by dt. Returns the unused time (>= 0) once the tween is done, or -1 while it still runs.
        internal abstract float Step(float dt);
    }

    public class Tweener : Tween
    {
        private readonly Transform target;
        private readonly System.Func<Transform, Vector3> getter;
        private readonly System.Action<Transform, Vector3> setter;
        private readonly Vector3 end;
        private readonly float duration;
        private Vector3 start;
        private float elapsed;
        private bool started;

        internal Tweener(Transform target, System.Func<Transform, Vector3> getter, System.Action<Transform, Vector3> setter, Vector3 end, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            DOTween.Add(this);
        }

        internal override float Step(float dt)
        {
            if (target == null)
            {
                return dt;
            }
            if (!started)
            {
                started = true;
                start = getter(target);
            }
            elapsed += dt;
            if (elapsed >= duration)
            {
                setter(target, end);
                return elapsed - duration;
            }
            setter(target, Vector3.LerpUnclamped(start, end, Evaluate(ease, elapsed / duration)));
            return -1f;
        }

        private static float Evaluate(Ease ease, float t)
        {
            float u = 1f - t;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutQuart:
                    return 1f - u * u * u * u;
                case Ease.OutCirc:
                    return (float)System.Math.Sqrt(1f - u * u);
                default:
                    return 1f - u * u;
            }
        }
    }

    public class Sequence : Tween
    {
        private readonly List<Tween> tweens = new List<Tween>();
        private int current;

        internal Sequence()
        {
            DOTween.Add(this);
        }

        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            tweens.Add(t);
            return this;
        }

        internal override float Step(float dt)
        {
            while (current < tweens.Count)
            {
                float left = tweens[current].Step(dt);
                if (left < 0f)
                {
                    return -1f;
                }
                dt = left;
                current++;
            }
            return dt;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> playing = new List<Tween>();
        internal static DOTweenComponent runner;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            playing.Add(t);
        }

        internal static void Remove(Tween t)
        {
            playing.Remove(t);
        }

        internal static void Advance(float dt)
        {
            // Tweens created while stepping start on the next frame.
            foreach (Tween t in playing.ToArray())
            {
                if (t.Step(dt) >= 0f)
                {
                    playing.Remove(t);
                }
            }
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            if (DOTween.runner == this)
            {
                DOTween.Advance(Time.deltaTime);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, t => t.localScale, (t, v) => t.localScale = v, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // This stub moves each Euler angle straight from start to end, so going from 350 to 10
            // turns back through 180. DOTween's default RotateMode.Fast takes the shorter way
            // round.
            return new Tweener(target, t => t.eulerAngles, (t, v) => t.eulerAngles = v, endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, t => t.position, (t, v) => t.position = v, endValue, duration);
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }
}
