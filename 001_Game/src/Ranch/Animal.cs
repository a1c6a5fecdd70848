/*
 * Drives one ranch animal on a UI canvas. It binds to a prefab's progress bars and buttons, and
 * shows growth over time from the livestock's start and end times, using the local clock plus a
 * network offset. It swaps the visible creature prefab as weight and time change, and walks the
 * animal back and forth between two limits with a random idle, walk and action loop. Call BindNode
 * first, then SetLimitPosition, then SetAnimal. SetAnimal starts a per-frame progress coroutine on
 * the time slider. The behaviour coroutines run on the root Image, and DestroySelf stops both the
 * tween and those coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Game.Ranch
{
    public class Animal
    {
        /// <summary>
        /// Scale for each creature prefab, indexed by AnimalNo - 1, so AnimalNo must lie between 1
        /// and 10.
        /// </summary>
        public static List<float> animalScales = new() { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };

        /// <summary>
        /// Movement speed in local units per second; StartMove divides distance by it to get the
        /// tween duration.
        /// </summary>
        public int speed = 20;
        
        public Transform transform;
        /// <summary>
        /// Set to the root's Image in BindNode and used only to host the behaviour coroutines, so
        /// StopAllCoroutines on it ends the idle, walk and action chain.
        /// </summary>
        public MonoBehaviour coroutineMonoBehaviour;
        public Transform spriteEntity;
        public Transform nodeEntity;
        public SkeletonGraphic walkSkeleton;
        public SkeletonGraphic actionSkeleton;
        public SkeletonGraphic idleSkeleton;
        public Transform spriteFeed;
        public Transform spriteGrowth;

        public Slider sliderFeedProgress;
        public Text labelFeedProgress;
        public Slider sliderWeightProgress;
        public Text labelWeightProgress;
        public Slider sliderTimeProgress;
        public Text labelTimeProgress;

        public Button btnAnimal;
        public Button btnFeed;
        public Button btnState;
        public Button btnGain;
        
        /// <summary>
        /// 0 means face positive x and head to rightLimitPosition; 1 means mirror and head to
        /// leftLimitPosition.
        /// </summary>
        public int _direction = 0;
        public Vector3 leftLimitPosition;
        public Vector3 rightLimitPosition;
        /// <summary>
        /// Scale taken from animalScales for the current prefab; StartMove mirrors it to turn the
        /// creature.
        /// </summary>
        public float entityScale = 1;
        public LiveStock liveStock;
        public int foodPerKg;
        public string entityType;

        public Transform nodeFeed;
        public Transform nodeGrowth;
        
        /// <summary>
        /// Handle of the running progress coroutine; UpdateTimeProgress loops only while this is
        /// non-null.
        /// </summary>
        private IEnumerator _updateTimeProgress;
        
        /// <summary>
        /// Caches child controls by their hierarchy paths, so the bound prefab must contain every
        /// path used here or GetComponent will fail.
        /// </summary>
        public void BindNode(Transform transform)
        {
            this.transform = transform;

            nodeFeed = transform.Find("Feed");
            nodeGrowth = transform.Find("Growth");
            
            sliderFeedProgress = transform.Find("Feed").GetComponent<Slider>();
            labelFeedProgress = transform.Find("Feed/LabelValue").GetComponent<Text>();
            sliderWeightProgress = transform.Find("Growth/Weight").GetComponent<Slider>();
            labelWeightProgress = transform.Find("Growth/Weight/LabelValue").GetComponent<Text>();
            sliderTimeProgress = transform.Find("Growth/Time").GetComponent<Slider>();
            labelTimeProgress = transform.Find("Growth/Time/LabelValue").GetComponent<Text>();
            coroutineMonoBehaviour = transform.GetComponent<Image>();
            btnFeed = transform.Find("Growth/BtnFeed").GetComponent<Button>();
            btnState = transform.Find("Growth/BtnState").GetComponent<Button>();
            btnAnimal = transform.Find("BtnAnimal").GetComponent<Button>();
            btnGain = transform.Find("BtnGain").GetComponent<Button>();
        }

        public void SetPosition(Vector3 position)
        {
            transform.localPosition = position;
        }

        public void SetLimitPosition(Vector3 positionLeft, Vector3 positionRight)
        {
            leftLimitPosition = positionLeft;
            rightLimitPosition = positionRight;
        }

        /// <summary>
        /// 生长过程
        /// </summary>
        public void SetAnimal(LiveStock liveStock, AnimalItem animalItem)
        {
            // Rebinding stops the previous progress loop first, so two coroutines never update the
            // same bars.
            if (_updateTimeProgress != null)
            {
                sliderTimeProgress.StopCoroutine(_updateTimeProgress);
                _updateTimeProgress = null;
            }

            if (animalItem != null)
            {
                // Integer division, so a CoinPerKG of 25 gives 2.
                foodPerKg = animalItem.CoinPerKG / 10;
            }
            
            this.liveStock = liveStock;
            sliderWeightProgress.value = (float)liveStock.Weight / liveStock.MaxWeight;
            labelWeightProgress.text = $"{liveStock.Weight}/{liveStock.MaxWeight}斤";

            //生长百分比
            long nowTime = DateTime.Now.Ticks + FarmHttp.deltaNetTime;
            // Progress is the share of the start-to-end span that has passed: start 0, end 100 and
            // now 25 (in ticks) gives 0.25.
            long startTime = liveStock.StartTime.Ticks;
            long endTime = liveStock.EndTime.Ticks;
            sliderTimeProgress.value = (float)(nowTime-startTime)/ (endTime - startTime);

            nodeFeed.gameObject.SetActive(false);
            nodeGrowth.gameObject.SetActive(true);
            // Growth has already finished, so only the harvest button is shown, weight is full and
            // no coroutine starts.
            if (nowTime >= endTime)
            {
                //生长结束
                btnGain.transform.gameObject.SetActive(true);
                btnFeed.transform.gameObject.SetActive(false);
                btnState.transform.gameObject.SetActive(false);
                btnAnimal.transform.gameObject.SetActive(false);
                sliderTimeProgress.value = 1;
                labelTimeProgress.text = "可出栏";
                
                this.liveStock.NowWeight = this.liveStock.Weight;
                sliderWeightProgress.value = (float)liveStock.NowWeight / liveStock.MaxWeight;
                labelWeightProgress.text = $"{liveStock.Weight}/{liveStock.MaxWeight}斤";
            }
            else
            {
                // Interpolates weight from 1 up to Weight: with progress 0.5 and Weight 11,
                // floor(0.5 * 10) + 1 = 6. It stays below Weight until the end time.
                this.liveStock.NowWeight = Mathf.FloorToInt(sliderTimeProgress.value * (this.liveStock.Weight - 1)) + 1;
                sliderWeightProgress.value = (float)liveStock.NowWeight / liveStock.MaxWeight;
                labelWeightProgress.text = $"{liveStock.Weight}/{liveStock.MaxWeight}斤";
                
                btnGain.transform.gameObject.SetActive(false);
                btnFeed.transform.gameObject.SetActive(true);
                btnState.transform.gameObject.SetActive(true);
                btnAnimal.transform.gameObject.SetActive(true);
                // Runs on the slider's own MonoBehaviour rather than on coroutineMonoBehaviour, so
                // UpdateEntity's StopAllCoroutines does not cancel it.
                _updateTimeProgress = UpdateTimeProgress();
                sliderTimeProgress.StartCoroutine(_updateTimeProgress);
            }
            UpdateEntity();
        }

        /// <summary>
        /// Repeats the SetAnimal progress math every frame until the end time, updating the bars,
        /// the countdown and the prefab type, then switches to the finished state once.
        /// </summary>
        private IEnumerator UpdateTimeProgress()
        {
            while (_updateTimeProgress != null)
            {
                long nowTime = DateTime.Now.Ticks + FarmHttp.deltaNetTime;
                long startTime = liveStock.StartTime.Ticks;
                long endTime = liveStock.EndTime.Ticks;
                sliderTimeProgress.value = (float)(nowTime - startTime) / (endTime - startTime);
                if (nowTime < endTime)
                {
                    liveStock.NowWeight = Mathf.FloorToInt(sliderTimeProgress.value * (liveStock.Weight - 1)) + 1;
                    sliderWeightProgress.value = (float)liveStock.NowWeight / liveStock.MaxWeight;
                    labelWeightProgress.text = $"{liveStock.NowWeight}/{liveStock.MaxWeight}斤";

                    // A tick is 100 ns, so dividing by 10,000,000 gives seconds; the cast
                    // truncates, so 12.9 s shows as 12.
                    var remainSecond = (int)((endTime - nowTime) / 10000000.0f);
                    labelTimeProgress.text = "喂养:" + remainSecond + "s";
                    UpdateEntity();
                }
                else
                {
                    liveStock.NowWeight = liveStock.Weight;
                    sliderWeightProgress.value = (float)liveStock.NowWeight / liveStock.MaxWeight;
                    labelWeightProgress.text = $"{liveStock.NowWeight}/{liveStock.MaxWeight}斤";
                    labelTimeProgress.text = "可出栏";
                    // Stopping here and clearing the handle also ends the while loop, so
                    // OnGrowthEnd runs only once.
                    sliderTimeProgress.StopCoroutine(_updateTimeProgress);
                    _updateTimeProgress = null;
                    OnGrowthEnd();
                }
                yield return null; 
            }
        }

        /// <summary>
        /// 根据当前重量更新动物状态
        /// </summary>
        private void UpdateEntity()
        {
            // Picks the prefab type: at least MinWeight is normal; below it the animal is weak
            // once time is up and small while it is still growing.
            string entityType = string.Empty;
            if (liveStock.NowWeight >= liveStock.MinWeight)
            {
                entityType = "EntityNormal";
            }
            else
            {
                long nowTime = DateTime.Now.Ticks + FarmHttp.deltaNetTime;
                long endTime = liveStock.EndTime.Ticks;

                if (nowTime >= endTime)
                {
                    entityType = "EntityWeak";
                }
                else
                {
                    entityType = "EntitySmall";
                }
            }

            // Called every frame by the progress loop, so an unchanged type returns early and
            // skips reloading the prefab.
            if (this.entityType == entityType)
            {
                return;
            }

            this.entityType = entityType;
            // For example, EntitySmall with AnimalNo 3 loads PrefabsAnimal/EntitySmall3.
            var url = $"PrefabsAnimal/{this.entityType}{liveStock.AnimalNo}";
            var prefab = Manager<ResManager>.Instance.Load<GameObject>(url).transform;
            if (nodeEntity != null)
            {
                // The old creature is destroyed before the new one replaces it, so only one
                // creature exists under the root at a time.
                GameObject.Destroy(nodeEntity.gameObject);
            }
            var entity = GameObject.Instantiate(prefab);
            entity.SetParent(transform);
            entityScale = animalScales[liveStock.AnimalNo-1];
            // Random facing for the start; StartMove later sets the facing from _direction.
            var rate = Random.value > 0.5f ? entityScale : -entityScale;
            entity.localScale = new Vector3(rate, entityScale);
            entity.localPosition = Vector3.zero;
            // As the first child, the creature is drawn behind the bars and buttons of the same
            // node.
            entity.SetSiblingIndex(0);
            nodeEntity = entity;
            actionSkeleton = nodeEntity.Find("Action").GetComponent<SkeletonGraphic>();
            idleSkeleton = nodeEntity.Find("Idle").GetComponent<SkeletonGraphic>();
            walkSkeleton = nodeEntity.Find("Walk").GetComponent<SkeletonGraphic>();
            // Restarts the behaviour loop so it drives the new prefab's skeletons and not the
            // destroyed ones.
            coroutineMonoBehaviour.StopAllCoroutines();
            coroutineMonoBehaviour.StartCoroutine(UpdateAnimalAction());
        }
        
        private void OnGrowthEnd()
        {
            sliderTimeProgress.value = 1;
            btnGain.transform.gameObject.SetActive(true);
            btnFeed.transform.gameObject.SetActive(false);
            btnState.transform.gameObject.SetActive(false);
            btnAnimal.transform.gameObject.SetActive(false);
            
            //重新渲染状态
            UpdateEntity();
        }
        
        /// <summary>
        /// Entry of the behaviour loop: idle for 1 to 4 s, then walk.
        /// </summary>
        public IEnumerator UpdateAnimalAction()
        {
            StopMove();
            DoIdle();
            var idleTime = Random.value * 3 + 1;
            yield return new WaitForSeconds(idleTime);
            // Each state starts the next state as a new coroutine on the same host, which forms an
            // endless chain that StopAllCoroutines on the host ends.
            coroutineMonoBehaviour.StartCoroutine(DoWalkWhile());
        }

        /// <summary>
        /// Walks in a random direction for 3 to 10 s, then idles with a 60% chance or plays the
        /// action otherwise.
        /// </summary>
        private IEnumerator DoWalkWhile()
        {
            StopMove();
            _direction = Random.value > 0.5 ? 0 : 1;
            var whileTime = (Random.value * 7) + 3;
            DoWalk();
            StartMove();
            yield return new WaitForSeconds(whileTime);
            if (Random.value < 0.6)
            {
                coroutineMonoBehaviour.StartCoroutine(DoIdleWhile());
            }
            else
            {
                coroutineMonoBehaviour.StartCoroutine(DoActionWhile());
            }
            
        }
        
        /// <summary>
        /// Idles for 2 to 5 s, then walks with a 60% chance or plays the action otherwise.
        /// </summary>
        private IEnumerator DoIdleWhile()
        {
            StopMove();
            var whileTime = (Random.value * 3) + 2;
            DoIdle();
            yield return new WaitForSeconds(whileTime);
            if (Random.value < 0.6)
            {
                coroutineMonoBehaviour.StartCoroutine(DoWalkWhile());
            }
            else
            {
                coroutineMonoBehaviour.StartCoroutine(DoActionWhile());
            }
            
        }
        
        /// <summary>
        /// Plays the action for 3 to 4 s and always returns to idle.
        /// </summary>
        public IEnumerator DoActionWhile()
        {
            StopMove();
            var whileTime = Random.value + 3;
            DoAction();
            yield return new WaitForSeconds(whileTime);
            coroutineMonoBehaviour.StartCoroutine(DoIdleWhile());
        }
        
        /// <summary>
        /// Each Do method shows exactly one of the three skeletons and marks it to loop.
        /// </summary>
        public void DoWalk()
        {
            walkSkeleton.transform.gameObject.SetActive(true);
            actionSkeleton.transform.gameObject.SetActive(false);
            idleSkeleton.transform.gameObject.SetActive(false);
            walkSkeleton.startingLoop = true;
        }
        
        public void DoIdle()
        {
            walkSkeleton.transform.gameObject.SetActive(false);
            actionSkeleton.transform.gameObject.SetActive(false);
            idleSkeleton.transform.gameObject.SetActive(true);
            idleSkeleton.startingLoop = true;
        }

        public void DoAction()
        {
            walkSkeleton.transform.gameObject.SetActive(false);
            actionSkeleton.transform.gameObject.SetActive(true);
            idleSkeleton.transform.gameObject.SetActive(false);
            actionSkeleton.startingLoop = true;
        }
        
        /// <summary>
        /// Tweens the root at constant speed toward the limit in the facing direction: 200 units at
        /// speed 20 take 10 s.
        /// </summary>
        public void StartMove()
        {
            if (_direction == 0)
            {
                nodeEntity.localScale = new Vector3(entityScale, entityScale);
            }
            else
            {
                nodeEntity.localScale = new Vector3(-entityScale, entityScale);
            }
            var target = (_direction == 0) ? rightLimitPosition :leftLimitPosition;
            var distance = (transform.localPosition - target).magnitude;
            var duration = distance / speed;
            transform.DOLocalMove(target, duration).SetEase(Ease.Linear).OnComplete(()=>
            {
                OnMovePathComplete();
            });
        }
        
        /// <summary>
        /// Reverses direction and starts again, so the animal paces between the limits until
        /// StopMove kills the tween.
        /// </summary>
        private void OnMovePathComplete()
        {
            if (_direction == 0)
            {
                _direction = 1;
            }
            else
            {
                _direction = 0;
            }
            StartMove();
        }
        
        public void StopMove()
        {
            // Kills tweens on the root transform, which stops the pacing chain because its
            // OnComplete never fires.
            transform.DOKill();
        }
        
        /// <summary>
        /// Stops the tween and the behaviour coroutines before destroying, so no callback touches
        /// the destroyed object.
        /// </summary>
        public void DestroySelf()
        {
            transform.DOKill();
            coroutineMonoBehaviour.StopAllCoroutines();
            GameObject.Destroy(transform.gameObject);
        }
    }
}
