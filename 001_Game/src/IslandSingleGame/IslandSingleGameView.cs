/*
 * Drives the single-player island screen's UI. The constructor finds every widget by path,
 * forwards button clicks to the presenter given through SetPresenter (the auto button raises
 * OnHangUpViewClick instead), and hides the close button, the single-die node and the cancel-auto
 * bar. Log and position-info calls pass straight to the LogView and PositionInfoView it owns. A
 * countdown bar is driven by a coroutine on the count sprite that compares DateTime.Now ticks with
 * the given window and calls back once the window has passed. Dice rolls play a looping Spine
 * animation whose next Complete event swaps in the face sprites, which stay for one second before
 * the dice hide and the caller's callback runs.
 */
using Framework.Core;
using DG.Tweening;
using Game.Common.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Game.Common;
using Game.IslandGame;
using System.Collections;

namespace Game.IslandSingleGame
{
    public class IslandSingleGameView : UIView
    {
        /// <summary>
        /// Set by SetPresenter; every click handler checks it for null at click time, so clicks
        /// that arrive before that call do nothing.
        /// </summary>
        private IIslandSingleGamePresenter _presenter;
        private Button _btnDice;
        private Button _autoDice;
        private Transform _nodeDice;
        private Button _btnSetting;
        private SkeletonGraphic _spineDice;
        private Image _spriteDice;

        private Transform _nodeDice2;
        private SkeletonGraphic _spineDice2;
        private Image _sprite1Dice2;
        private Image _sprite2Dice2;

        private Transform _nodeCount;
        private Image _spriteCount;

        private PositionInfoView _positionInfoView;
        private ScrollRect _scrollViewMap;

        private LogView _logView;

        private Button _btnClose;

        private Transform _nodeCancelAuto;
        private Button _btnCancelAuto;

        /// <summary>
        /// Parent of the dice button and the count bar; SetCancelAutoActive moves it aside while
        /// auto play is on.
        /// </summary>
        private Transform _nodeBtnDiceRoot;

        /// <summary>
        /// Capped face values of the latest roll, written by StartDice; _numDice2 changes only on
        /// two-dice rolls.
        /// </summary>
        private int _numDice1 = 0;
        private int _numDice2 = 0;

        /// <summary>
        /// The running countdown coroutine, or null when none runs; IsCounting reads it and
        /// StopCount uses it to stop that coroutine.
        /// </summary>
        private IEnumerator _countRoutine;

        /// <summary>
        /// One-shot actions set by StartDice; the matching Spine Complete handler runs each once
        /// and then clears it.
        /// </summary>
        private Action _spineDiceCompleteCallback = null;
        private Action _spineDice2CompleteCallback = null;

        /// <summary>
        /// Raised by the auto-dice button in place of a presenter call; a click with no subscriber
        /// is ignored.
        /// </summary>
        public Action OnHangUpViewClick;

