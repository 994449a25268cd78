// Stand-in for DOTween's static API (DG.Tweening.DOTween) and its driver: every live tween sits in one list
// that a hidden DontDestroyOnLoad GameObject ("[DOTween]", created with the first tween) advances in its
// Update, as the real DOTweenComponent does. Tweens are found by target or id to play, pause, restart, play
// backwards, rewind, complete, go to a time or kill. A tween whose target was destroyed is killed (safe mode).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static Core.DOTweenComponent driver;

        internal static void Add(Tween t)
        {
            tweens.Add(t);
            if (driver == null)
            {
                GameObject go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<Core.DOTweenComponent>();
            }
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.Kill(); continue; }
                t.Update(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }

        public static int Play(object targetOrId) => Do(targetOrId, null, t => t.Play());
        public static int Pause(object targetOrId) => Do(targetOrId, null, t => t.Pause());
        public static int PlayBackwards(object targetOrId) => Do(targetOrId, null, t => t.PlayBackwards());
        public static int PlayBackwards(object target, object id) => Do(target, id, t => t.PlayBackwards());
        public static int Rewind(object targetOrId, bool includeDelay = true) => Do(targetOrId, null, t => t.Rewind(includeDelay));
        public static int Complete(object targetOrId) => Do(targetOrId, null, t => t.Complete());
        public static int Goto(object targetOrId, float to, bool andPlay = false) => Do(targetOrId, null, t => t.Goto(to, andPlay));

        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1f)
            => Do(targetOrId, null, t => t.Restart(includeDelay, changeDelayTo));

        public static int Restart(object target, object id, bool includeDelay = true, float changeDelayTo = -1f)
            => Do(target, id, t => t.Restart(includeDelay, changeDelayTo));

        // With an id: tweens with that target and id. Without: tweens whose target or id is targetOrId.
        private static int Do(object targetOrId, object id, Action<Tween> action)
        {
            PrepareComponentTweens(targetOrId, id);
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                bool match = id != null
                    ? ReferenceEquals(t.target, targetOrId) && object.Equals(t.id, id)
                    : ReferenceEquals(t.target, targetOrId) || object.Equals(t.id, targetOrId);
                if (!match) continue;
                action(t);
                count++;
            }
            return count;
        }

        // DOTweenAnimation and DOTweenPath components build their tweens on Start (Unity's DOTween does it in
        // Awake). A call for a GameObject, or for an id, first lets the components concerned build theirs.
        private static void PrepareComponentTweens(object targetOrId, object id)
        {
            if (targetOrId is GameObject go)
            {
                if (go == null) return;
                foreach (DOTweenAnimation a in go.GetComponents<DOTweenAnimation>())
                    if (id == null || object.Equals(a.id, id)) a.EnsureTween();
                foreach (DOTweenPath p in go.GetComponents<DOTweenPath>())
                    if (id == null || object.Equals(p.id, id)) p.EnsureTween();
            }
            else if (targetOrId is string idOnly)
            {
                foreach (DOTweenAnimation a in UnityEngine.Object.FindObjectsOfType<DOTweenAnimation>())
                    if (a.id == idOnly) a.EnsureTween();
            }
        }

        // Builds a tween from a getter and setter: the start value is read when the tween starts (or at once
        // for From); lerp must be unclamped (Incremental loops and overshooting eases go past the end value).
        internal static Tweener To<T>(Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            Tweener t = new Tweener { duration = duration };
            T from = default(T), to = default(T);
            t.startup = () =>
            {
                T current = getter();
                T end = t.isRelative ? add(current, endValue) : endValue;
                if (t.isFrom) { from = end; to = current; } else { from = current; to = end; }
            };
            t.apply = (e, loop) => setter(lerp(from, to, e + loop));
            Add(t);
            return t;
        }

        // A tween that moves around a start value read when it starts (punch, shake, path).
        internal static Tweener Around<T>(Func<T> getter, Func<T, float, T> valueAt, Action<T> setter, float duration)
        {
            Tweener t = new Tweener { duration = duration };
            T start = default(T);
            t.startup = () => start = getter();
            t.apply = (e, loop) => setter(valueAt(start, e));
            Add(t);
            return t;
        }
    }
}

namespace DG.Tweening.Core
{
    // Advances every tween once a frame.
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
