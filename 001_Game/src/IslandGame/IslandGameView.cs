/*
 * Main island board screen that builds its widgets from fixed child paths in the constructor and
 * routes button presses to the presenter, while the presenter drives it back through setters. A
 * dice roll runs as a chain: StartDice plays a looping Spine roll, the Spine Complete event swaps
 * in static face sprites, and a coroutine hides them after one second and invokes the caller's
 * callback. A countdown coroutine fills a sprite from tick timestamps, and the position-info panel
 * hosts a borrowed map effect. Log operations are delegated to a LogView.
 */
using Game.Common.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using Framework.Core.UI;

namespace Game.IslandGame
{
    public class IslandGameView : UIView
    {
        /// <summary>
        /// Null until SetPresenter is called. Every button handler checks it, so early clicks are
        /// ignored.
        /// </summary>
        private IIslandGamePresenter _presenter;

        private Button _btnDice;
        private Transform _nodeDice;
        private Button _btnSetting;
        private Text _labelCoin;
        private SkeletonGraphic _spineDice;
        private Image _spriteDice;
        private Transform _nodeDice2;
        private SkeletonGraphic _spineDice2;
        private Image _sprite1Dice2;
        private Image _sprite2Dice2;
        /// <summary>
        /// One-shot actions armed by StartDice and run by the matching Spine Complete handler,
        /// which clears them after use.
        /// </summary>
        private Action _spineDiceCompleteCallback;
        private Action _spineDice2CompleteCallback;
        private Transform _nodeCount;
        private Image _spriteCount;
        private Transform _nodePositionInfo;
        private Text _labelPositionInfo;
        private Transform _nodePosInfoEffectRoot;
        /// <summary>
        /// Effect currently parented under the position-info panel. It is released only when
        /// ShowPositionInfo replaces it, not when the panel is hidden.
        /// </summary>
        private MapEffect _mapEffect;
        private ScrollRect _scrollViewMap;
        private LogView _logView;
        private Button _btnClose;
        private Transform _nodeCancelAuto;
        private Button _btnCancelAuto;
        private Transform _nodeBtnDiceRoot;

        private Transform _nodeLook;


