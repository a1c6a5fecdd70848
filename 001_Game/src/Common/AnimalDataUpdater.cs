/*
 * Keeps the livestock list cached under "LiveStocks" in step with the server. CheckUpdate and
 * CheckUpdateOnce fetch only when NeedUpdate allows it. GetAnimalData posts a ranch request and
 * hands the returned stocks to Update, which merges them into the cache and posts
 * "change.liveStocks" when something changed. Polling runs on the shared CoroutineManager until no
 * animal needs watching or StopUpdate is called. UpdateFood separately caches a RanchInfo holding
 * the feed storage count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Core;
using Game.Common.FarmData;
using Game.Ranch;
using UnityEngine;

namespace Game.Common
{
    public class AnimalDataUpdater
    {
        private static AnimalDataUpdater _instance;

        /// <summary>
        /// Created lazily on first access; all callers share this one instance and its polling
        /// state.
        /// </summary>
        public static AnimalDataUpdater instance {
            get {
                if (_instance == null) {
                    _instance = new AnimalDataUpdater();
                }

                return _instance;
            }
        }

        /// <summary>
        /// The running polling enumerator; the loop in UpdateAnimalData continues only while this
        /// is non-null, so null means no polling is active.
        /// </summary>
        private IEnumerator m_updateAnimalDataRoutine;

        // 刷新频率
        private float _refreshInterval = 3.0f;

        public void CheckUpdate()
        {
            Debug.Log("check Animal");

            if (NeedUpdate()) {
                GetAnimalData();
                // The coroutine fetches again on its first step, then waits _refreshInterval
                // seconds (3) between fetches.
                m_updateAnimalDataRoutine = UpdateAnimalData(_refreshInterval);
                Manager<CoroutineManager>.Instance.StartCoroutine(m_updateAnimalDataRoutine);
            }

        }

        public void Update(Action callback = null)
        {
            GetAnimalData(callback);
        }
        
        public void UpdateFood(Action callback = null)
        {
            // The request runs only when no RanchInfo is cached; with one already cached the
            // method returns at once and callback is never invoked.
            var ranchInfo = CacheManager.GetData<RanchInfo>();
            if(ranchInfo!=null)
                return;

            GetAnimalConfigReq req = new GetAnimalConfigReq();
            FarmHttp.PostData<GetAnimalConfigResp>(FarmUrl.AnimalConfig, req, (err, getAnimalConfigResp) =>
			{
				// On a transport error or a non-success code nothing is cached and callback is not
				// called.
				if(err!=null)
				{ 
					return;
				}
				if(getAnimalConfigResp.ErrorCode == ErrorCode.Success)
				{

                    ranchInfo = new RanchInfo();
                    CacheManager.SetData<RanchInfo>(ranchInfo);
                    ranchInfo.FoodCount.Value=getAnimalConfigResp.FeedStorage;
                    if(callback!=null)
                    callback();
					
				}
			});
        }

        public void CheckUpdateOnce()
        {
            if (NeedUpdate()) {
                GetAnimalData();
            }
        }

        private IEnumerator UpdateAnimalData(float deltaTime)
        {
            // Ends when NeedUpdate turns false, by clearing the field without a further wait, or
            // when StopUpdate clears it from outside.
            while (m_updateAnimalDataRoutine != null) {
                if (NeedUpdate()) {
                    GetAnimalData();
                    yield return new WaitForSeconds(deltaTime);
                } else {
                    m_updateAnimalDataRoutine = null;
                }
            }
        }

        private bool NeedUpdate()
        {
            // No cached list counts as needing a fetch; otherwise a fetch is needed only while
            // some animal is in state 2, 3, 4 or 5.
            List<LiveStock> cacheData = CacheManager.GetData<List<LiveStock>>("LiveStocks");

            if (cacheData == null)
                return true;

            bool isNeed = false;
            for (int i = 0; i < cacheData.Count; i++) {
                LiveStock liveStock = cacheData[i];
                if (liveStock.AnimalState == (int)AnimalState.战斗中
                    || liveStock.AnimalState == (int)AnimalState.战斗结束) {
                    isNeed = true;
                    break;
                }

                if (liveStock.AnimalState == (int)AnimalState.等待对战匹配
            || liveStock.AnimalState == (int)AnimalState.等待竞赛开始) {
                    isNeed = true;
                    break;
                }
            }

            return isNeed;
        }

        private void GetAnimalData(Action callback = null)
        {
            AnimalDataUpdater _this = this;
            GetRanchReq getRanchReq = new GetRanchReq();
            FarmHttp.PostData<GetRanchResp>(FarmUrl.GetRanch, getRanchReq, (err, getRanchResp) =>
            {
                // Errors and non-success codes are dropped silently: the cache stays as it was and
                // callback is skipped.
                if (err != null) {
                    return;
                }
                if (getRanchResp.ErrorCode == ErrorCode.Success) {
                    _this.Update(getRanchResp.Stocks);
                    if (callback != null)
                        callback();
                }
            });
        }

        /// <summary>
        /// Merges stocks into the cached list in place, matching by StockNo, so existing list and
        /// entry references stay valid. Example: a cache of [1 in state 0, 2 in state 4] with
        /// stocks [2 in state 5, 3] sets 2 to state 5, removes 1 and adds 3, leaving [2, 3] and
        /// posting one event.
        /// </summary>
        public void Update(List<LiveStock> stocks,bool isSetAnimalChange=false)
        {
            bool hasChanged = false;
            List<LiveStock> dicInfo = CacheManager.GetData<List<LiveStock>>("LiveStocks");

            // With nothing cached, the incoming list object itself becomes the cache.
            if (dicInfo == null) {
                hasChanged = true;
                CacheManager.SetData("LiveStocks", stocks);
                dicInfo = stocks;
            } else {
                //删除
                for (int i = dicInfo.Count - 1; i >= 0; i--) {
                    // The loop runs backwards so Remove does not shift entries still to be
                    // visited.
                    LiveStock oldInfo = dicInfo[i];
                    LiveStock newInfo = stocks.Find(x => x.StockNo == oldInfo.StockNo);
                    if (newInfo != null) {
                        // Only a changed AnimalState marks a change; for an unchanged state 0 with
                        // isSetAnimalChange the times and Weight are copied without raising the
                        // event, and other fields are otherwise left as cached.
                        if (oldInfo.AnimalState != newInfo.AnimalState) {
                            oldInfo.AnimalState = newInfo.AnimalState;
                            hasChanged = true;
                        }else if(oldInfo.AnimalState == (int)AnimalState.成长 && isSetAnimalChange)
                        {
                            oldInfo.StartTime = newInfo.StartTime;
                            oldInfo.EndTime = newInfo.EndTime;
                            oldInfo.LastEatTime = newInfo.LastEatTime;
                            oldInfo.Weight = newInfo.Weight;
                        }
                    } else {
                        dicInfo.Remove(oldInfo);
                        hasChanged = true;
                    }
                }

                //增加
                for (int i = 0; i < stocks.Count; i++) {
                    LiveStock newInfo = stocks[i];
                    LiveStock oldInfo = dicInfo.Find(x => x.StockNo == newInfo.StockNo);
                    if (oldInfo == null) {
                        dicInfo.Add(newInfo);
                        hasChanged = true;
                    }
                }
            }

            if (hasChanged)
            {
                // The bundle is empty, so the event only signals that the cached list changed.
                Bundle bundle = new Bundle();
                EventManager.Post("change.liveStocks",bundle);
            }
        }

        public void StopUpdate()
        {
            if (m_updateAnimalDataRoutine != null) {
                Manager<CoroutineManager>.Instance.StopCoroutine(m_updateAnimalDataRoutine);
                m_updateAnimalDataRoutine = null;
            }
        }

    }
}
