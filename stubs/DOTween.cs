// Stand-in for DOTween (DG.Tweening): tweens move their target over game time in a straight line,
// call OnComplete when done, and are dropped when their target is destroyed. An ease is kept and
// ignored. The player's frame loop advances them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these two eases exist here. Neither changes the motion, where DOTween's default ease is
    /// OutQuad.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutBack
    }

    public class Tweener
    {
        internal Transform target;
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 start, end;
        internal float duration, delay, elapsed;
        internal bool started, paused, killed;
        private TweenCallback onComplete;
        private Ease ease;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// Pause and Play return nothing here, while DOTween's return the tween so that calls can
        /// chain.
        /// </summary>
        public bool IsPlaying() => !killed && !paused;
        public void Pause() => paused = true;
        public void Play() => paused = false;

        internal void Update(float dt)
        {
            if (!target)
            {
                killed = true;
                return;
            }

            elapsed += dt;
            if (elapsed < delay) return;
            if (!started)
            {
                started = true;
                start = getter();
            }

            var t = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            setter(Vector3.Lerp(start, end, t));
            if (t < 1) return;
            killed = true;
            if (onComplete != null) Player.Guard(() => onComplete());
        }
    }

    public static class DOTween
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            var t = new Tweener {target = target, getter = getter, setter = setter, end = end, duration = duration};
            tweens.Add(t);
            return t;
        }

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToList())
                if (!t.killed && !t.paused)
                    t.Update(dt);
            tweens.RemoveAll(t => t.killed);
        }

        /// <summary>
        /// Drops every tween without calling its callbacks and returns nothing, where DOTween's
        /// KillAll returns how many tweens it killed.
        /// </summary>
        internal static void KillAll() => tweens.Clear();
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) =>
            DOTween.Add(t, () => t.localPosition, v => t.localPosition = v, end, duration);

        public static Tweener DOLocalMoveX(this Transform t, float x, float duration) =>
            DOTween.Add(t, () => t.localPosition, v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(x, 0), duration);

        public static Tweener DOLocalMoveY(this Transform t, float y, float duration) =>
            DOTween.Add(t, () => t.localPosition, v => t.localPosition = new Vector3(t.localPosition.x, v.y, t.localPosition.z), new Vector3(0, y), duration);

        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration) =>
            DOTween.Add(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, duration);

        public static Tweener DOScale(this Transform t, float end, float duration) =>
            DOTween.Add(t, () => t.localScale, v => t.localScale = v, new Vector3(end, end, end), duration);
    }
}
