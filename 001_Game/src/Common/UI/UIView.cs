/*
 * Each view keeps the position and scale it was loaded at as its rest pose and starts inactive.
 * Every show goes through ShowAt, which kills tweens, restores the rest pose and activates the
 * object. An animated show then sets a start pose and tweens back to rest. Hide kills tweens and
 * deactivates the view, at once or when its tween completes, and restores the rest pose either
 * way, so the next show starts clean. The CanvasGroup, mask and adapter components are fetched or
 * added on first need and reused.
 */
using System;
using System.Collections;
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Common.UI
{
    /// <summary>
    /// Base of the module views: wraps the view's root, shows and hides it (optionally animated
    /// through DOTween) and runs coroutines and per-frame callbacks on a MonoBehaviourAdapter
    /// added to the root.
    /// </summary>
    public abstract class UIView
    {
        /// <summary>
        /// Default seconds for animated Show and Hide.
        /// </summary>
        private const float DefaultDuration = 0.35f;

        public RectTransform transform { get; private set; }

        public GameObject gameObject { get; private set; }

        private MonoBehaviourAdapter _adapter;
        private UpdateAdapter _updateAdapter;
        /// <summary>
        /// Fetched or added on the first fade; from then on KillTweens and ResetState also cover
        /// its alpha.
        /// </summary>
        private CanvasGroup _canvasGroup;
        /// <summary>
        /// Made by the first masked show and kept; unmasked shows only deactivate it.
        /// </summary>
        private RectTransform _mask;

        private readonly Vector3 _restPosition;
        private readonly Vector3 _restScale;

        protected UIView(RectTransform rectTransform)
        {
            this.transform = rectTransform;
            this.gameObject = rectTransform.gameObject;
            // Animations start from and return to the place the view was loaded at.
            _restPosition = rectTransform.localPosition;
            _restScale = rectTransform.localScale;
            // A view stays hidden until its module shows it.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the view at once, over a mask that dims and blocks the views below it.
        /// </summary>
        public void Show()
        {
            ShowMask(true);
            ShowAt();
        }

        /// <summary>
        /// Shows the view at once, without the mask (full-screen views).
        /// </summary>
        public void ShowAsNoMask()
        {
            ShowMask(false);
            ShowAt();
        }

        /// <summary>
        /// No source transform, so StartingAt here only grows in place.
        /// </summary>
        public void Show(AnimationShowType type, float duration = DefaultDuration, Ease ease = Ease.OutBack, float delay = 0)
        {
            Show(type, null, duration, ease, delay);
        }

        /// <summary>
        /// StartingAt grows the view out of the from object's position; without one it grows in place.
        /// </summary>
        public void Show(AnimationShowType type, Transform from, float duration, Ease ease)
        {
            Show(type, from, duration, ease, 0);
        }

        /// <summary>
        /// ShowAt runs first so each case sets its start pose from rest. A delay leaves the view at
        /// that start pose until the tween begins.
        /// </summary>
        private void Show(AnimationShowType type, Transform from, float duration, Ease ease, float delay)
        {
            ShowMask(true);
            ShowAt();

            Tweener tweener;
            switch (type)
            {
                case AnimationShowType.Alpha:
                    tweener = FadeFrom(0, duration);
                    break;
                case AnimationShowType.FadeInAndScale:
                    // The scale tween takes ease and delay here; the fade keeps DOTween's default
                    // ease.
                    transform.localScale = _restScale * 0.5f;
                    transform.DOScale(_restScale, duration).SetEase(ease).SetDelay(delay);
                    tweener = FadeFrom(0, duration);
                    break;
                case AnimationShowType.Bottom:
                case AnimationShowType.ShowFromBottom:
                case AnimationShowType.TranslateFromBottomToTop:
                    // Example: under a 1080x1920 parent the view starts 1920 below rest and slides
                    // up.
                    transform.localPosition = _restPosition + new Vector3(0, -GetAreaSize().y, 0);
                    tweener = transform.DOLocalMove(_restPosition, duration);
                    break;
                case AnimationShowType.FromRight:
                case AnimationShowType.RightToLeft:
                    transform.localPosition = _restPosition + new Vector3(GetAreaSize().x, 0, 0);
                    tweener = transform.DOLocalMove(_restPosition, duration);
                    break;
                case AnimationShowType.StartingAt:
                    // Without a source or a parent, only the scale grows.
                    if (from != null && transform.parent != null)
                    {
                        // Converts the source's world position into the parent's space, the space
                        // localPosition uses.
                        transform.localPosition = transform.parent.InverseTransformPoint(from.position);
                        transform.DOLocalMove(_restPosition, duration).SetEase(ease).SetDelay(delay);
                    }
                    transform.localScale = Vector3.zero;
                    tweener = transform.DOScale(_restScale, duration);
                    break;
                default:
                    // SCALE, Scale, SHOW_ZOOM_IN, PopUp, Grow: grow from nothing.
                    transform.localScale = Vector3.zero;
                    tweener = transform.DOScale(_restScale, duration);
                    break;
            }
            // Fades are left out so their easing stays linear rather than taking the overshooting
            // default.
            if (type != AnimationShowType.Alpha && type != AnimationShowType.FadeInAndScale)
            {
                tweener.SetEase(ease);
            }
            tweener.SetDelay(delay);
        }

        /// <summary>
        /// Hides the view at once.
        /// </summary>
        public void Hide()
        {
            // DOKill by default doesn't complete tweens, so a running animated hide's complete
            // callback is dropped.
            KillTweens();
            gameObject.SetActive(false);
            ResetState();
        }

        /// <summary>
        /// Hides the view at once, then calls onComplete.
        /// </summary>
        public void Hide(Action onComplete)
        {
            Hide();
            onComplete?.Invoke();
        }

        public void Hide(AnimationHideType type, Action complete = null)
        {
            Hide(type, DefaultDuration, Ease.InBack, 0, complete);
        }

        /// <summary>
        /// Plays the animation, then deactivates the view, puts it back at rest and calls complete.
        /// </summary>
        public void Hide(AnimationHideType type, float duration, Ease ease = Ease.InBack, float delay = 0, Action complete = null)
        {
            // Drops any tween still running, including an earlier hide's OnComplete, so only this
            // hide's complete runs.
            KillTweens();
            Tweener tweener;
            switch (type)
            {
                case AnimationHideType.Alpha:
                case AnimationHideType.FadeOut:
                    // Fades from full alpha to 0, whatever the alpha was.
                    tweener = FadeFrom(1, duration, 0);
                    break;
                case AnimationHideType.Bottom:
                case AnimationHideType.HideToBottom:
                case AnimationHideType.TranslateFromTopToBottom:
                case AnimationHideType.Sink:
                    // Example: under a 1920-high parent the view sinks 1920 below rest.
                    tweener = transform.DOLocalMove(_restPosition + new Vector3(0, -GetAreaSize().y, 0), duration).SetEase(ease);
                    break;
                case AnimationHideType.RightToLeft:
                case AnimationHideType.ToLeft:
                    tweener = transform.DOLocalMove(_restPosition + new Vector3(-GetAreaSize().x, 0, 0), duration).SetEase(ease);
                    break;
                case AnimationHideType.Freeze:
                    // Stays as it is for the duration.
                    tweener = transform.DOLocalMove(transform.localPosition, duration);
                    break;
                default:
                    // BigToSmall, SCALE, Scale, ToScale, PopDown: shrink to nothing.
                    tweener = transform.DOScale(Vector3.zero, duration).SetEase(ease);
                    break;
            }
            // Deactivates before restoring the rest pose, so the reset is never drawn.
            tweener.SetDelay(delay).OnComplete(() =>
            {
                gameObject.SetActive(false);
                ResetState();
                complete?.Invoke();
            });
        }

        /// <summary>
        /// The UpdateAdapter is added on the first call and reused; RemoveUpdate before any
        /// AddUpdate does nothing.
        /// </summary>
        public void AddUpdate(Action update)
        {
            if (_updateAdapter == null)
            {
                _updateAdapter = gameObject.AddComponent<UpdateAdapter>();
            }
            _updateAdapter.update += update;
        }

        public void RemoveUpdate(Action update)
        {
            if (_updateAdapter == null)
            {
                return;
            }
            _updateAdapter.update -= update;
        }

        /// <summary>
        /// Unity stops coroutines when their object deactivates, so hiding the view ends them;
        /// StopCoroutine needs the same IEnumerator instance.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            GetAdapter().StartCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            GetAdapter().StopCoroutine(routine);
        }

        public void StopAllCoroutines()
        {
            GetAdapter().StopAllCoroutines();
        }

        private MonoBehaviourAdapter GetAdapter()
        {
            if (_adapter == null)
            {
                _adapter = gameObject.GetComponent<MonoBehaviourAdapter>();
                if (_adapter == null)
                {
                    _adapter = gameObject.AddComponent<MonoBehaviourAdapter>();
                }
            }
            return _adapter;
        }

        private void ShowAt()
        {
            KillTweens();
            ResetState();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The mask is a full-size image behind the view's own children, made on first use.
        /// </summary>
        private void ShowMask(bool show)
        {
            if (!show)
            {
                if (_mask != null)
                {
                    _mask.gameObject.SetActive(false);
                }
                return;
            }
            if (_mask == null)
            {
                var go = new GameObject("ViewMask");
                _mask = go.AddComponent<RectTransform>();
                _mask.SetParent(transform);
                _mask.SetAsFirstSibling();
                _mask.localScale = Vector3.one;
                _mask.localPosition = Vector3.zero;
                _mask.anchorMin = Vector2.zero;
                _mask.anchorMax = Vector2.one;
                _mask.sizeDelta = Vector2.zero;
                go.AddComponent<CanvasRenderer>();
                go.AddComponent<Image>().color = new Color(0, 0, 0, 0.6f);
            }
            _mask.gameObject.SetActive(true);
        }

        /// <summary>
        /// The alpha is set to the start value at once, so no frame shows the old alpha.
        /// </summary>
        private Tweener FadeFrom(float start, float duration, float end = 1)
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = gameObject.GetComponent<CanvasGroup>();
                if (_canvasGroup == null)
                {
                    _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                }
            }
            _canvasGroup.alpha = start;
            return _canvasGroup.DOFade(end, duration);
        }

        private void KillTweens()
        {
            // Kills the move and scale tweens, which target the transform; fades target the
            // CanvasGroup and need their own kill.
            transform.DOKill();
            if (_canvasGroup != null)
            {
                _canvasGroup.DOKill();
            }
        }

        private void ResetState()
        {
            transform.localPosition = _restPosition;
            transform.localScale = _restScale;
            if (_canvasGroup != null)
            {
                _canvasGroup.alpha = 1;
            }
        }

        /// <summary>
        /// Slide distance: the parent's area (the screen for a view under the UI root), else the
        /// view's own.
        /// </summary>
        private Vector2 GetAreaSize()
        {
            var parent = transform.parent as RectTransform;
            var rect = parent != null ? parent.rect : transform.rect;
            return new Vector2(rect.width, rect.height);
        }
    }

    /// <summary>
    /// Adds a presenter of type T, stored at construction.
    /// </summary>
    public abstract class UIView<T> : UIView
    {
        private T _presenter;
        
        public UIView(T presenter, UnityEngine.RectTransform rectTranform) : base(rectTranform)
        {
            this._presenter = presenter;
        }
    }
}