        public IslandSingleGameView(RectTransform transform): base(transform) 
        {
            _btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(()=>{
                if (_presenter != null) {
                    _presenter.OnCloseClick();
                }
            });
            _btnClose.gameObject.SetActive(false);

            _btnSetting = this.transform.Find("Content/BtnSetting").GetComponent<Button>();
            _btnSetting.onClick.AddListener(()=> {
                if(_presenter != null) {
                    _presenter.OnSettingClick();
                }
            });

            _nodeBtnDiceRoot = this.transform.Find("Content/DiceRoot/Dice");
            _btnDice = this.transform.Find("Content/DiceRoot/Dice/BtnDice").GetComponent<Button>();
            _btnDice.onClick.AddListener(()=> {
                if(_presenter != null) {
                    _presenter.OnDiceClick();
                }
            });
            _autoDice = this.transform.Find("Content/DiceRoot/AutoDice").GetComponent<Button>();
            _autoDice.onClick.AddListener(()=> {
                if(OnHangUpViewClick == null) {
                    return;
                }
                OnHangUpViewClick();
            });
            _nodeCount = this.transform.Find("Content/DiceRoot/Dice/Count");
            _spriteCount = this.transform.Find("Content/DiceRoot/Dice/Count/SpriteCount").GetComponent<Image>();

            _logView = new LogView(this.transform.Find("Content/EventLogView"));

            _nodeDice = this.transform.Find("Content/Dice");
            _spineDice = this.transform.Find("Content/Dice/Spine").GetComponent<SkeletonGraphic>();
            _spriteDice = this.transform.Find("Content/Dice/Sprite").GetComponent<Image>();

            _nodeDice2 = this.transform.Find("Content/Dice2");
            _spineDice2 = this.transform.Find("Content/Dice2/Spine").GetComponent<SkeletonGraphic>();
            _sprite1Dice2 = this.transform.Find("Content/Dice2/Sprite1").GetComponent<Image>();
            _sprite2Dice2 = this.transform.Find("Content/Dice2/Sprite2").GetComponent<Image>();

            // Initialize(false) builds the skeleton and its AnimationState now, so the Complete
            // subscriptions below have a state to attach to.
            _spineDice.Initialize(false);
            _spineDice2.Initialize(false);

            // These handlers stay subscribed for the view's lifetime and act only while StartDice
            // has left a pending callback.
            _spineDice.AnimationState.Complete += OnSpineDiceComplete;
            _spineDice2.AnimationState.Complete += OnSpineDice2Complete;

            var posInfoNode = this.transform.Find("Content/PositionInfoView");
            _positionInfoView = new PositionInfoView();
            _positionInfoView.BindWidget(posInfoNode);
            HidePositionInfo();

            _nodeDice.gameObject.SetActive(false);

            _scrollViewMap = this.transform.Find("Content/Map").GetComponent<ScrollRect>();

            HidePositionInfo();
            SetLogViewVisible(true);

            _btnCancelAuto = this.transform.Find("Content/CancelRoot/BtnCancelAuto").GetComponent<Button>();
            _btnCancelAuto.onClick.AddListener(() => {
                if (_presenter != null)
                {
                    _presenter.OnCancelAutoClick();
                }
            });

            _nodeCancelAuto = this.transform.Find("Content/CancelRoot");
            _nodeCancelAuto.gameObject.SetActive(false);

        }

        public void SetPresenter(IIslandSingleGamePresenter presenter) { 
            _presenter = presenter;
        }


        /// <summary>
        /// While auto play is active the cancel bar shows and the dice-button root is shifted to
        /// local x 3000 instead of being deactivated; turning it off puts the root back at the
        /// origin.
        /// </summary>
        public void SetCancelAutoActive(bool active) {
            _nodeCancelAuto.gameObject.SetActive(active);

            if (active)
            {
                _nodeBtnDiceRoot.localPosition = new Vector2(3000,0);
            }
            else {
                _nodeBtnDiceRoot.localPosition = Vector2.zero;
            }
        }

        public void SetBtnCloseActive(bool active) { 
            _btnClose.gameObject.SetActive(active);
        }

        /// <summary>
        /// Disabling first calls StopMovement, which zeroes the scroll velocity so a fling in
        /// progress does not carry over; enabling just turns the ScrollRect back on.
        /// </summary>
        public void SetMapControlable(bool value) {
            if (value) {
                _scrollViewMap.enabled = value;
            } else {
                _scrollViewMap.StopMovement();
                _scrollViewMap.enabled = value;
            }

        }

        #region log view
        public void InitLogs(List<GameLog> logs) { 
            _logView.InitLogs(logs);
        }

        public void AddLog(GameLog log) { 
            _logView.AddLog(log);
        }

        public void ClearLogs() { 
            _logView.ClearLogs();
        }

        public void SetLogViewVisible(bool visible) { 
            _logView.SetLogViewVisible(visible);
        }

        public void ShowLogView() { 
            _logView.ShowLogView();
        }

        public void HideLogView() { 
            _logView.HideLogView();
        }

        #endregion

        #region 
        public void ShowPositionEffect(string info, SingleMapEffect mapEffect, IslandSingleGameModule module, Vector2 offset, float scale) {
            _positionInfoView.ShowEffect(info, mapEffect, module, offset, scale);
        }

        public void ShowPositionEffectAsMonster(MapMonsterInfo info, SingleMapEffect mapEffect, IslandSingleGameModule module, Vector2 offset, float scale) {
            _positionInfoView.ShowEffectAsMonster(info, mapEffect, module, offset, scale);
        }

        public void ShowPositionMonster(MapMonsterInfo info, MapMonster monster, IslandSingleGameModule module, Vector2 offset, float scale) {
            _positionInfoView.ShowMonster(info, monster, module, offset, scale);
        }

