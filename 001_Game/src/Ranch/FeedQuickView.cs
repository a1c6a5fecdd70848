/*
 * Confirmation dialog that shows a live cost for speeding up one animal's growth and runs a
 * caller-supplied action on confirm. SetLiveStock starts a per-frame coroutine on the text
 * component. That coroutine recomputes the cost from the animal's end time until growth is
 * finished. Both buttons stop the coroutine, clear the animal and the callback, and hide the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Ranch
{
    public class FeedQuickView : BaseView
    {
        private Action _callback;

        private LiveStock _liveStock;

        private Text _textContent;
        private Button _btnClose;
        private Button _btnConfirm;

        public FeedQuickView()
        {
        }

        protected override void OnBind()
        {
            _btnClose = transform.Find("Content/BtnGroup/BtnCancel").GetComponent<Button>();
            _btnClose.onClick.AddListener(() =>
            {
                // Stopping the coroutine keeps UpdateData from reading _liveStock after it is set
                // to null below.
                _textContent.StopAllCoroutines();
                _liveStock = null;
                _callback = null;
                Hide();
            });

            _btnConfirm = transform.Find("Content/BtnGroup/BtnOk").GetComponent<Button>();
            _btnConfirm.onClick.AddListener(() =>
            {
                // The callback runs before the state is cleared; once growth has finished it is
                // the closing action installed by UpdateData.
                if (_callback != null)
                {
                    _callback();
                }

                _textContent.StopAllCoroutines();
                _liveStock = null;
                _callback = null;
                Hide();
            });
            _textContent = transform.Find("Content/LabelContent").GetComponent<Text>();
        }

        public void SetLiveStock(LiveStock liveStock)
        {
            _btnClose.gameObject.SetActive(true);
            _btnConfirm.gameObject.SetActive(true);

            _liveStock = liveStock;
            // The coroutine's first step runs inside StartCoroutine, so if time has already run
            // out the completion callback is installed at once, and a later SetConfirmCallback
            // call would replace it.
            _textContent.StartCoroutine(UpdateData());
        }

        public void SetConfirmCallback(Action callback)
        {
            _callback = callback;
        }

        private IEnumerator UpdateData()
        {
            RanchInfo ranchInfo = CacheManager.GetData<RanchInfo>();
            var animalConfig = CacheManager.GetData<AnimalConfig>();
            var animalItem = animalConfig.data.Find(x => x.AnimalNo == _liveStock.AnimalNo);
            int finalWeight = _liveStock.Weight;

            while (true)
            {
                // Local ticks are shifted by FarmHttp.deltaNetTime before being compared with the
                // animal's EndTime.
                long nowTime = DateTime.Now.Ticks + FarmHttp.deltaNetTime;
                long deltaTime = _liveStock.EndTime.Ticks - nowTime;

                if (deltaTime <= 0)
                {
                    _btnClose.gameObject.SetActive(false);
                    _textContent.text = "动物成长完成,已无需催化。";
                    // Once growth is finished only the confirm button stays visible, and pressing
                    // it just clears the animal and hides the view.
                    _callback = () =>
                    {
                        _liveStock = null;
                        Hide();
                    };
                    yield break;
                }
                else
                {
                    // One second is 10,000,000 ticks and the division is done on long values, so
                    // the cost is the number of whole seconds left; for example 25,300,000 ticks
                    // gives 2.
                    float coin = Mathf.Ceil(deltaTime / 10000000);
                    _textContent.text = $"催化需要消耗{coin}金币,\r\n是否立即催化？";
                    yield return null;
                }
            }
        }
    }
}