        /// <summary>
        /// Every child is looked up by a fixed path, so a missing node makes the chained
        /// GetComponent call throw. The constructor ends in a known start state: the close button,
        /// dice, position info, cancel-auto and look nodes are hidden, and the log view is shown.
        /// </summary>
        public IslandGameView(RectTransform transform) : base(transform)
        {
            _btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(() =>
            {
                if(_presenter != null)
                {
                    _presenter.OnCloseClick();
                }
            });
            _btnClose.gameObject.SetActive(false);

            _btnSetting = transform.Find("Content/BtnSetting").GetComponent<Button>();
            _btnSetting.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnSettingClick();
                }
            });

            _labelCoin = transform.Find("Content/Coin/LabelValue").GetComponent<Text>();

            _nodeBtnDiceRoot = transform.Find("Content/DiceRoot/Dice");
            _btnDice = transform.Find("Content/DiceRoot/Dice/BtnDice").GetComponent<Button>();
            _btnDice.onClick.AddListener(()=>
            {
                if(_presenter != null)
                {
                    _presenter.OnDiceClick();
                }
            });

            _nodeCount = transform.Find("Content/DiceRoot/Dice/Count");
            _spriteCount = transform.Find("Content/DiceRoot/Dice/Count/SpriteCount").GetComponent<Image>();

            
            _nodeDice = transform.Find("Content/Dice");
            _spineDice = transform.Find("Content/Dice/Spine").GetComponent<SkeletonGraphic>();
            _spriteDice = transform.Find("Content/Dice/Sprite").GetComponent<Image>();

            _logView = new LogView(transform.Find("Content/EventLogView"));

            _nodeDice2 = transform.Find("Content/Dice2");
            _spineDice2 = transform.Find("Content/Dice2/Spine").GetComponent<SkeletonGraphic>();
            _sprite1Dice2 = transform.Find("Content/Dice2/Sprite1").GetComponent<Image>();
            _sprite2Dice2 = transform.Find("Content/Dice2/Sprite2").GetComponent<Image>();

            // Initialize(false) builds the skeleton and its AnimationState up front, so the
            // Complete handlers below have a state to attach to.
            _spineDice.Initialize(false);
            _spineDice2.Initialize(false);

            _spineDice.AnimationState.Complete += OnSpineDiceComplete;
            _spineDice2.AnimationState.Complete += OnSpineDice2Complete;

            _nodePositionInfo = transform.Find("Content/PositionInfoView");
            _nodePosInfoEffectRoot = transform.Find("Content/PositionInfoView/EffectRoot");
            _labelPositionInfo = _nodePositionInfo.Find("PositionInfo/LabelDes").GetComponent<Text>();
            // The whole panel is a button, so a tap anywhere on it dismisses the info.
            Button btnPositionInfo = transform.Find("Content/PositionInfoView").GetComponent<Button>();
            btnPositionInfo.onClick.AddListener(() =>
            {
                HidePositionInfo();
            });
            HidePositionInfo();
            _nodeDice.gameObject.SetActive(false);

            _scrollViewMap = transform.Find("Content/Map").GetComponent<ScrollRect>();

            // Places the log panel instantly in its shown position, which needs the LogView built
            // above.
            SetLogViewVisible(true);

            _btnCancelAuto = transform.Find("Content/CancelRoot/BtnCancelAuto").GetComponent<Button>();
            _btnCancelAuto.onClick.AddListener(()=>
            {
                if(_presenter != null)
                {
                    _presenter.OnCancelAutoClick();
                }
            });
            _nodeCancelAuto = transform.Find("Content/CancelRoot");
            _nodeCancelAuto.gameObject.SetActive(false);

            _nodeLook = transform.Find("Content/NodeLook");
            SetLookActive(false);
        }

        public void SetPresenter (IIslandGamePresenter presenter)
        {
            _presenter = presenter;
        }

        public void SetLookActive(bool active)
        {
            _nodeLook.gameObject.SetActive(active);
        }

        public void SetCoin(int coin)
        {
            _labelCoin.text = coin.ToString();
        }

        /// <summary>
        /// While auto play is on, the dice button root is moved 3000 units along x instead of being
        /// deactivated. It is put back at the origin when auto play ends.
        /// </summary>
        public void SetCancelAutoActive(bool active)
        {
            _nodeCancelAuto.gameObject.SetActive(active);
            if(active)
            {
                _nodeBtnDiceRoot.localPosition = new Vector2(3000, 0);
            }
            else
            {
                _nodeBtnDiceRoot.localPosition = Vector2.zero;
            }
        }

        public void SetBtnCloseActive(bool active)
        {
          _btnClose.gameObject.SetActive(active);

        }

        /// <summary>
        /// StopMovement zeroes the scroll velocity before the rect is disabled, so leftover inertia
        /// is not applied when the map is enabled again.
        /// </summary>
        public void SetMapControlable(bool value)
        {
            if (value)
            {
                _scrollViewMap.enabled = value;
            }
            else
            {
                _scrollViewMap.StopMovement();
                _scrollViewMap.enabled = value;
            }
        }

        /// <summary>
        /// LogView keeps logs by reference, so later AddLog calls insert into the caller's list.
        /// </summary>
        public void InitLogs(List<GameLog> logs)
        {
            _logView.InitLogs(logs);
        }

        public void AddLog(GameLog log)
        {
            _logView.AddLog(log);
        }

        public void ClearLogs()
        {
            _logView.ClearLogs();
        }

        public void SetLogViewVisible(bool visible)
        {
            _logView.SetLogViewVisible(visible);
        }

        public void ShowLogView()
        {
            _logView.ShowLogView();
        }

        public void HideLogView()
        {
            _logView.HideLogView();
        }

        /// <summary>
        /// effManager must be the manager the previous effect came from, because that effect is
        /// handed to it for release. A null mapEffect only clears the old effect and shows the
        /// text. A new effect is reparented under the panel's effect root, scaled by scale times
        /// 100 (scale 0.5 gives a local scale of 50), placed at offset and sorted above the UI.
        /// </summary>
        public void ShowPositionInfo(string info, MapEffect mapEffect, MapEffectManager effManager, Vector2 offset, float scale)
        {
            if(_mapEffect != null)
            {
                effManager.ReleaseEffect(_mapEffect);
                _mapEffect = null;
            }
            if (mapEffect != null)
            {
                _mapEffect = mapEffect;
                _mapEffect.node.gameObject.SetActive(true);
                _mapEffect.node.SetParent(_nodePosInfoEffectRoot);
                _mapEffect.node.localScale = scale * Vector2.one * 100;
                _mapEffect.node.localPosition = offset;
                _mapEffect.SetSortingLayerOverUI();
            }
            _nodePositionInfo.gameObject.SetActive(true);
            _labelPositionInfo.text = info;
        }

        public void HidePositionInfo()
        {
            _nodePositionInfo.gameObject.SetActive(false);
        }

        public void SetBtnDiceActive(bool active)
        {
            _btnDice.gameObject.SetActive(active);
        }

        public void StartCount(long startTime, long endTime)
        {
            // Restarting first cancels the running fill coroutine, so two routines never write to
            // the same image.
            if(_nodeCount.gameObject.activeSelf)
            {
                this.StopCount();
            }
            _nodeCount.gameObject.SetActive(true);
            long nowTime = DateTime.Now.Ticks;
            // The times are compared with DateTime.Now.Ticks, so they must be local-time ticks. If
            // start and end are equal, this float division yields infinity or NaN instead of
            // throwing.
            float progress = (float)(nowTime - startTime) / (float)(endTime - startTime);
            _spriteCount.fillAmount = progress;
            // Runs on the image so that StopCount can cancel it with StopAllCoroutines.
            _spriteCount.StartCoroutine(DoCountRoutine(startTime, endTime));
        }

        /// <summary>
        /// Each frame sets the fill to the remaining share of the span: start 0, end 100 and now 40
        /// give 0.6. The share is clamped at 0, and once now passes end the routine stops itself.
        /// </summary>
        private IEnumerator DoCountRoutine(long startTime, long endTime)
        {
            while (true)
            {
                long nowTime = DateTime.Now.Ticks;
                // Ticks are 100 ns, so dividing by 10,000,000 gives whole seconds left.
                var leftTime = (endTime - nowTime) / 10000000;
                leftTime = Math.Max(0, leftTime);
                var spriteProgress = ((float)(endTime - nowTime) / (float)(endTime - startTime));
                spriteProgress = Math.Max(0, spriteProgress);
                _spriteCount.fillAmount = spriteProgress;
                
                if (nowTime > endTime)
                {
                    _spriteCount.StopAllCoroutines();
                    break;
                }
                yield return null;
            }
        }

        public void StopCount()
        {
            _nodeCount.gameObject.SetActive(false);
            _spriteCount.StopAllCoroutines();
        }

        //dice
        public void StartDice(List<int> dice,Action callback)
        {
            // dice holds one value for a single die; otherwise only its first two values are used.
            // An empty list takes the two-die branch and fails on dice[0]. Any running roll is
            // stopped first, which also cancels its pending hide callback.
            if (_nodeDice.gameObject.activeSelf || _nodeDice2.gameObject.activeSelf)
            {
                this.StopDice();
            }
            // Seconds the face sprites stay visible after the roll animation ends, before the
            // callback runs.
            var showTime = 1f;
            if (dice.Count == 1)
            {
                _nodeDice.gameObject.SetActive(true);
                _spineDice.gameObject.SetActive(true);
                _spriteDice.gameObject.SetActive(false);
                _spineDice.AnimationState.ClearTracks();
                _spineDice.Skeleton.SetToSetupPose();
                // The animation loops, so Complete fires at the end of each loop. The handler
                // clears the callback after the first one, so the swap happens only once.
                _spineDice.AnimationState.SetAnimation(0, _spineDice.startingAnimation, true);
                // Values above 6 are capped: a roll of 8 loads Textures/IconDice/6.
                var rollDice = Math.Min(6, dice[0]);
                _numDice1 = rollDice;
                var spritePath = string.Format("Textures/IconDice/{0}",rollDice);
                var sprite = Manager<ResManager>.Instance.Load<Sprite>(spritePath);
                _spriteDice.sprite = sprite;
                // Runs on Spine Complete. It hides the rolling animation, shows the face sprite,
                // then waits showTime in a coroutine hosted on that sprite.
                _spineDiceCompleteCallback = () =>
                {
                    _spineDice.gameObject.SetActive(false);
                    _spriteDice.gameObject.SetActive(true);
                    _spriteDice.StartCoroutine(DelayToHideDice(showTime, callback));

                };
            }
            else
            {
                _nodeDice2.gameObject.SetActive(true);
                _spineDice2.gameObject.SetActive(true);
                _sprite1Dice2.gameObject.SetActive(false);
                _sprite2Dice2.gameObject.SetActive(false);
                // Only track 0 is cleared here, without the reset to setup pose that the
                // single-die path does.
                _spineDice2.AnimationState.ClearTrack(0);
                _spineDice2.AnimationState.SetAnimation(0, _spineDice2.startingAnimation, true);
                var rollDice1 = Math.Min(6, dice[0]);
                var rollDice2 = Math.Min(6, dice[1]);
                _numDice1 = rollDice1;
                _numDice2 = rollDice2;
                var spritePath1 = string.Format("Textures/IconDice/{0}",rollDice1);
                var spritePath2 = string.Format("Textures/IconDice/{0}",rollDice2);
                var sprite1 = Manager<ResManager>.Instance.Load<Sprite>(spritePath1);
                _sprite1Dice2.sprite = sprite1;
                var sprite2 = Manager<ResManager>.Instance.Load<Sprite>(spritePath2);
                _sprite2Dice2.sprite = sprite2;
                // Same chain as the single die, but both faces are shown, and the hide coroutine
                // runs on the first face sprite so StopDice can cancel it.
                _spineDice2CompleteCallback = () =>
                {
                    _sprite1Dice2.gameObject.SetActive(true);
                    _sprite2Dice2.gameObject.SetActive(true);
                    _spineDice2.AnimationState.ClearTrack(0);
                    _spineDice2.gameObject.SetActive(false);
                    _sprite1Dice2.StartCoroutine(DelayToHideDice2(showTime, callback));
                };
            }
        }

        /// <summary>
        /// Capped face values of the latest roll. _numDice2 is only written by two-die rolls.
        /// </summary>
        private int _numDice1;
        private int _numDice2;


        /// <summary>
        /// Re-activates the spine child while the node is hidden, so the next single roll starts
        /// with the animation visible. The caller's callback runs last, after the dice are hidden.
        /// </summary>
        private IEnumerator DelayToHideDice(float showTime,Action callback)
        {
            yield return new WaitForSeconds(showTime);
            _spineDice.gameObject.SetActive(true);
            _spriteDice.gameObject.SetActive(false);
            _nodeDice.gameObject.SetActive(false);
            if(callback != null)
            {
                callback();
            }
        }

        private IEnumerator DelayToHideDice2(float showTime,Action callback)
        {
            yield return new WaitForSeconds(showTime);
            _sprite1Dice2.gameObject.SetActive(false);
            _sprite2Dice2.gameObject.SetActive(false);
            _spineDice2.gameObject.SetActive(false);
            _nodeDice2.gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// The track entry is not used: any Complete on this graphic runs the armed callback once.
        /// </summary>
        private void OnSpineDiceComplete(Spine.TrackEntry trackEntry)
        {
            if(_spineDiceCompleteCallback != null)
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
        /// Hides both dice and stops their hide coroutines, so a callback still waiting there never
        /// runs. An armed Spine callback stays in place until the next StartDice overwrites it.
        /// </summary>
        public void StopDice()
        {
            _nodeDice.gameObject.SetActive(false);
            _spriteDice.StopAllCoroutines();
            _nodeDice2.gameObject.SetActive(false);
            _sprite1Dice2.StopAllCoroutines();
        }
    }
}