        public void HidePositionInfo() {
            _positionInfoView.Hide();
        }
        #endregion

        /// <summary>
        /// The manual and auto dice buttons are always shown or hidden together.
        /// </summary>
        public void SetBtnDiceActive(bool active) { 
            _btnDice.gameObject.SetActive(active);
            _autoDice.gameObject.SetActive(active);
        }

        #region spine and count
        /// <summary>
        /// startTime and endTime are compared with DateTime.Now.Ticks, so they must be local
        /// DateTime ticks in 100 ns units. A countdown already on screen is stopped first without
        /// its callback, so only the newest endCallback can fire.
        /// </summary>
        public void StartCount(long startTime, long endTime, Action endCallback) { 
            if (_nodeCount.gameObject.activeSelf) { 
                StopCount();
            }

            _nodeCount.gameObject.SetActive(true);
            // The countdown coroutine is hosted on this Image component, so stopping its
            // coroutines drops any routine still attached to it.
            _spriteCount.StopAllCoroutines();

            var nowTime = DateTime.Now.Ticks;
            // Initial fill is elapsed time over the whole window, e.g. 3 s into a 10 s window
            // gives 0.3.
            var spriteProgress = (float)(nowTime - startTime) / (float)(endTime - startTime);
            _spriteCount.fillAmount = spriteProgress;

            _countRoutine = DoCountRoutine(startTime, endTime, endCallback);
            _spriteCount.StartCoroutine(_countRoutine);
        }


        /// <summary>
        /// Runs once per frame. Fill is remaining time over the whole window, clamped at 0: a 10 s
        /// window with 4 s left gives 0.4. On the first frame where now is past endTime it calls
        /// endCallback once, sets _countRoutine to null so IsCounting turns false, and ends; the
        /// count node itself stays visible.
        /// </summary>
        private IEnumerator DoCountRoutine(long startTime, long endTime, Action endCallback) {
            while (true) { 
                var nowTime = DateTime.Now.Ticks;
                var leftTime = (endTime - nowTime) / TimeSpan.TicksPerSecond;
                leftTime = Math.Max(0, leftTime);

                var spriteProgress = (float)(endTime - nowTime) / (float)(endTime - startTime);
                spriteProgress = Math.Max(0, spriteProgress);
                _spriteCount.fillAmount = spriteProgress;
                if (nowTime>endTime) { 
                    if (endCallback != null) { 
                        endCallback();
                    }
                    _countRoutine = null;
                    yield break;
                }
                yield return null;
            }
        }

        public bool IsCounting() { 
            return _countRoutine != null;
        }
        /// <summary>
        /// Stops the countdown without calling its endCallback and hides the count node; also works
        /// when no countdown is running.
        /// </summary>
        public void StopCount() { 
            if (_countRoutine != null) { 
                _spriteCount.StopCoroutine(_countRoutine);
                _countRoutine = null;
            }
            _nodeCount.gameObject.SetActive(false);
        }

