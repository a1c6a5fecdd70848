/*
 * Runs a two-fighter betting and fight screen. The constructor finds UI nodes by path, wraps them
 * in FighterItem and FightInfoItem helpers, and sends button clicks to the presenter. Once
 * BindPresenter has set the presenter, it pushes coin, time, bet, odds, hp and board values back
 * through the public setters. InitFight must run before ShowIdle, ShowFight, ShowLeftWin or
 * ShowRightWin, because it creates the animal prefab and caches the four skeletons those methods
 * switch between. Two info boards slide between a hidden spot recorded at start-up and a shown
 * spot, and bet feedback uses DOTween pop-ins and flying coin sprites.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Game.Fight
{
    public class FightView : UIView
    {
        /// <summary>
        /// Set only by BindPresenter. The close and coin-add handlers check it for null, but the
        /// bet-button handlers call it directly, so it must be bound before a bet button can be
        /// clicked.
        /// </summary>
        private IFightPresenter presenter;
        /// <summary>
        /// Stake labels for each side. Their parent nodes are shown one at a time, because SetBet
        /// hides the other side's parent whenever it pops one in.
        /// </summary>
        private Text _labelBet0;
        private Text _labelBet1;
        private Text _labelCoin;
        private Text _labelTime;

        private FighterItem _fighterItem0;
        private FighterItem _fighterItem1;

        private Transform _nodeFightRoot;
        private Transform _nodeFightEntity;

        private Transform _nodeTop;

        private FightInfoItem _fightInfo0;
        private FightInfoItem _fightInfo1;
        /// <summary>
        /// Hidden local positions recorded by InitInfoBoard. The info-button handlers compare each
        /// board's current x against these to decide whether to slide it in or out.
        /// </summary>
        private Vector3 _fightInfo0StartPos;
        private Vector3 _fightInfo1StartPos;

        private SkeletonGraphic _idleSkeleton;
        private SkeletonGraphic _fightSkeleton;
        private SkeletonGraphic _leftWinSkeleton;
        private SkeletonGraphic _rightWinSkeleton;

        private Text _labelHpEffectLeft;
        private Text _labelHpEffectRight;
        private Text _labelStartCount;
        private Transform _nodeCoinEffect;

        /// <summary>
        /// Callback run when the fight skeleton reports an animation completion. A null value also
        /// means the Complete handler has not yet been attached to the skeleton created by the
        /// latest InitFight.
        /// </summary>
        private Action _onFightComplete;

        private Button _btnCoinAdd;
        private Transform _nodeInfo;

        public FightView(RectTransform transform) : base(transform)
        {
            // Notifies the presenter first, then hides both stake labels, so the screen reopens
            // with neither shown.
            Button btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                presenter?.OnCloseClick();
                ViewClose();
            });

            _btnCoinAdd = transform.Find("Content/Info/BgCoin/BtnAdd").GetComponent<Button>();
            _btnCoinAdd.onClick.AddListener(() =>
            {
                presenter?.OnCoinAddClick();
            });

            _nodeInfo = transform.Find("Content/Info");
            _labelCoin = transform.Find("Content/Info/BgCoin/LabelCoin").GetComponent<Text>();
            _labelTime = transform.Find("Content/Info/BgTime/LabelTime").GetComponent<Text>();

            _labelBet0 = transform.Find("Content/Info/BgCoinBet0/LabelBet").GetComponent<Text>();
            _labelBet1 = transform.Find("Content/Info/BgCoinBet1/LabelBet").GetComponent<Text>();
            // Same node as _nodeInfo, so SetTopNodeActive and SetInfoRootActive both toggle
            // "Content/Info".
            _nodeTop =transform.Find("Content/Info");
            
            
            

            Transform nodeFightInfo0 = transform.Find("Content/InfoRoot/Info0");
            _fightInfo0 = new FightInfoItem(nodeFightInfo0);

            Transform nodeFightInfo1 = transform.Find("Content/InfoRoot/Info1");
            _fightInfo1 = new FightInfoItem(nodeFightInfo1);

            // Must run after both FightInfoItem objects exist because it reads their rect sizes;
            // it also moves each board to its hidden spot and records that spot.
            InitInfoBoard(0);
            InitInfoBoard(1);

            _fightInfo0.rectTransform.parent.gameObject.SetActive(true);
            
            Button btnFightInfo0 = nodeFightInfo0.Find("BtnInfo0").GetComponent<Button>();
            btnFightInfo0.onClick.AddListener(() =>
            {
                // A board counts as hidden when its x lies within 2 units of the recorded start.
                // For example, with a start of -620, an x of -619 opens the board. Any other x,
                // including a board already slid in to -300, closes it.
                if (_fightInfo0StartPos.x - 2f < nodeFightInfo0.localPosition.x
                    && _fightInfo0StartPos.x + 2f > nodeFightInfo0.localPosition.x)
                {
                    ShowInfoBoard(0);
                }
                else
                {
                    HideInfoBoard(0);
                }
            });
            

            Button btnFightInfo1 = nodeFightInfo1.Find("BtnInfo1").GetComponent<Button>();
            btnFightInfo1.onClick.AddListener(() =>
            {
                if (_fightInfo1StartPos.x - 2f < nodeFightInfo1.localPosition.x
                    && _fightInfo1StartPos.x + 2f > nodeFightInfo1.localPosition.x)
                {
                    ShowInfoBoard(1);
                }
                else
                {
                    HideInfoBoard(1);
                }
            });

            _nodeFightRoot = transform.Find("Content/FightRoot");

            Transform nodePlayer0 = transform.Find("Content/Player0");
            _fighterItem0 = new FighterItem(nodePlayer0);

            Transform nodePlayer1 = transform.Find("Content/Player1");
            _fighterItem1 = new FighterItem(nodePlayer1);

            _fighterItem0.btnSupport.onClick.AddListener(OnSupport0Click);

            _fighterItem1.btnSupport.onClick.AddListener(OnSupport1Click);


            // The loop index is copied into a local, so each closure keeps its own button number;
            // a captured loop variable would read its final value, Count, on every click.
            for (int i = 0; i < _fighterItem0.btnBets.Count; i++)
            {
                int index = i;
                _fighterItem0.btnBets[i].onClick.AddListener(() =>
                {
                    presenter.OnSupportClick(0, index);
                });
            }

            for (int i = 0; i < _fighterItem1.btnBets.Count; i++)
            {
                int index = i;
                _fighterItem1.btnBets[i].onClick.AddListener(() =>
                {
                    presenter.OnSupportClick(1, index);
                });
            }

            _labelStartCount = transform.Find("Content/FightEffect/LabelCount").GetComponent<Text>();
            _labelHpEffectLeft = transform.Find("Content/FightEffect/LabelHpLeft").GetComponent<Text>();
            _labelHpEffectRight = transform.Find("Content/FightEffect/LabelHpRight").GetComponent<Text>();

            // Both hp labels start fully transparent and stay invisible until ShowHpEffect raises
            // alpha to 1.
            Color color = _labelHpEffectLeft.color;
            color.a = 0f;
            _labelHpEffectLeft.color = color;
            _labelHpEffectRight.color = color;

            // Template sprite that ShowBetEffect clones; the template itself is never moved or
            // destroyed.
            _nodeCoinEffect = transform.Find("Content/CoinEffect/Sprite");
        }


        /// <summary>
        /// Competition mode hides both reward panels and moves each name label to _namePos1.
        /// Otherwise the rewards are shown and the names go to _namePos0.
        /// </summary>
        public void SetNamePos(bool isCompetition)
        {
            if (isCompetition)
            {
                _fighterItem0._rewardInfo.gameObject.SetActive(false);
                _fighterItem1._rewardInfo.gameObject.SetActive(false);
                
                _fighterItem0._labelName.transform.localPosition = _fighterItem0._namePos1.localPosition;
                _fighterItem1._labelName.transform.localPosition = _fighterItem1._namePos1.localPosition;
            }
            else
            {
                _fighterItem0._rewardInfo.gameObject.SetActive(true);
                _fighterItem1._rewardInfo.gameObject.SetActive(true);
                
                _fighterItem0._labelName.transform.localPosition = _fighterItem0._namePos0.localPosition;
                _fighterItem1._labelName.transform.localPosition = _fighterItem1._namePos0.localPosition;
            }
        }

        public void BindPresenter(IFightPresenter presenter)
        {
            this.presenter = presenter;
        }


        /// <summary>
        /// The font shrinks by 3 points for each decimal digit of coin / 999999. For 5,000,000 the
        /// quotient is 5, giving one loop pass and size 27. For 50,000,000 the quotient is 50,
        /// giving two passes and size 24. Values of 999,998 or less, and negatives, keep size 30.
        /// </summary>
        public void SetCoin(int coin)
        {
            int div = coin / 999999;
            int fontSubIndex = 0;

            while (div > 0)
            {
                fontSubIndex++;
                div = div / 10;
            }

            _labelCoin.fontSize = 30 - fontSubIndex * 3;
            _labelCoin.text = coin.ToString();
        }
        
          /// <summary>
          /// Hides both stake labels.
          /// </summary>
          private void ViewClose()
        {
            _labelBet0.transform.parent.gameObject.SetActive(false);
            _labelBet1.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// A playerIndex of 0 or 1 updates that side's stake and shows it; -1 hides both; any other
        /// value does nothing. If the label is already visible, the coin effect plays at once.
        /// Otherwise the label pops in first. isInit suppresses the effect; when isInit is false,
        /// index must be a valid position in that fighter's btnBets.
        /// </summary>
        public void SetBet(int value, int playerIndex, int index, bool isInit = false)
        {
            if (playerIndex == 0)
            {
                _labelBet0.text = value.ToString();

                if (_labelBet0.transform.parent.gameObject.activeSelf && isInit == false)
                {
                    ShowBetEffect0(index);
                }
                else
                {
                    _labelBet0.transform.parent.gameObject.SetActive(true);
                    _labelBet1.transform.parent.gameObject.SetActive(false);
                    Sequence sequence = DOTween.Sequence();
                    // The scale is zeroed so DOScale grows the label from nothing over 0.3 s. The
                    // callback then sets exactly one before starting the coin flight, so the coins
                    // aim at a fully sized label.
                    _labelBet0.transform.parent.localScale = Vector3.zero;
                    sequence.Append(_labelBet0.transform.parent.DOScale(Vector3.one, 0.3f));
                    sequence.AppendCallback(() =>
                    {
                        _labelBet0.transform.parent.localScale = Vector3.one;
                        if (isInit == false)
                            ShowBetEffect0(index);
                    });
                }
            }
            else if (playerIndex == 1)
            {
                _labelBet1.text = value.ToString();


                if (_labelBet1.transform.parent.gameObject.activeSelf && isInit == false)
                {
                    ShowBetEffect1(index);
                }
                else
                {
                    _labelBet1.transform.parent.gameObject.SetActive(true);
                    _labelBet0.transform.parent.gameObject.SetActive(false);
                    Sequence sequence = DOTween.Sequence();
                    _labelBet1.transform.parent.localScale = Vector3.zero;
                    sequence.Append(_labelBet1.transform.parent.DOScale(Vector3.one, 0.3f));
                    sequence.AppendCallback(() =>
                    {
                        _labelBet1.transform.parent.localScale = Vector3.one;
                        if (isInit == false)
                            ShowBetEffect1(index);
                    });
                }
            }
            else if (playerIndex == -1)
            {
                // No side has a stake, so both labels are hidden.
                _labelBet0.transform.parent.gameObject.SetActive(false);
                _labelBet1.transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Whole minutes and leftover whole seconds, each padded to two digits. For example, 125.7
        /// gives "02:05". Minutes are not capped, so 3700 gives "61:40".
        /// </summary>
        public void SetTime(float value)
        {
            int min = (int)(value / 60);
            int second = (int)(value % 60);

            _labelTime.text = $"{min.ToString("00")}:{second.ToString("00")}";
        }

        public void SetStartCountActive(bool active)
        {
            _labelStartCount.transform.gameObject.SetActive(active);
        }

        public void SetStartCount(string value)
        {
            _labelStartCount.text = value;
        }

        public void SetTopNodeActive(bool active)
        {
            _nodeTop.gameObject.SetActive(active);
        }

        /// <summary>
        /// Toggles the info bar and the parent holding both fight boards together.
        /// </summary>
        public void SetInfoRootActive(bool active)
        {
            _nodeInfo.gameObject.SetActive(active);
            _fightInfo0.rectTransform.parent.gameObject.SetActive(active);
        }

        /// <summary>
        /// Writes the same amounts to both fighters' bet buttons; values must not be longer than
        /// either fighter's labelBets list.
        /// </summary>
        public void SetBetValue(int[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                _fighterItem0.labelBets[i].text = values[i].ToString();
                _fighterItem1.labelBets[i].text = values[i].ToString();
            }
        }

        /// <summary>
        /// Slides both boards out before refilling them. Entry 0 of animalItems feeds Fighter1's
        /// board and entry 1 feeds Fighter2's, so the list needs at least two entries.
        /// </summary>
        public void SetFightInfo(FightInfo fightInfo, List<AnimalItem> animalItems)
        {
            HideInfoBoard(0);
            HideInfoBoard(1);

            _fightInfo0.SetInfo(fightInfo.Fighter1);
            _fightInfo0.SetReward(animalItems[0].AnimalItems);

            _fightInfo1.SetInfo(fightInfo.Fighter2);
            _fightInfo1.SetReward(animalItems[1].AnimalItems);
        }

        /// <summary>
        /// The hidden x is half the parent width plus half the board width minus 80, so the board
        /// sits past the parent edge with 80 units still inside. For example, a 1000-wide parent
        /// and a 400-wide board give 500 + 200 - 80 = 620, negated to -620 for board 0 so it hides
        /// on the left. y is fixed at 63.
        /// </summary>
        private void InitInfoBoard(int fighterNo)
        {
            RectTransform rect = fighterNo == 0
                ? _fightInfo0.rectTransform
                : _fightInfo1.rectTransform;

            RectTransform prent = rect.parent as RectTransform;

            Vector3 pos = new Vector3(prent.rect.width * 0.5f
                                      + rect.rect.width * 0.5f - 80f, 63f, 0);

            if (fighterNo == 0)
            {
                pos.x *= -1;
            }

            rect.transform.localPosition = pos;

            if (fighterNo == 0)
            {
                _fightInfo0StartPos = pos;
            }
            else
            {
                _fightInfo1StartPos = pos;
            }
        }

        /// <summary>
        /// DOKill(true) first completes any running slide on either board, so positions are settled
        /// before a new tween starts. The shown x puts the board's outer edge on the parent edge:
        /// 500 - 200 = 300 in the example above. Duration is distance / 600, so 320 units take
        /// about 0.53 s.
        /// </summary>
        private void ShowInfoBoard(int fighterNo)
        {
            _fightInfo0.rectTransform.DOKill(true);
            _fightInfo1.rectTransform.DOKill(true);

            RectTransform rect = fighterNo == 0
                ? _fightInfo0.rectTransform
                : _fightInfo1.rectTransform;
            RectTransform prent = rect.parent as RectTransform;

            Vector3 dest = new Vector3(prent.rect.width * 0.5f
                                       - rect.rect.width * 0.5f, 63f, 0);

            if (fighterNo == 0)
            {
                dest.x *= -1;
            }

            Vector3 pos = rect.localPosition;

            float len = (dest - pos).magnitude;
            float time = len / 600f;

            rect.DOLocalMove(dest, time)
                .OnComplete(() => { });
        }

        /// <summary>
        /// Returns the board to the same spot InitInfoBoard computes. The two formulas must stay
        /// equal, or the click handlers' 2-unit comparison stops recognising the hidden state.
        /// </summary>
        private void HideInfoBoard(int fighterNo)
        {
            _fightInfo0.rectTransform.DOKill(true);
            _fightInfo1.rectTransform.DOKill(true);

            RectTransform rect = fighterNo == 0
                ? _fightInfo0.rectTransform
                : _fightInfo1.rectTransform;

            RectTransform prent = rect.parent as RectTransform;

            Vector3 dest = new Vector3(prent.rect.width * 0.5f
                                       + rect.rect.width * 0.5f - 80f, 63f, 0);

            if (fighterNo == 0)
            {
                dest.x *= -1;
            }

            Vector3 pos = rect.localPosition;
            float len = (dest - pos).magnitude;
            float time = len / 600f;

            rect.DOLocalMove(dest, time)
                .OnComplete(() => { });
        }

        /// <summary>
        /// Used to collapse both boards at once.
        /// </summary>
        public void FightInfoHide()
        {
            HideInfoBoard(0);
            HideInfoBoard(1);
        }
        
        /// <summary>
        /// Toggles fighter 0's bet panel and always closes fighter 1's, so at most one panel is
        /// open.
        /// </summary>
        private void OnSupport0Click()
        {
            if (_fighterItem0.nodeBet.gameObject.activeSelf)
            {
                _fighterItem0.nodeBet.gameObject.SetActive(false);
            }
            else
            {
                _fighterItem0.nodeBet.gameObject.SetActive(true);
            }
            
            if (_fighterItem1.nodeBet.gameObject.activeSelf)
            {
                _fighterItem1.nodeBet.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Mirror of OnSupport0Click for fighter 1.
        /// </summary>
        private void OnSupport1Click()
        {
            if (_fighterItem1.nodeBet.gameObject.activeSelf)
            {
                _fighterItem1.nodeBet.gameObject.SetActive(false);
            }
            else
            {
                _fighterItem1.nodeBet.gameObject.SetActive(true);
            }
            
            if (_fighterItem0.nodeBet.gameObject.activeSelf)
            {
                _fighterItem0.nodeBet.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides both the support button and its disabled placeholder, so neither side shows a
        /// support control.
        /// </summary>
        public void SetSupportInVisible()
        {
            _fighterItem0.btnSupport.transform.gameObject.SetActive(false);
            _fighterItem0.nodeSupportDisable.gameObject.SetActive(false);

            _fighterItem1.btnSupport.transform.gameObject.SetActive(false);
            _fighterItem1.nodeSupportDisable.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows exactly one of the active button or its disabled placeholder.
        /// </summary>
        public void SetSupportEnable0(bool enable)
        {
            _fighterItem0.btnSupport.transform.gameObject.SetActive(enable);
            _fighterItem0.nodeSupportDisable.gameObject.SetActive(!enable);
        }

        public void SetSupportEnable1(bool enable)
        {
            _fighterItem1.btnSupport.transform.gameObject.SetActive(enable);
            _fighterItem1.nodeSupportDisable.gameObject.SetActive(!enable);
        }

        /// <summary>
        /// Forwards the player's own stake to fighter 0's item.
        /// </summary>
        public void SetBet0(int value)
        {
            _fighterItem0.UpdateBackersSelf(value);
        }

        public void SetBet1(int value)
        {
            _fighterItem1.UpdateBackersSelf(value);
        }

        public void SetBetActive0(bool active)
        {
            _fighterItem0.nodeBet.gameObject.SetActive(active);
        }

        public void SetBetActive1(bool active)
        {
            _fighterItem1.nodeBet.gameObject.SetActive(active);
        }

        /// <summary>
        /// Destroys the previous fight entity, loads "PrefabsAnimalFight/Animal{animalNo}" through
        /// ResManager, and places a copy under the fight root. The prefab must contain children
        /// named Idle, Fight, LeftWin and RightWin with SkeletonGraphic components.
        /// </summary>
        public void InitFight(int animalNo)
        {
            if (_nodeFightEntity != null)
            {
                GameObject.Destroy(_nodeFightEntity.gameObject);
            }

            string key = $"PrefabsAnimalFight/Animal{animalNo}";

            Transform prefabs = Framework.Core.Manager<ResManager>.Instance.Load<GameObject>(key).transform;
            Transform newNode = Object.Instantiate(prefabs);
            // SetParent keeps the world transform by default, so scale and local position are
            // reset right after to sit at the root's origin.
            newNode.SetParent(this._nodeFightRoot);
            newNode.localScale = Vector3.one;
            newNode.localPosition = Vector3.zero;

            _nodeFightEntity = newNode;
            _nodeFightEntity.gameObject.SetActive(true);

            _idleSkeleton = newNode.Find("Idle").GetComponent<SkeletonGraphic>();
            _fightSkeleton = newNode.Find("Fight").GetComponent<SkeletonGraphic>();
            _leftWinSkeleton = newNode.Find("LeftWin").GetComponent<SkeletonGraphic>();
            _rightWinSkeleton = newNode.Find("RightWin").GetComponent<SkeletonGraphic>();

            // Clearing the callback makes the next ShowFight attach its Complete handler to this
            // new fight skeleton.
            _onFightComplete = null;

            ShowIdle();
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Shows only the idle skeleton and marks it to loop.
        /// </summary>
        public void ShowIdle()
        {
            _idleSkeleton.transform.gameObject.SetActive(true);
            _fightSkeleton.transform.gameObject.SetActive(false);
            _leftWinSkeleton.transform.gameObject.SetActive(false);
            _rightWinSkeleton.transform.gameObject.SetActive(false);
            _idleSkeleton.startingLoop = true;
        }

        /// <summary>
        /// The Complete handler is attached only when no callback is stored, which is the first
        /// call after InitFight. Later calls just replace the callback, so repeated fights do not
        /// stack handlers that would run it several times.
        /// </summary>
        public void ShowFight(Action onCompleted)
        {
            _idleSkeleton.transform.gameObject.SetActive(false);
            _fightSkeleton.transform.gameObject.SetActive(true);
            _leftWinSkeleton.transform.gameObject.SetActive(false);
            _rightWinSkeleton.transform.gameObject.SetActive(false);
            _fightSkeleton.startingLoop = false;

            if (_onFightComplete == null)
            {
                _fightSkeleton.AnimationState.Complete += OnFightComplete;
                _onFightComplete = onCompleted;
            }
            else
            {
                _onFightComplete = onCompleted;
            }
        }

        /// <summary>
        /// Called by Spine each time an animation on the fight skeleton completes. It runs whatever
        /// callback the latest ShowFight stored.
        /// </summary>
        private void OnFightComplete(Spine.TrackEntry trackEntry)
        {
            if (_onFightComplete != null)
            {
                _onFightComplete();
            }
        }

        /// <summary>
        /// Shows only the left-win skeleton.
        /// </summary>
        public void ShowLeftWin()
        {
            _idleSkeleton.transform.gameObject.SetActive(false);
            _fightSkeleton.transform.gameObject.SetActive(false);
            _leftWinSkeleton.transform.gameObject.SetActive(true);
            _rightWinSkeleton.transform.gameObject.SetActive(false);
            _idleSkeleton.startingLoop = true;
        }

        /// <summary>
        /// Shows only the right-win skeleton.
        /// </summary>
        public void ShowRightWin()
        {
            _idleSkeleton.transform.gameObject.SetActive(false);
            _fightSkeleton.transform.gameObject.SetActive(false);
            _leftWinSkeleton.transform.gameObject.SetActive(false);
            _rightWinSkeleton.transform.gameObject.SetActive(true);
            _idleSkeleton.startingLoop = true;
        }


        /// <summary>
        /// index selects the bet button the coins fly from; they land on fighter 0's stake label.
        /// </summary>
        public void ShowBetEffect0(int index)
        {
            ShowBetEffect(_fighterItem0.btnBets[index].transform, _labelBet0.transform);
        }

        public void ShowBetEffect1(int index)
        {
            ShowBetEffect(_fighterItem1.btnBets[index].transform, _labelBet1.transform);
        }

        /// <summary>
        /// Launches five clones of the coin sprite. Each position is taken to world space and back
        /// into the coin parent's local space, so start and end nodes can live in any hierarchy.
        /// Each coin flies for 0.5 s with delays of 0, 0.1, 0.2, 0.3 and 0.4 s, so the last one
        /// lands at 0.9 s. Every clone destroys itself on completion.
        /// </summary>
        public void ShowBetEffect(Transform startNode, Transform endNode)
        {
            for (int i = 0; i < 5; i++)
            {
                Transform nodeParticle = null;
                nodeParticle = Object.Instantiate(this._nodeCoinEffect);
                nodeParticle.SetParent(this._nodeCoinEffect.parent);
                nodeParticle.localScale = this._nodeCoinEffect.localScale;

                Vector3 startPos = startNode.TransformPoint(Vector3.zero);
                Vector3 start = _nodeCoinEffect.parent.InverseTransformPoint(startPos);

                Vector3 endPos = endNode.TransformPoint(Vector3.zero);
                Vector3 end = _nodeCoinEffect.parent.InverseTransformPoint(endPos);

                nodeParticle.localPosition = start;

                nodeParticle.gameObject.SetActive(true);

                Vector3 mid = new Vector3((end.x + start.x) * 0.5f, start.y);
                Sequence sequence = DOTween.Sequence();
                Vector3[] ways = new Vector3[]
                {
                    start,
                    end
                };

                sequence.Append(nodeParticle.DOLocalPath(ways, 0.5f, PathType.CatmullRom, PathMode.Full3D));
                sequence.SetDelay(0.1f * i);

                sequence.OnComplete(() =>
                {
                    nodeParticle.gameObject.SetActive(false);
                    GameObject.Destroy(nodeParticle.gameObject);
                });
            }
        }

        /// <summary>
        /// Passes each fighter's data to its own panel; fighter0 goes to the left item.
        /// </summary>
        public void SetFighter(Fighter fighter0, Fighter fighter1)
        {
            _fighterItem0.SetFighter(fighter0);
            _fighterItem1.SetFighter(fighter1);
        }

        public void UpdateBackersFighter0(int backers)
        {
            _fighterItem0.UpdateBackers(backers);
        }


        public void UpdateBackersFighter1(int backers)
        {
            _fighterItem1.UpdateBackers(backers);
        }

        /// <summary>
        /// The odds value is shown through the fighter's reward display.
        /// </summary>
        public void UpdateOddsFighter0(int oddsValue)
        {
            _fighterItem0.UpdateReward(oddsValue);
        }

        public void updateOddsFighter1(int oddsValue)
        {
            _fighterItem1.UpdateReward(oddsValue);
        }


        /// <summary>
        /// Current and maximum hp go to the fighter panel, which draws the bar.
        /// </summary>
        public void UpdateHp0(int value, int maxValue)
        {
            _fighterItem0.UpdateHp(value, maxValue);
        }

        public void UpdateHp1(int value, int maxValue)
        {
            _fighterItem1.UpdateHp(value, maxValue);
        }

        /// <summary>
        /// Completes any sequence still running on the labels before restarting, then writes each
        /// side's damage with a leading minus ("-0" for no damage). Both labels jump to y 125 at
        /// full alpha, then rise to 170 and fade to 0 over 1 s. Their x positions are kept.
        /// </summary>
        public void ShowHpEffect(int hurt0, int hurt1)
        {
            _labelHpEffectLeft.transform.DOKill(true);
            _labelHpEffectRight.transform.DOKill(true);

            _labelHpEffectLeft.text = $"-{hurt0}";
            _labelHpEffectRight.text = $"-{hurt1}";

            Vector3 start0 = new Vector3(_labelHpEffectLeft.transform.localPosition.x, 125f);
            Vector3 start1 = new Vector3(_labelHpEffectRight.transform.localPosition.x, 125f);


            _labelHpEffectLeft.transform.localPosition = start0;
            _labelHpEffectRight.transform.localPosition = start1;
            Color color = _labelHpEffectLeft.color;
            color.a = 1;
            _labelHpEffectLeft.color = color;
            _labelHpEffectRight.color = color;

            Vector3 end0 = new Vector3(_labelHpEffectLeft.transform.localPosition.x, 170f);
            Vector3 end1 = new Vector3(_labelHpEffectRight.transform.localPosition.x, 170f);

            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0, _labelHpEffectLeft.transform.DOLocalMove(end0, 1f));
            sequence.Insert(0, _labelHpEffectLeft.DOFade(0, 1));
            sequence.Insert(0, _labelHpEffectRight.transform.DOLocalMove(end1, 1f));
            sequence.Insert(0, _labelHpEffectRight.DOFade(0, 1));
            // Targeting the left label's transform lets the DOKill at the start of the next call
            // reach and complete this whole sequence.
            sequence.SetTarget(_labelHpEffectLeft.transform);
        }
    }
}
