/*
 * Turns pointer input on a UI object into click callbacks. A short press fires the callback once
 * on release. Holding fires it once after the hold threshold, then again at a fixed interval until
 * release. The constructor reuses or adds an UpdateAdapter and a PointerDownUpAdapter on the
 * object and subscribes to both. Pointer-down resets the press state, the per-frame update adds up
 * held time, and pointer-up decides whether the release itself counts as a click.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Common.UI
{
    public class UIPressButton
    {
        /// <summary>
        /// True between pointer-down and pointer-up; OnUpdate does nothing while it is false.
        /// </summary>
        private bool _isPressing;
        /// <summary>
        /// Set once the hold passes _triggerTime; from then on repeats run and the release no
        /// longer clicks.
        /// </summary>
        private bool _isTrigger;
        private float _triggerTime = 0.7f;
        private float _triggerIntervalTime = 0.1f;
        /// <summary>
        /// Held time summed by OnUpdate: time since the press before triggering, time since the
        /// last repeat after.
        /// </summary>
        private float _pressDeltaTime;
        private Action _callback;

        private UpdateAdapter updateAdapter;
        private PointerDownUpAdapter pointerDownUpAdapter;

        public UIPressButton(Transform transform)
        {
            this.transform = transform;
            this.gameObject = this.transform.gameObject;
            this.updateAdapter = gameObject.GetComponent<UpdateAdapter>();
            if (this.updateAdapter == null)
            {
                this.updateAdapter = gameObject.AddComponent<UpdateAdapter>();
            }
            this.updateAdapter.update += OnUpdate;

            this.pointerDownUpAdapter = gameObject.GetComponent<PointerDownUpAdapter>();
            if (this.pointerDownUpAdapter == null)
            {
                this.pointerDownUpAdapter = gameObject.AddComponent<PointerDownUpAdapter>();
            }
            this.pointerDownUpAdapter.onPointerDown += OnPointerDown;
            this.pointerDownUpAdapter.onPointerUp += OnPointerUp;
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get; private set; }
        private void OnPointerDown(PointerEventData eventData)
        {
            this._isPressing = true;
            this._isTrigger = false;
            this._pressDeltaTime = 0.0f;
        }

        private void OnPointerUp(PointerEventData eventData)
        {
            this._isPressing = false;
            // A release before the hold threshold is an ordinary click; after repeats have
            // started, the release adds no extra click.
            if (!this._isTrigger)
            {
                this.OnClick();
            }
            this._isTrigger = false;
        }

        public void SetClickEvent(Action callback)
        {
            _callback = callback;
        }

        private void OnClick()
        {
            this._callback?.Invoke();
        }

        private void OnUpdate()
        {
            if (!this._isPressing)
            {
                return;
            }
            this._pressDeltaTime += Time.deltaTime;
            if (this._isTrigger)
            {
                // An if rather than a loop, so at most one repeat fires per frame even after a
                // long frame.
                if (this._pressDeltaTime >= this._triggerIntervalTime)
                {
                    // Subtracting instead of zeroing keeps the leftover, so repeats don't drift
                    // with frame length: 0.12 s held fires one click and leaves 0.02 s.
                    this._pressDeltaTime -= this._triggerIntervalTime;
                    this.OnClick();
                }
            }
            else
            {
                if (this._pressDeltaTime >= this._triggerTime)
                {
                    // Zeroing here starts the repeat timing from the first held click, so the
                    // second click comes 0.1 s after it.
                    this._pressDeltaTime = 0.0f;
                    this.OnClick();
                    this._isTrigger = true;
                }
            }
        }
    }
}
