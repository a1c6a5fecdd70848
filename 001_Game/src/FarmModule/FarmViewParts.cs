/*
 * Provides the helpers the farm screen builds on: seed slot handles, pooled floating experience
 * and harvest effects, a crop detail popup with a live countdown, and a dog that patrols a path.
 * ExpEffect and GainEffect keep a list of idle items; each call takes the first one, or clones a
 * template when the list is empty, plays a DOTween sequence, and returns the item to the list on
 * completion. DogController loads a dog prefab by type, then chains coroutines that alternate
 * idling and walking, bark, or hold a weak pose. Which of these it runs depends on whether the
 * dog's expiry time has passed and whether the farm belongs to the cached player.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game.FarmModule
{
    /// <summary>
    /// 种子项
    /// </summary>
    public class SeedItem
    {
        public Transform transform;
        public Image sprite;
        public Text labelCount;
        public PointerDragAdapter pointerDragAdapter;
        public Text labelName;

        /// <summary>
        /// Looks up the slot's icon, count and name children by fixed names.
        /// </summary>
        public SeedItem(Transform transform)
        {
            this.transform = transform;
            sprite = transform.Find("Sprite").GetComponent<Image>();
            labelCount = transform.Find("LabelCount").GetComponent<Text>();
            labelName = transform.Find("LabelName").GetComponent<Text>();
            // Adds the drag adapter to the Button child at construction, so FarmView can set its
            // begin, drag and end callbacks.
            pointerDragAdapter = transform.Find("Button").gameObject.AddComponent<PointerDragAdapter>();
        }
    }

    /// <summary>
    /// 经验特效
    /// </summary>
    public class ExpEffect
    {
        public Transform transform;
        private Transform _expEffect;
        private List<ExpItem> _expEffects = new List<ExpItem>();

        /// <summary>
        /// The scene's LabelExp node is the first pooled item and stays hidden until it is used.
        /// </summary>
        public ExpEffect(Transform transform)
        {
            this.transform = transform;
            _expEffect = transform.Find("LabelExp");
            _expEffect.gameObject.SetActive(false);
            _expEffects.Add(new ExpItem(_expEffect));
        }

        /// <summary>
        /// Takes the first idle item, or clones the template when every item is in flight, so
        /// several popups can overlap. The label rises 150 units while fading to zero over 1.2 s,
        /// then goes back into the pool hidden. For example, a point at local (40, 10) ends at (40,
        /// 160).
        /// </summary>
        public void ShowEffect(int exp, Vector3 worldPosition)
        {
            ExpItem expItem = null;
            if (_expEffects.Count == 0)
            {
                var tmp = GameObject.Instantiate(_expEffect);
                expItem = new ExpItem(tmp);
                expItem.transform.SetParent(transform);
                expItem.transform.localScale = _expEffect.transform.localScale;
            }
            else
            {
                expItem = _expEffects[0];
                _expEffects.Remove(expItem);
            }
            expItem.transform.gameObject.SetActive(true);
            // Rich text colours only the "EXP +" part; the number follows in the label's own
            // colour.
            expItem.labelExp.text = "<color=#70FF11>EXP +</color> " + exp;
            // The world point is converted into this root's local space, the space the item is
            // placed in.
            var localWorldPosition = transform.InverseTransformPoint(worldPosition);
            var endPosition = new Vector3(localWorldPosition.x, localWorldPosition.y + 150);
            expItem.transform.localPosition = localWorldPosition;
            expItem.transform.DOKill(true);
            // Alpha is reset because a pooled item comes back from its previous run fully faded.
            expItem.canvasGroup.alpha = 1;
            var seq = DOTween.Sequence();
            seq.Insert(0, expItem.transform.DOLocalMove(endPosition, 1.2f));
            seq.Insert(0, expItem.canvasGroup.DOFade(0, 1.2f));
            seq.OnComplete(() =>
            {
                _expEffects.Add(expItem);
                expItem.transform.gameObject.SetActive(false);
            });
        }
    }

    public class ExpItem
    {
        public Transform transform;    
        public Text labelExp;
        public CanvasGroup canvasGroup;

        /// <summary>
        /// Both components sit on the item's own node: the Text is the label and the CanvasGroup
        /// drives the fade.
        /// </summary>
        public ExpItem(Transform transform)
        {
            this.transform = transform;
            canvasGroup = transform.GetComponent<CanvasGroup>();
            labelExp = transform.GetComponent<Text>();
        }
    }

    public class GainEffect
    {
        public Transform transform;
        private Transform _nodeEffect;
        private Transform _endPositionNode;
        private List<GainItem> _effects = new List<GainItem>();

        /// <summary>
        /// Unlike ExpEffect, the pool starts empty, so the first call clones the Effect node, and
        /// that node itself is never handed out.
        /// </summary>
        public GainEffect(Transform transform)
        {
            this.transform = transform;
            _nodeEffect = transform.Find("Effect");            
        }

        public void SetEndPositionNode(Transform endPositionNode)
        {
            _endPositionNode = endPositionNode;
        }

        /// <summary>
        /// Plays a harvest icon. It starts 50 units below the plot point and rises to it in 0.3 s.
        /// From 0.3 s it flies to the end node's position over 0.7 s while fading, 1 s in total,
        /// then returns to the pool hidden. SetEndPositionNode must be called first.
        /// </summary>
        public void ShowEffect(int cropNo, int cropCount, Vector3 worldPosition)
        {
            // The end node's origin in world space, read again on each call so the target follows
            // the node if it moves.
            var endWorldPosition = _endPositionNode.TransformPoint(Vector3.zero);
            var endPosition = transform.InverseTransformPoint(endWorldPosition);

            GainItem gainEffect = null;
            if (_effects.Count == 0)
            {
                var tmp = GameObject.Instantiate(_nodeEffect);
                tmp.SetParent(transform);
                gainEffect = new GainItem(tmp);
            }
            else
            {
                gainEffect = _effects[0];
                _effects.Remove(gainEffect);
            }            
            gainEffect.labelCount.text = cropCount.ToString();  
            var cropIconPath = IconUtil.GetCropIcon(cropNo);
            gainEffect.spriteEffect.sprite = null;
            var sprite = ResManager.Instance.Load<Sprite>(cropIconPath);
            gainEffect.spriteEffect.sprite = sprite;
            var localWorldPosition = transform.InverseTransformPoint(worldPosition);
            var startPosition = new Vector3(localWorldPosition.x, localWorldPosition.y - 50);
            gainEffect.transform.gameObject.SetActive(true);
            gainEffect.transform.localPosition = startPosition;
            gainEffect.canvasGroup.alpha = 1;
            // Scale is reset so clones and reused items both start at full size.
            gainEffect.transform.localScale = Vector3.one;            
            gainEffect.transform.DOKill(true);
            var seq = DOTween.Sequence();
            seq.Append(gainEffect.transform.DOLocalMove(localWorldPosition, 0.3f));
            seq.Insert(0.3f, gainEffect.transform.DOLocalMove(endPosition, 0.7f));
            seq.Insert(0.3f, gainEffect.canvasGroup.DOFade(0, 0.7f));
            seq.OnComplete(() =>
            {
                _effects.Add(gainEffect);
                gainEffect.transform.gameObject.SetActive(false);
            });
        }
    }

    public class GainItem
    {
        public Transform transform;
        public Image spriteEffect;
        public Text labelCount;
        public CanvasGroup canvasGroup;

        /// <summary>
        /// The item's own node carries the CanvasGroup for fading; the icon and count are children.
        /// </summary>
        public GainItem(Transform transform)
        {
            this.transform = transform;
            canvasGroup = transform.GetComponent<CanvasGroup>();
            spriteEffect = transform.Find("Image").GetComponent<Image>();
            labelCount = transform.Find("LabelCount").GetComponent<Text>();
        }
    }

    public class DetailCropView : UIView
    {
        IFarmPresenter presenter;

        Text _labelDes;
        Text _labelCoin;
        Text _labelWealth;
        Text _labelGain;
        Text _labelTime;
        Text _labelSurvive;

        public DetailCropView(RectTransform transform) : base(transform)
        {
            _labelDes = this.transform.Find("Content/LabelDes").GetComponent<Text>();
            _labelCoin = this.transform.Find("Content/Coin/LabelValue").GetComponent<Text>();
            _labelWealth = this.transform.Find("Content/Wealth/LabelValue").GetComponent<Text>();
            _labelGain = this.transform.Find("Content/Gains/LabelValue").GetComponent<Text>();
            _labelTime = this.transform.Find("Content/Time/LabelValue").GetComponent<Text>();
            _labelSurvive = this.transform.Find("Content/Survive/LabelValue").GetComponent<Text>();
        }

        public void BindPresenter(IFarmPresenter presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>
        /// Shows the config entry for the plot's crop, and either the fixed ready text or a live
        /// countdown to EndTime. The crop must exist in CropConfig, because the lookup result is
        /// used without a check.
        /// </summary>
        public void SetData(FarmLand farmland)
        {
            var config = CacheManager.GetData<CropConfig>();
            var item = config.data.Find((x) => { return x.CropNo == farmland.CropNo; });
            _labelDes.text = item.Description;
            _labelGain.text = string.Format("{0}-{1}", item.MinGains, item.MaxGains);
            _labelCoin.text = string.Format("{0}", item.Coin);
            _labelSurvive.text = string.Format("{0}", item.RateText);
            _labelWealth.text = string.Format("{0}", item.Coin);

            // The countdown coroutine runs on the time label, so stopping that label's coroutines
            // ends the countdown from any previous call before a new one can start.
            _labelTime.StopAllCoroutines();

            // The plot counts as ready once DateTime.Now reaches EndTime, compared in ticks.
            var nowTicks = DateTime.Now.Ticks;
            var endTicks = farmland.EndTime.Ticks;
            if (nowTicks >= endTicks)
            {
                _labelTime.text = string.Format("可收获");
            }
            else
            {
                _labelTime.StartCoroutine(UpdateTime(endTicks));
            }
        }

        /// <summary>
        /// Updates every frame. The remaining ticks are added to a fixed midnight base date and
        /// formatted as HH:mm:ss, so 37,230 s left shows 10:20:30.
        /// </summary>
        IEnumerator UpdateTime(long endTime)
        {
            while (true)
            {
                var nowTime = DateTime.Now.Ticks;
                var leftTime = endTime - nowTime;
                if (leftTime < 0)
                {
                    // Stopping the label's coroutines includes this one, so once the ready text is
                    // set the loop does not resume past the yield.
                    _labelTime.StopAllCoroutines();
                    _labelTime.text = "可收获";
                }
                else
                {
                    var dt = new DateTime(new DateTime(2020, 1, 1).Ticks + leftTime);
                    _labelTime.text = dt.ToString("HH:mm:ss");
                }
                yield return null;
            }
        }
    }

    public class DogController : MonoAdapterObject
    {
        Transform _nodeDogRoot;
        Transform _nodeDog;
        Transform _nodeDogEntity;
        SkeletonGraphic _dogBarkSkeleton;
        SkeletonGraphic _dogIdleSkeleton;
        SkeletonGraphic _dogWeakSkeleton;
        SkeletonGraphic _dogWalkSkeleton;
        Button _btnNotice;
        GameObject _tipNode;

        /// <summary>
        /// Walk speed in local units per second; StartMove divides the segment length by it.
        /// </summary>
        int _dogSpeed = 35;
        /// <summary>
        /// 0 walks toward higher path indices, 1 toward lower ones.
        /// </summary>
        int _direction;
        /// <summary>
        /// Index of the path node the dog last reached.
        /// </summary>
        int _pathIndex;

        List<Transform> _nodePaths;
        /// <summary>
        /// Dog type of the loaded entity; UpdateDog reloads the prefab only when this changes.
        /// </summary>
        int _dog;
        float _dogEntityScale = 1;

        Transform _nodeMessage;

        public Button btnFeed;

        bool _isDogWeak;

        public Action OnBtnNoticeClick;
        public PointerDownUpAdapter pointerDownUpAdapter;

        public DogController()
        {
        }

        /// <summary>
        /// Collects every child of DogPath, in sibling order, as the patrol path and places the dog
        /// on the first one.
        /// </summary>
        public override void OnInit()
        {
            _nodeDogRoot = transform;

            _btnNotice = transform.Find("DogPath/Dog/BtnNotice").GetComponent<Button>();
            _btnNotice.onClick.AddListener(() =>
            {
                OnBtnNoticeClick?.Invoke();
            });
            _tipNode = transform.Find("DogPath/Dog/TipAni").gameObject;

            var nodeDogPath = _nodeDogRoot.Find("DogPath");
            _nodePaths = new List<Transform>();
            for (int i = 0; i < nodeDogPath.childCount; i++)
            {
                _nodePaths.Add(nodeDogPath.GetChild(i));
            }
            _nodeDog = _nodeDogRoot.Find("DogPath/Dog");
            _pathIndex = 0;
            _direction = 0;
            _nodeDog.localPosition = _nodePaths[0].localPosition;

            _nodeMessage = transform.Find("DogPath/Dog/Message");
            _nodeMessage.gameObject.SetActive(false);

            btnFeed = transform.Find("DogPath/Dog/BtnFeed").GetComponent<Button>();

            nodeDogDetail = transform.Find("DogPath/Dog/NodeDetail");
            pointerDownUpAdapter = nodeDogDetail.gameObject.AddComponent<PointerDownUpAdapter>();
        }

        public void InitDog(Farm farm)
        {
            UpdateDog(farm, true);
        }

        /// <summary>
        /// On the player's own farm, this switches UpdateDogAction to barking with the notice
        /// button shown.
        /// </summary>
        public bool isNotice;
        public Transform nodeDogDetail;

        public void SetBtnNoticeActive(bool acive)
        {
            _btnNotice.gameObject.SetActive(acive);
            _tipNode.gameObject.SetActive(acive);
        }

        /// <summary>
        /// Stops all coroutines and the move tween first, so only one behaviour chain runs. The
        /// entity prefab is reloaded only when the dog type changes or no entity exists; the
        /// behaviour is refreshed in both cases.
        /// </summary>
        public void UpdateDog(Farm farm, bool init = false)
        {
            StopAllCoroutines();
            _nodeDog.DOKill();

            // The Transform check uses Unity's null test, so a destroyed entity also counts as
            // absent.
            if (_dog == farm.Dog && _nodeDogEntity)
            {
                UpdateDogAction(farm, init);
                return;
            }
            _dog = farm.Dog;

            if (_nodeDogEntity)
            {
                GameObject.Destroy(_nodeDogEntity.gameObject);
                _nodeDogEntity = null;
            }

            // The prefab path is built from the dog type; for example, type 2 loads
            // PrefabsDog/DogEntity2.
            var path = $"PrefabsDog/DogEntity{farm.Dog}";
            var prefab = ResManager.Instance.Load<GameObject>(path).transform;
            var nodeDogEntity = GameObject.Instantiate(prefab);
            nodeDogEntity.gameObject.SetActive(true);
            nodeDogEntity.SetParent(_nodeDog);
            nodeDogEntity.localScale = Vector3.one * _dogEntityScale;
            nodeDogEntity.localPosition = Vector3.zero;
            _nodeDogEntity = nodeDogEntity;
            _dogBarkSkeleton = nodeDogEntity.Find("Bark").GetComponent<SkeletonGraphic>();
            _dogIdleSkeleton = nodeDogEntity.Find("Idle").GetComponent<SkeletonGraphic>();
            _dogWalkSkeleton = nodeDogEntity.Find("Walk").GetComponent<SkeletonGraphic>();
            _dogWeakSkeleton = nodeDogEntity.Find("Weak").GetComponent<SkeletonGraphic>();

            UpdateDogAction(farm, init);
        }

        public void StopDogAction()
        {
            StopAllCoroutines();
            StopMove();
        }

        /// <summary>
        /// Resets the dog to the path start facing direction 0, then picks a behaviour. An expired
        /// dog is weak; on the player's own farm it barks instead while isNotice is set, and shows
        /// the feed button and message only when isNotice is not set. A live dog idles and walks,
        /// or barks when isNotice is set on the own farm. This method does not stop running
        /// coroutines; UpdateDog does that before calling it.
        /// </summary>
        public void UpdateDogAction(Farm farm, bool init = false)
        {
            // The cached Farm holds the current player's ID, so comparing it with farm.PlayerID
            // tells whether this is the player's own farm.
            var miscData = CacheManager.GetData<Farm>();

            _nodeDog.localPosition = _nodePaths[0].localPosition;
            _nodeDogEntity.localScale = new Vector3(_dogEntityScale, 1);
            _direction = 0;
            _pathIndex = 0;
            var endTime = farm.DogExpried.Ticks;
            var nowTime = DateTime.Now.Ticks;
            if (nowTime >= endTime)
            {
                _isDogWeak = true;
                if (miscData.PlayerID == farm.PlayerID)
                {
                    if (init)
                    {
                        // The sound plays only during the initial setup, not on later refreshes.
                        AudioManager.Instance.PlaySfx("Audios/dogunuse");
                    }
                    if (!isNotice)
                    {
                        SetBtnNoticeActive(false);
                        btnFeed.transform.gameObject.SetActive(true);
                        _nodeMessage.gameObject.SetActive(true);
                        DoWeak();
                    }
                    else
                    {
                        DoBarkWhile();
                        SetBtnNoticeActive(true);
                        btnFeed.transform.gameObject.SetActive(false);
                        _nodeMessage.gameObject.SetActive(false);
                    }
                }
                else
                {
                    SetBtnNoticeActive(false);
                    btnFeed.transform.gameObject.SetActive(false);
                    _nodeMessage.gameObject.SetActive(false);
                    DoWeak();
                }
            }
            else
            {
                _isDogWeak = false;
                btnFeed.transform.gameObject.SetActive(false);
                _nodeMessage.gameObject.SetActive(false);
                if (miscData.PlayerID == farm.PlayerID)
                {
                    SetBtnNoticeActive(isNotice);
                    if (!isNotice)
                    {
                        StartCoroutine(DoStartAction());
                    }
                    else
                    {
                        DoBarkWhile();
                    }
                }
                else
                {
                    SetBtnNoticeActive(false);
                    StartCoroutine(DoStartAction());
                }
            }
        }

        /// <summary>
        /// Idles for 1 s, then starts the walk and idle alternation.
        /// </summary>
        IEnumerator DoStartAction()
        {
            DoIdle();
            var idleTime = 1;
            yield return new WaitForSeconds(idleTime);
            StartCoroutine(DoWalkWhile());
        }

        /// <summary>
        /// Walks for a random 3 to 8 s, then hands over to DoIdleWhile. The two coroutines start
        /// each other in turn, so only one link of the chain runs at a time, and StopAllCoroutines
        /// ends the chain.
        /// </summary>
        IEnumerator DoWalkWhile()
        {
            var whileTime = UnityEngine.Random.Range(3f, 8f);
            DoWalk();
            StartMove();
            yield return new WaitForSeconds(whileTime);
            StartCoroutine(DoIdleWhile());
        }

        /// <summary>
        /// Stops the move tween, so the dog halts partway along its segment. The next StartMove
        /// heads for the same target at the same speed, because the time is computed from the
        /// current position.
        /// </summary>
        IEnumerator DoIdleWhile()
        {
            var whileTime = UnityEngine.Random.Range(3f, 8f);
            DoIdle();
            StopMove();
            yield return new WaitForSeconds(whileTime);
            StartCoroutine(DoWalkWhile());
        }

        /// <summary>
        /// Each pose method shows exactly one of the four skeleton objects and hides the other
        /// three.
        /// </summary>
        public void DoWeak()
        {
            _dogWalkSkeleton.transform.gameObject.SetActive(false);
            _dogBarkSkeleton.transform.gameObject.SetActive(false);
            _dogIdleSkeleton.transform.gameObject.SetActive(false);
            _dogWeakSkeleton.transform.gameObject.SetActive(true);
            _dogWeakSkeleton.startingAnimation = "animation";
            _dogWeakSkeleton.startingLoop = true;
        }

        public void DoWalk()
        {
            _dogWalkSkeleton.transform.gameObject.SetActive(true);
            _dogBarkSkeleton.transform.gameObject.SetActive(false);
            _dogIdleSkeleton.transform.gameObject.SetActive(false);
            _dogWeakSkeleton.transform.gameObject.SetActive(false);
            _dogWalkSkeleton.startingAnimation = "animation";
            _dogWalkSkeleton.startingLoop = true;
        }

        public void DoIdle()
        {
            _dogWalkSkeleton.transform.gameObject.SetActive(false);
            _dogBarkSkeleton.transform.gameObject.SetActive(false);
            _dogIdleSkeleton.transform.gameObject.SetActive(true);
            _dogWeakSkeleton.transform.gameObject.SetActive(false);
            _dogIdleSkeleton.startingAnimation = "animation";
            _dogIdleSkeleton.startingLoop = true;
        }

        /// <summary>
        /// Cancels any running chain first, so barking replaces walking or idling.
        /// </summary>
        public void DoBarkWhile()
        {
            StopAllCoroutines();
            StartCoroutine(DoBarkWhileRoutine());
        }

        /// <summary>
        /// Barks for 5 s, then falls back to the weak pose or the walk cycle, depending on
        /// _isDogWeak as set by the last UpdateDogAction.
        /// </summary>
        public IEnumerator DoBarkWhileRoutine()
        {
            var whileTime = 5;
            DoBark();
            StopMove();
            yield return new WaitForSeconds(whileTime);
            if (_isDogWeak)
            {
                DoWeak();
            }
            else
            {
                StartCoroutine(DoWalkWhile());
            }
        }

        /// <summary>
        /// 吠叫
        /// </summary>
        public void DoBark()
        {
            AudioManager.Instance.PlaySfx("Audios/dogbite");
            _dogWalkSkeleton.transform.gameObject.SetActive(false);
            _dogBarkSkeleton.transform.gameObject.SetActive(true);
            _dogIdleSkeleton.transform.gameObject.SetActive(false);
            _dogWeakSkeleton.transform.gameObject.SetActive(false);
            _dogWalkSkeleton.startingAnimation = "animation";
            _dogWalkSkeleton.startingLoop = true;
        }

        /// <summary>
        /// Kills the move tween without completing it, so OnMovePathComplete is not called and the
        /// path index stays unchanged.
        /// </summary>
        public void StopMove()
        {
            _nodeDog.DOKill();
        }

        /// <summary>
        /// Moves toward the neighbouring path node in the current direction at _dogSpeed with
        /// linear easing, flipping the entity's x scale to face the way it walks. For example, 70
        /// units away at speed 35 takes 2 s. The path needs at least two nodes.
        /// </summary>
        public void StartMove()
        {
            // 移动方向
            var index = _pathIndex;
            if (_direction == 0)
            {
                index += 1;
                _nodeDogEntity.localScale = new Vector3(-1, 1) * _dogEntityScale;
            }
            else
            {
                index -= 1;
                _nodeDogEntity.localScale = new Vector3(1, 1) * _dogEntityScale;
            }
            var targetPosition = _nodePaths[index].localPosition;

            // 移动时间
            var dis = Vector2.Distance(_nodeDog.localPosition, targetPosition);
            var time = dis / _dogSpeed;

            var tweener = _nodeDog.DOLocalMove(targetPosition, time).SetEase(Ease.Linear);
            tweener.OnComplete(() =>
            {
                OnMovePathComplete();
            });
        }

        /// <summary>
        /// Advances the index and reverses direction at either end, so the dog ping-pongs: with 4
        /// nodes it visits 0, 1, 2, 3, 2, 1, 0 and so on, until StopMove or another DOKill ends the
        /// tween.
        /// </summary>
        void OnMovePathComplete()
        {
            if (_direction == 0)
            {
                _pathIndex += 1;
                if (_pathIndex == _nodePaths.Count - 1)
                {
                    _direction = 1;
                }
            }
            else
            {
                _pathIndex -= 1;
                if (_pathIndex == 0)
                {
                    _direction = 0;
                }
            }
            StartMove();
        }
    }
}
