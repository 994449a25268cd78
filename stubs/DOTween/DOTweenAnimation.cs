// Stand-in for DOTween Pro's DOTweenAnimation: a component set up in the inspector that builds one tween
// on its GameObject (target: the component to animate, or the matching one on this GameObject). The tween
// is built on Start (so a scene built in code can set the fields first) or as soon as a call needs it, and
// its DOTween target is this GameObject, so DOTween calls by GameObject and id reach it.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType
        {
            None, LocalRotate, Scale, Fade, PunchScale, CameraFieldOfView
        }

        public Component target;
        public AnimationType animationType;
        public string id = "";
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public bool isRelative, isFrom, isIndependentUpdate;
        public bool autoPlay = true, autoKill = true, isActive = true;

        public float endValueFloat;
        public Vector3 endValueV3;
        public bool optionalBool0;          // Scale: uniform scale to endValueFloat
        public int optionalInt0 = 10;       // punch vibrato
        public float optionalFloat0 = 1f;   // punch elasticity
        public RotateMode optionalRotationMode = RotateMode.Fast;

        public UnityEvent onStart, onUpdate, onComplete;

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

        // Builds the tween unless this GameObject already has a live one from this component.
        internal void EnsureTween()
        {
            if (!isActive) return;
            if (tween != null && tween.IsActive() && ReferenceEquals(tween.target, gameObject)) return;
            tween = null;
            CreateTween(false, autoPlay);
        }

        public void CreateTween(bool regenerateIfExists = false, bool andPlay = true)
        {
            if (tween != null && tween.IsActive() && ReferenceEquals(tween.target, gameObject))
            {
                if (!regenerateIfExists) return;
                tween.Kill();
            }
            tween = null;

            Tweener t = Build();
            if (t == null) return;
            if (isFrom) t.From(isRelative);
            else t.SetRelative(isRelative);
            t.SetTarget(gameObject).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill)
                .SetEase(easeType).SetUpdate(isIndependentUpdate);
            if (!string.IsNullOrEmpty(id)) t.SetId(id);
            t.OnKill(() => { if (tween == t) tween = null; });
            if (onStart != null) t.OnStart(onStart.Invoke);
            if (onUpdate != null) t.OnUpdate(onUpdate.Invoke);
            if (onComplete != null) t.OnComplete(onComplete.Invoke);
            tween = t;
            if (andPlay) t.Play();
            else t.Pause();
        }

        private Tweener Build()
        {
            Transform tr = transform;
            switch (animationType)
            {
                case AnimationType.LocalRotate: return tr.DOLocalRotate(endValueV3, duration, optionalRotationMode);
                case AnimationType.Scale:
                    return tr.DOScale(optionalBool0 ? new Vector3(endValueFloat, endValueFloat, endValueFloat) : endValueV3, duration);
                case AnimationType.PunchScale: return tr.DOPunchScale(endValueV3, duration, optionalInt0, optionalFloat0);
                case AnimationType.Fade:
                    CanvasGroup group = Find<CanvasGroup>();
                    if (group != null) return group.DOFade(endValueFloat, duration);
                    Graphic faded = Find<Graphic>();
                    if (faded != null) return faded.DOFade(endValueFloat, duration);
                    Renderer fadedRenderer = Find<Renderer>();
                    return fadedRenderer != null ? fadedRenderer.material.DOFade(endValueFloat, duration) : null;
                case AnimationType.CameraFieldOfView:
                    Camera cam = Find<Camera>();
                    return cam != null ? cam.DOFieldOfView(endValueFloat, duration) : null;
                default: return null;
            }
        }

        private T Find<T>() where T : Component
        {
            T c = target as T;
            if (c == null) c = GetComponent<T>();
            return c;
        }

        public void DOPlay() => DOTween.Play(gameObject);
        public void DOPlayBackwards() => DOTween.PlayBackwards(gameObject);
        public void DOComplete() => DOTween.Complete(gameObject);
        public void DORewind() => DOTween.Rewind(gameObject);

        // fromHere re-reads a relative tween's start from where the target is now.
        public void DORestart(bool fromHere = false)
        {
            if (fromHere && isRelative) CreateTween(true, false);
            DOTween.Restart(gameObject);
        }

        public void DORestartById(string id) => DOTween.Restart(gameObject, id);
        public void DORestartAllById(string id) => DOTween.Restart(id);
        public void DOPlayBackwardsById(string id) => DOTween.PlayBackwards(gameObject, id);
        public void DOPauseAllById(string id) => DOTween.Pause(id);
    }
}