        /// <summary>
        /// Exactly one entry in dice uses the single-die node; any other count uses the two-dice
        /// node and reads only the first two entries. Faces are capped at 6 when picking the icon,
        /// e.g. 8 loads Textures/IconDice/6, while lower values pass through unchanged. callback
        /// runs after the faces have been visible for showTime seconds.
        /// </summary>
        public void StartDice(List<int> dice, Action callback) { 
            // Restarting while either die is showing cancels the pending hide, so the earlier
            // callback never fires.
            if (_nodeDice.gameObject.activeSelf || _nodeDice2.gameObject.activeSelf) {
                StopDice();
            }
            var showTime = 1f;
            if (dice.Count == 1)
            {
                _nodeDice.gameObject.SetActive(true);
                _spineDice.gameObject.SetActive(true);
                _spriteDice.gameObject.SetActive(false);


                // Clearing the tracks and resetting to the setup pose restarts the looping roll
                // from its first frame; the loop's next Complete event ends the roll.
                _spineDice.AnimationState.ClearTracks();
                _spineDice.Skeleton.SetToSetupPose();
                _spineDice.AnimationState.SetAnimation(0, _spineDice.startingAnimation, true);


                var num = Math.Min(6, dice[0]);
                _numDice1 = num;

                var path = $"Textures/IconDice/{num}";
                var sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                _spriteDice.sprite = sprite;
                // On the next Complete event the spine is swapped for the face sprite, and the
                // timed hide starts on that sprite so StopDice can stop it.
                _spineDiceCompleteCallback = () => {
                    _spineDice.gameObject.SetActive(false);
                    _spriteDice.gameObject.SetActive(true);
                    _spriteDice.StartCoroutine(DelayToHideDice(showTime, callback));
                };
            }
            else {
                _nodeDice2.gameObject.SetActive(true);
                _spineDice2.gameObject.SetActive(true);
                _sprite1Dice2.gameObject.SetActive(false);
                _sprite2Dice2.gameObject.SetActive(false);

                _spineDice2.AnimationState.ClearTrack(0);
                // The roll loops on track 0 until its Complete event triggers the callback below.
                _spineDice2.AnimationState.SetAnimation(0, _spineDice2.startingAnimation, true);

                var num1 = Math.Min(6, dice[0]);
                var num2 = Math.Min(6, dice[1]);
                _numDice1 = num1;
                _numDice2 = num2;

                var path1 = $"Textures/IconDice/{num1}";
                var path2 = $"Textures/IconDice/{num2}";
                var sprite1 = Manager<ResManager>.Instance.Load<Sprite>(path1);
                _sprite1Dice2.sprite = sprite1;
                var sprite2 = Manager<ResManager>.Instance.Load<Sprite>(path2);
                _sprite2Dice2.sprite = sprite2;

                // On the next Complete event both faces appear, the roll track is cleared and the
                // spine hidden, and the hide timer runs on the first face sprite, whose coroutines
                // StopDice stops.
                _spineDice2CompleteCallback = ()=> {
                    _sprite1Dice2.gameObject.SetActive(true);
                    _sprite2Dice2.gameObject.SetActive(true);
                    _spineDice2.AnimationState.ClearTrack(0);
                    _spineDice2.gameObject.SetActive(false);
                    _sprite1Dice2.StartCoroutine(DelayToHideDice2(showTime, callback));
                };
            }
        }

        /// <summary>
        /// After showTime seconds the spine is made the visible child again for the next roll, the
        /// die node is hidden, and only then is the caller's callback invoked.
        /// </summary>
        IEnumerator DelayToHideDice(float showTime, Action callback) {
            yield return new WaitForSeconds(showTime);
            _spineDice.gameObject.SetActive(true);
            _spriteDice.gameObject.SetActive(false);
            _nodeDice.gameObject.SetActive(false);
            if (callback != null) {
                callback();
            }
        }

        /// <summary>
        /// Same timed hide for the two-dice node: both faces, the spine and the node are hidden
        /// before the callback runs.
        /// </summary>
        IEnumerator DelayToHideDice2(float showTime, Action callback) {
            yield return new WaitForSeconds(showTime);
            _sprite1Dice2.gameObject.SetActive(false);
            _sprite2Dice2.gameObject.SetActive(false);
            _spineDice2.gameObject.SetActive(false);
            _nodeDice2.gameObject.SetActive(false);
            if (callback != null) {
                callback();
            }
        }
        /// <summary>
        /// Spine raises Complete at the end of each loop pass; the pending callback runs once and
        /// is cleared, so later passes do nothing until StartDice sets a new one.
        /// </summary>
        private void OnSpineDiceComplete(Spine.TrackEntry trackEntry)
        {
            if (_spineDiceCompleteCallback != null)
            {
                _spineDiceCompleteCallback();
                _spineDiceCompleteCallback = null;
            }
        }

        private void OnSpineDice2Complete(Spine.TrackEntry trackEntry)
        {
            if (_spineDice2CompleteCallback != null)
            {
                _spineDice2CompleteCallback();
                _spineDice2CompleteCallback = null;
            }
        }

        /// <summary>
        /// Hides both dice nodes and stops coroutines on the components that host the hide timers,
        /// so the callback of an earlier StartDice never runs.
        /// </summary>
        public void StopDice() { 
            _nodeDice.gameObject.SetActive(false);
            _spineDice.StopAllCoroutines();
            _spriteDice.StopAllCoroutines();

            _nodeDice2.gameObject.SetActive(false);
            _spineDice2.StopAllCoroutines();
            _sprite1Dice2.StopAllCoroutines();
        }

        #endregion
    }
}
