// Stand-in for DOTween Pro's DOTweenPath: a component that moves its transform from where it stands through
// the inspector's waypoints (world or local space, relative if set). The tween is built on Start or as soon
// as a call needs it; its DOTween target is this GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public PathType pathType = PathType.Linear;
        public bool isLocal, relative, isIndependentUpdate;
        public bool autoPlay = true, autoKill = true, isActive = true;
        public List<Vector3> wps = new List<Vector3>();

        [NonSerialized] public Tween tween;

        private void Start()
        {
            EnsureTween();
        }

        private void OnDestroy()
        {
            if (tween != null && tween.IsActive()) tween.Kill();
            tween = null;
        }

        internal void EnsureTween()
        {
            if (!isActive) return;
            if (tween != null && tween.IsActive() && ReferenceEquals(tween.target, gameObject)) return;
            Vector3[] path = wps.ToArray();
            Tweener t = isLocal ? transform.DOLocalPath(path, duration, pathType) : transform.DOPath(path, duration, pathType);
            t.SetRelative(relative).SetTarget(gameObject).SetDelay(delay).SetLoops(loops, loopType)
                .SetAutoKill(autoKill).SetEase(easeType).SetUpdate(isIndependentUpdate);
            if (!string.IsNullOrEmpty(id)) t.SetId(id);
            t.OnKill(() => { if (tween == t) tween = null; });
            tween = t;
            if (!autoPlay) t.Pause();
        }

        public void DORestart(bool fromHere = false)
        {
            if (fromHere && relative && tween != null) tween.Kill();
            EnsureTween();
            tween?.Restart();
        }
    }
}
