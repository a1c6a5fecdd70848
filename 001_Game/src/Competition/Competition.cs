/*
 * Runs a Unity screen for a timed knockout contest of 32 players over 5 rounds, laid out as 16, 8,
 * 4, 2 and 1 fights. UpdatePeriod finds the config period that covers the current local hour. With
 * no period, it counts down to the next one. Inside a period it polls GetMyContest every 6 s.
 * While sign-up is open, the replies fill a 32-row fighter list and 31 preview bracket slots. Once
 * fights arrive, UpdateFight works out the round from elapsed local time and fires OnFightReady,
 * OnFightFighting and OnFightOver, each once per change of state. Each coroutine lives in a field
 * and loops only while that field is non-null, so stopping one means both StopCoroutine and
 * nulling the field. The record screen reuses the same polling with a past contest's ID.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Competition
{
	/// <summary>
	/// Presenter behind the views. The views call back into its public methods, such as
	/// OnFightClick, OnConfirmFight, OnRecordClick and GetSelectIndex.
	/// </summary>
	public class Competition : Framework.Core.Module, ICompetitionPresenter
	{
		/// <summary>
		/// Which screen the presenter is on. NoMatch and Matching are the main screen without and
		/// with a current period. Record means a past contest picked from the record list.
		/// OnCloseClick and OnFightOver branch on it.
		/// </summary>
		enum ViewStae
		{
			NoMatch,
			Matching,
			Record
		}

		CompetitionView  _view;

		CompetitionChooseView _chooseView;

		RewardView _rewardView;
		
		RecordView _recordView;

		PeriodView _periodView;

		/// <summary>
		/// 比赛时段索引
		/// </summary>
		int _currentPeriodIndex = -1;
		/// <summary>
		/// 下一轮时段索引
		/// </summary>
		int _nextPeriodIndex = -1;

		/// <summary>
		/// 比赛状态
		/// </summary>
		ContestState _contestState = ContestState.NotJoin;

		/// <summary>
		/// 当前选择动物
		/// </summary>
		int _currentSelectAniamlIndex = -1;

		/// <summary>
		/// 当前参加比赛的动物
		/// </summary>
		List<LiveStock> _currentFightAnimals = new List<LiveStock>();

		/// <summary>
		/// Preview bracket used during sign-up. Its capacity is 16, but SetEmptyList and GetMyFight
		/// fill it with 31 slots, one per fight (16+8+4+2+1). Each slot pairs two fighters in join
		/// order.
		/// </summary>
		List<FightInfo> _matchFightInfos = new List<FightInfo>(16);

		/// <summary>
		/// 当前参赛玩家
		/// </summary>
		List<Fighter> _currentFighters = new List<Fighter>();

		/// <summary>
		/// 比赛结果
		/// </summary>
		List<FightInfo> _currentFights = new List<FightInfo>();


		/// <summary>
		/// 比赛玩家数量
		/// </summary>
		int _fighterCount = 32;
		/// <summary>
		/// 总轮数
		/// </summary>
		int _fightRoundCount = 5;

		/// <summary>
		/// 比赛开始时间(UTC)
		/// </summary>
		long _currentFightStartTime;
		/// <summary>
		/// 比赛结束时间(UTC)
		/// </summary>
		long _currentFightEndTime;

		/// <summary>
		/// 当前参赛玩家数
		/// </summary>
		int _currentFighterCount = 32;
		/// <summary>
		/// 当前第几轮
		/// </summary>
		int _currentFightRound = 1;

		/// <summary>
		/// 每轮换人时间 s
		/// </summary>
		int _fightReadyTime = 10;
		/// <summary>
		/// 每轮比赛时间 s
		/// </summary>
		int _fightGamingTime = 60;

		/// <summary>
		/// 第一次获取的状态
		/// </summary>
		GameState _gameState;



		/// <summary>
		/// Set by each sign-up reply (Join or NotJoin). The first reply with another state after it
		/// triggers the shuffle pause in ShowMathOver instead of being processed.
		/// </summary>
		bool _isMatching;
		/// <summary>
		/// 是否第一次打开
		/// </summary>
		bool _isFirstGet = true;



		/// <summary>
		/// Keeps UpdateFight and OnFightRecordClick from opening the Fight module twice. It is
		/// cleared by the close.Fight event.
		/// </summary>
		bool _isFightViewShow;

		/// <summary>
		/// Polling loops stop when these fields become null. StopAllCoroutine and OnClose therefore
		/// stop and null each one together.
		/// </summary>
		IEnumerator _updateNextPeriodTimeRoutine;
		IEnumerator _getMyFightRoutine;
		IEnumerator _updateFightRoutine;

		/// <summary>
		/// Set to Matching or NoMatch by UpdatePeriod, and to Record by OnRecordViewBtnClick.
		/// </summary>
		ViewStae _viewStae;

		/// <summary>
		/// Sent with every GetMyContest request. It is 0 after OnOpen and OnRecordClose, and a
		/// record's ContestID after OnRecordViewBtnClick.
		/// </summary>
		int _contestID;
		/// <summary>
		/// Decides whether the "defeated in N to N/2" message appears when the player's fight count
		/// falls behind the current round.
		/// </summary>
		bool _isJoin;

		/// <summary>
		/// Loads two separate view entities. The reward, record and period views are children found
		/// by path under the CompetitionView root, so they share its lifetime.
		/// </summary>
		public override void OnLoad(Bundle bundle)
		{
			RectTransform rectTransform = Framework.Core.Manager<ViewManager>.Instance.LoadViewEntity("CompetitionView");
			_view = new CompetitionView(rectTransform);
			_view.SetPresenter(this);

			RectTransform rectTransform1 = Framework.Core.Manager<ViewManager>.Instance.LoadViewEntity("CompetitionChooseView");
			_chooseView = new CompetitionChooseView(rectTransform1);
			_chooseView.SetPresenter(this);
			Transform rewardRoot = rectTransform.Find("RewardView");
			_rewardView = new RewardView();
			_rewardView.BindWidget(rewardRoot);

			RectTransform _recordRoot = rectTransform.Find("Content/RecordView") as RectTransform;
			_recordView = new RecordView(_recordRoot);
			_recordView.SetPresenter(this);

			RectTransform _periodRoot = rectTransform.Find("PeriodView") as RectTransform;
			_periodView = new PeriodView(_periodRoot);
		}

		/// <summary>
		/// Releases exactly the two entities loaded in OnLoad. The child views go with the
		/// CompetitionView root.
		/// </summary>
		public override void OnUnload(Framework.Core.Bundle bundle)
		{
			_recordView.Dispose();
			Framework.Core.Manager<ViewManager>.Instance.UnloadViewEntity("CompetitionView");
			Framework.Core.Manager<ViewManager>.Instance.UnloadViewEntity("CompetitionChooseView");
		}

		#region 打开关闭

		/// <summary>
		/// Resets all contest state on every open, so reopening mid-contest starts fresh. Because
		/// _isFirstGet is true, the first fights reply takes its start time from the server. The
		/// event handlers registered here are removed in OnClose.
		/// </summary>
		public override void OnOpen(Bundle bundle)
		{
			_isFightViewShow = false;
			EventManager.Register("change.liveStocks", OnAnimalDateChange);
			EventManager.Register("close.Fight", OnFightClose);
			Framework.Core.Manager<AudioManager>.Instance.PlayBgm("Audios/bgm_square_2");
			_view.Show(AnimationShowType.Alpha, 0.35f, Ease.OutBack, 0); _isFirstGet = true;
			_gameState = GameState.Free;
			_contestState = ContestState.NotJoin;
			_viewStae = ViewStae.NoMatch;
			_contestID = 0;
			_isJoin = false;
			_view.SetBtnBackActive(false);
			_view.ShowView();
			_recordView.SetAcive(false);
			UpdatePeriod();
		}
		/// <summary>
		/// Stops all three loops. Otherwise a reopen would run a second copy of each next to the
		/// old one.
		/// </summary>
		public override void OnClose(Bundle bundle)
		{
			EventManager.UnRegister("change.liveStocks", OnAnimalDateChange);
			EventManager.UnRegister("close.Fight", OnFightClose);
			_view.Hide();
			if (_updateNextPeriodTimeRoutine != null)
			{
				StopCoroutine(_updateNextPeriodTimeRoutine);
				_updateNextPeriodTimeRoutine = null;
			}
			if (_getMyFightRoutine != null)
			{
				StopCoroutine(_getMyFightRoutine);
				_getMyFightRoutine = null;
			}
			if (_updateFightRoutine != null)
			{
				StopCoroutine(_updateFightRoutine);
				_updateFightRoutine = null;
			}
		}

		#endregion

		#region 初始化
		/// <summary>
		/// Handler for change.liveStocks. It rebuilds the candidate list using Weight &gt;=
		/// MinWeight, while OnFightClick uses Weight == MaxWeight, so the list can change after
		/// this event. The selection is reset because old indexes no longer point at the same
		/// animals.
		/// </summary>
		private void OnAnimalDateChange(Bundle bundle)
		{
			ColosseumPeriodConfig colosseumPeriodConfig = CacheManager.GetData<ColosseumPeriodConfig>();
			// Outside a period there is no contest to choose animals for.
			if (_currentPeriodIndex == -1)
				return;
			// The guard above is needed because this indexes the config with the current period.
			ColosseumPeriodItem currentPeriod = colosseumPeriodConfig.data[_currentPeriodIndex];
			_currentSelectAniamlIndex = -1;
			List<LiveStock> liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
			_currentFightAnimals.Clear();
			for (int i = 0; i < liveStocks.Count; i++)
			{
				LiveStock liveStock = liveStocks[i];
				if (liveStock.AnimalState == 1 && liveStock.Weight >= liveStock.MinWeight && liveStock.AnimalNo == currentPeriod.AnimalNo)
					_currentFightAnimals.Add(liveStock);
			} 
			// Calls RefreshListData, not SetListData. The choose view is expected to already hold
			// a reference to _currentFightAnimals.
			_chooseView.RefreshListData();
		}


		/// <summary>
		/// 刷新时段
		/// </summary>
		private void UpdatePeriod()
		{
			// A period i is current when StartHour <= hour < EndHour. A later match in the list
			// overrides an earlier one. The next period is the first in list order with StartHour
			// > hour. Example: with periods [10,12) and [20,22), hour 15 gives current -1 and next
			// 1, and hour 23 finds none.
			ColosseumRewardConfig colosseumRewardConfig = CacheManager.GetData<ColosseumRewardConfig>();
			ColosseumPeriodConfig colosseumPeriodConfig = CacheManager.GetData<ColosseumPeriodConfig>();
			DateTime nowDate = DateTime.Now;
			int nowHour = nowDate.Hour;
			_currentPeriodIndex = -1;
			_nextPeriodIndex = -1;
			for (int i = 0; i < colosseumPeriodConfig.data.Count; i++)
			{
				ColosseumPeriodItem period = colosseumPeriodConfig.data[i];
				if (nowHour >= period.StartHour && nowHour < period.EndHour)
					_currentPeriodIndex = i;
				if (_nextPeriodIndex == -1 && nowHour < period.StartHour)
					_nextPeriodIndex = i;
			}
			// Past the last start of the day the next period wraps to index 0.
			// UpdateNextPeriodTime then moves that start to tomorrow.
			if (_nextPeriodIndex == -1)
				_nextPeriodIndex = 0;
			//更新剩余时间
			if (_currentPeriodIndex == -1)
			{
				//没有比赛，直接刷新
				_viewStae = ViewStae.NoMatch;
				// With no period the bracket shows 31 empty slots and the sign-up button stays
				// hidden.
				SetEmptyList();
				_view.SetBtnFightActive(false);
				_view.SetStatuMessage(string.Empty);
				_view.SetStatuInfo(string.Empty);
				_view.ShowRecordFight();
				// Starts the countdown only if none is running. OnFightOver uses the same check.
				if (_updateNextPeriodTimeRoutine == null)
				{
					_updateNextPeriodTimeRoutine = UpdateNextPeriodTime(0.02f);
					StartCoroutine(_updateNextPeriodTimeRoutine);
				}
			}
			else
			{
				// Polling starts without checking _getMyFightRoutine. Callers such as
				// OnRecordClose run StopAllCoroutine first.
				_viewStae = ViewStae.Matching;
				//获取比赛玩家数据
				_getMyFightRoutine = GetMyFight(6f);
				StartCoroutine(_getMyFightRoutine);
			}
			// Always 32 null placeholders. GetMyFight overwrites them by index, so the list always
			// shows _fighterCount rows.
			_currentFighters.Clear();
			for (int i = 0; i < _fighterCount; i++)
				_currentFighters.Add(null);
			_view.SetFighterListData(_currentFighters);
			if (_currentPeriodIndex == -1)
			{
				//刷新奖励
				for (int i = 1; i <= 4; i++)
					_view.SetRewardRankItem(i, null);
			}
			else
			{
				ColosseumPeriodItem currentPeriod = colosseumPeriodConfig.data[_currentPeriodIndex];
				_view.InitFight(currentPeriod.AnimalNo);
				//刷新奖励
				for (int i = 1; i <= 4; i++)
				{
					int rank = i;
					// Find returns null when no reward matches this rank and animal.
					// SetRewardRankItem then gets null, as in the no-period case.
					ColosseumRewardItem colosseumRewardItem = colosseumRewardConfig.data.Find(x => x.Rank == rank && x.AnimalNo == currentPeriod.AnimalNo);
					_view.SetRewardRankItem(i, colosseumRewardItem);
				}
			} 
		}

		#endregion

		/// <summary>
		/// Every deltaTime seconds it recomputes the time left until the next period starts. Once
		/// that time passes, it stops itself, nulls its field and calls UpdatePeriod. UpdatePeriod
		/// either starts polling or starts a fresh countdown.
		/// </summary>
		IEnumerator UpdateNextPeriodTime(float deltaTime)
		{
			while (_updateNextPeriodTimeRoutine != null)
			{
				ColosseumPeriodConfig colosseumPeriodConfig = CacheManager.GetData<ColosseumPeriodConfig>();
				ColosseumPeriodItem nextPeriod = colosseumPeriodConfig.data[_nextPeriodIndex];
				DateTime nowDate = DateTime.Now;
				long nowTime = nowDate.Ticks;
				// The next start is built on today's date. When the next period is index 0 from
				// the wrap-around, it has already ended today, so it starts tomorrow.
				long nextPeroidTime = new DateTime(nowDate.Year, nowDate.Month, nowDate.Day, nextPeriod.StartHour, 0, 0).AddDays(nowDate.Hour >= nextPeriod.EndHour ? 1 : 0).Ticks;
				// Example: the next period starts at 10 and ends at 12. At 08:00 the start is
				// today, so 2 h are left. At 23:00 the hour is past 12, so the start is tomorrow
				// and 11 h are left.
				long leftTime = nextPeroidTime - nowTime;
				if (leftTime < 0)
				{
					//刷新
					StopCoroutine(_updateNextPeriodTimeRoutine);
					_updateNextPeriodTimeRoutine = null;
					UpdatePeriod();
				}
				else
				{
					TimeSpan time = new TimeSpan(leftTime);
					_view.SetStatuInfo(string.Format("距离下一场比赛 {0}", time.ToString(@"hh\:mm\:ss")));
				}
				yield return new WaitForSeconds(deltaTime);
			}
		}

		/// <summary>
		/// Ticks are 10,000,000 per second, and one round lasts (10 + 60) s = 70 s. Round =
		/// ceil(elapsed / 70 s), and at least 1. Example: at 75 s the round is 2, it began at 70 s,
		/// and 5 s in is under 10 s, so the state is Ready. At 150 s the round is 3 and 10 s in, so
		/// the state is Fighting. Fighters = 2^(6 - round): round 3 gives 8 and round 5 gives 2.
		/// </summary>
		IEnumerator UpdateFight(float deltaTime)
		{
			while (_updateFightRoutine != null)
			{
				//当前时间
				long nowTime = DateTime.Now.Ticks;
				// The end time is start + 5 × 70 s = 350 s. From then on the last round is forced
				// and OnFightOver runs once. OnFightOver also stops this loop.
				if (nowTime >= _currentFightEndTime)
				{
					_currentFighterCount = 1;
					_currentFightRound = _fightRoundCount;
					// Comparing with _gameState before switching makes each On* handler run once
					// per change. The 0.02 s ticks only update the timers.
					if (_gameState != GameState.Over)
					{
						_gameState = GameState.Over;
						OnFightOver();
					}
				}
				else
				{
					//当前轮数
					_currentFightRound = Mathf.CeilToInt((float)(nowTime - _currentFightStartTime) / ((_fightReadyTime + _fightGamingTime) * 10000000L));
					//判断小于10s
					_currentFightRound = Mathf.Max(1, _currentFightRound);
					//当前轮次开始时间
					long currentFightRoundStartTime = _currentFightStartTime + (_currentFightRound - 1) * (_fightReadyTime + _fightGamingTime) * 10000000L;
					//玩家数量
					_currentFighterCount = (int)Mathf.Pow(2, _fightRoundCount + 1 - _currentFightRound);
					//判断是否换人时间
					if ((nowTime - currentFightRoundStartTime) < _fightReadyTime * 10000000L)
					{
						// The first 10 s of each round is the change-over window. The countdown
						// runs to the end of that window.
						if (_gameState != GameState.Ready)
						{
							_gameState = GameState.Ready;
							OnFightReady();
						}
						TimeSpan cutTime = new TimeSpan(currentFightRoundStartTime + _fightReadyTime * 10000000L - nowTime);
						_view.SetProgress(string.Format("倒计时：{0}", cutTime.ToString(@"hh\:mm\:ss")));
						if (_currentFighterCount >= 2)
						{
							_view.SetStatuInfoTime(_currentFighterCount, string.Format("倒计时:{0}", cutTime.ToString(@"mm\:ss")));
						} else
						{
							_view.SetStatuInfo("已结束");
						}
					}
					else
					{
						if (_gameState != GameState.Fighting)
						{
							//从准备转为角逐
							if (_gameState == GameState.Ready)
							{
								Player player = CacheManager.GetData<Player>();
								List<FightInfo> myFightInfos = new List<FightInfo>();
								for (int i = 0; i < _currentFights.Count; i++)
								{
									FightInfo fight = _currentFights[i];
									// The player's fights are collected in list order, which is
									// round by round. While the player is still in, fight k is the
									// one from round k. That is why count >= round is checked and
									// index round - 1 is used.
									if (fight.Fighter1.PlayerID == player.PlayerID || fight.Fighter2.PlayerID == player.PlayerID)
										myFightInfos.Add(fight);
								}
								if (myFightInfos.Count >= _currentFightRound && !_isFightViewShow)
								{
									_isFightViewShow = true;
									Bundle bundle = new Bundle();
									bundle.StringValue = "Competition";
									bundle.ObjectValue = myFightInfos[_currentFightRound - 1];
									OpenModule("Fight", bundle);
								}
							}
							_gameState = GameState.Fighting;
							OnFightFighting();
						}
						// Time left is measured to the end of the whole 70 s round, counting from
						// the round's start.
						TimeSpan cutTime = new TimeSpan(currentFightRoundStartTime + (_fightGamingTime + _fightReadyTime) * 10000000L - nowTime);
						_view.SetProgress(string.Format("剩余时间：{0}", cutTime.ToString(@"hh\:mm\:ss")));
						if (_currentFighterCount >= 2)
						{
							_view.SetStatuInfoTime(_currentFighterCount, string.Format("{0}", cutTime.ToString(@"mm\:ss")));
						} else
						{
							_view.SetStatuInfo("已结束");
						}
					}
				}
				yield return new WaitForSeconds(deltaTime);
			}
		}

		//当前状态是换人
		public void OnFightReady()
		{
			_view.ShowRecordFighterActive(true);
			_view.ShowRecordFightingActive(true);
			_view.SetMessageGaming(string.Empty);
			if (_currentFighterCount >= 8)
			{
				_view.SetMessage(string.Format("{0}进{1}", _currentFighterCount, _currentFighterCount / 2));
			}
			else if (_currentFighterCount == 4)
			{
				_view.SetMessage("半决赛");
			}
			else if (_currentFighterCount == 2)
			{
				_view.SetMessage("决赛");
			} else
			{
				_view.SetMessage("已结束");
			}
			_view.SetFights(_currentFightRound, _currentFights);
			Player player = CacheManager.GetData<Player>();

			int[] allCounts = new int[] { 16, 8, 4, 2, 1 };
			int allIndex = 0;
			int myCountAll = 0;
			for (int i1 = 0; i1 < allCounts.Length; i1++)
			{
				int maxCount = allCounts[i1];
				for (int i = 0; i < maxCount; i++)
				{
					FightInfo fight = _currentFights[allIndex];
					if (i1 +1 <= _currentFightRound)
					{
						if (fight.Fighter1.PlayerID == player.PlayerID || fight.Fighter2.PlayerID == player.PlayerID)
						{
							myCountAll++;
						}
					}
					allIndex++;
				}
			}
			if (myCountAll == _currentFightRound)
			{
				//正在比赛
				_view.SetMessage(string.Empty);
			}
			else
			{
				if (_isJoin)
				{
					// Example: the player fought twice and the round is 3. allCounts[1] is 8, so
					// sw is 16 and the message reads "16进8". sw * 0.5 is a double, but 8.0 prints
					// as 8.
					int sw = allCounts[myCountAll - 1] * 2;
					_view.SetStatuMessage($"您在{sw}进{sw * 0.5}比赛中被击败。");
				}
				else
				{
					_view.SetStatuMessage(string.Empty);
				}
			}
		}

		//当前状态是角逐
		public void OnFightFighting()
		{
			_view.ShowRecordFight();
			_view.ShowRecordFightingActive(true);
			if (_currentFighterCount >= 8)
			{
				_view.SetTitle(string.Format("{0}进{1}", _currentFighterCount, _currentFighterCount / 2));
				_view.SetStatuMessage(string.Format("{0}进{1}比赛进行中...", _currentFighterCount, _currentFighterCount / 2));
			}
			else if (_currentFighterCount == 4)
			{
				_view.SetTitle("半决赛");
				_view.SetStatuMessage(string.Format("半决赛比赛进行中..."));
			}
			else if (_currentFighterCount == 2) {
				_view.SetTitle("决赛");
				_view.SetStatuMessage(string.Format("决赛比赛进行中..."));
			} else
			{
				_view.SetStatuMessage("已结束");
			}
			_view.SetFights(_currentFightRound, _currentFights);
			Player player = CacheManager.GetData<Player>();

			int[] allCounts = new int[] { 16, 8, 4, 2, 1 };
			int allIndex = 0;
			int myCountAll = 0;
			for (int i1 = 0; i1 < allCounts.Length; i1++)
			{
				int maxCount = allCounts[i1];
				for (int i = 0; i < maxCount; i++)
				{
					FightInfo fight = _currentFights[allIndex];
					if (i1 + 1 <= _currentFightRound)
					{
						if (fight.Fighter1.PlayerID == player.PlayerID || fight.Fighter2.PlayerID == player.PlayerID)
						{
							myCountAll++;
						}
					}
					allIndex++;
				}
			}
			if (myCountAll == _currentFightRound)
			{
				//正在比赛
				_view.SetStatuMessage(string.Empty);
			}
			else
			{
				//淘汰
				if (_isJoin)
				{
					int sw = allCounts[myCountAll - 1] * 2;
					_view.SetStatuMessage($"您在{sw}进{sw * 0.5}比赛中被击败。");
				}
				else
				{
					_view.SetStatuMessage(string.Empty);
				}
			}
		}

		//当前状态比赛结束
		public void OnFightOver()
		{
			StopCoroutine(_updateFightRoutine);
			_updateFightRoutine = null;
			StopCoroutine(_getMyFightRoutine);
			_getMyFightRoutine = null;

			_view.ShowRecordFightingActive(false);
			_view.ShowRecordFighterActive(true);
			_view.SetFights(_currentFightRound + 1, _currentFights);
			_view.SetStatuMessage("已结束");
			_view.SetTitle("已结束");
			_view.SetProgress("已结束");
			_view.SetMessageGaming(string.Format(""));
			_view.SetMatchingInfo(string.Empty);

			Player player = CacheManager.GetData<Player>();

			int[] allCounts = new int[] { 16, 8, 4, 2, 1 };
			int allIndex = 0;
			int myCountAll = 0;
			for (int i1 = 0; i1 < allCounts.Length; i1++)
			{
				int maxCount = allCounts[i1];
				for (int i = 0; i < maxCount; i++)
				{
					FightInfo fight = _currentFights[allIndex];
					if (i1 + 1 <= _currentFightRound)
					{
						if (fight.Fighter1.PlayerID == player.PlayerID || fight.Fighter2.PlayerID == player.PlayerID)
						{
							myCountAll++;
						}
					}
					allIndex++;
				}
			}
			// Being in all 5 rounds means the player reached the final. The last list entry is
			// read as the final, and its Winner decides champion or runner-up.
			if (myCountAll == _currentFightRound)
			{
				FightInfo overInfo = _currentFights[_currentFights.Count - 1];
				if (overInfo.Winner == player.PlayerID)
				{
					_view.SetStatuMessage("恭喜您在争霸赛中赢得冠军！");
				}
				else
				{
					_view.SetStatuMessage("您在决赛中被击败。获得亚军！");
				}
			}
			else
			{
				if (_isJoin)
				{
					int sw = allCounts[myCountAll - 1] * 2;
					_view.SetStatuMessage($"您在{sw}进{sw * 0.5}比赛中被击败。");
				}
				else
				{
					_view.SetStatuMessage(string.Empty);
				}
			}
			// A viewed record leaves the status line empty. The live screen instead counts down to
			// the next period.
			if (_viewStae == ViewStae.Record)
			{
				_view.SetStatuInfo(string.Empty);
			}
			else
			{
				if (_updateNextPeriodTimeRoutine == null)
				{
					_updateNextPeriodTimeRoutine = UpdateNextPeriodTime(0.02f);
					StartCoroutine(_updateNextPeriodTimeRoutine);
				}
			}
		}

		public void OnFightClose(Bundle bundle)
		{   
			_isFightViewShow = false;
		}

		#region 页面按钮
		/// <summary>
		/// In Record state, closing goes back to the contest list through OnRecordClick instead of
		/// closing the module.
		/// </summary>
		public void OnCloseClick()
		{
			if (_viewStae == ViewStae.NoMatch || _viewStae == ViewStae.Matching)
				CloseModule("Competition");
			else
				OnRecordClick();
		}
		#endregion

		#region 请求数据

		/// <summary>
		/// 定时获取我的比赛信息
		/// </summary>
		/// <param name="deltaTime"></param>
		/// <returns></returns>
		IEnumerator GetMyFight(float deltaTime)
		{
			while (_getMyFightRoutine != null)
			{
				GetMyFight();
				yield return new WaitForSeconds(deltaTime);
			}
		}

		/// <summary>
		/// 31 null slots, one per bracket fight, so the empty bracket keeps its full shape.
		/// </summary>
		private void SetEmptyList()
		{			
			_matchFightInfos.Clear();
			for (int i = 0; i < 31; i++)				
				_matchFightInfos.Add(null);
			_view.SetFightInMatch(_matchFightInfos);
		}

		/// <summary>
		/// Network errors are dropped silently. Error codes 409 and 407 are ignored, and other
		/// errors are shown. A Join or NotJoin reply is treated as sign-up and fills the fighter
		/// list and preview. Any other state is treated as fights and starts the round clock.
		/// </summary>
		private void GetMyFight()
		{
			GetMyContestReq getMyContestReq = new GetMyContestReq
			{
				ContestID = _contestID
			};
			FarmHttp.PostData<GetMyContestResp>(FarmUrl.GetMyContest, getMyContestReq, (err, getMyContestResp) =>
			{
				if (err != null)
				{
					return;
				}
				if (getMyContestResp.ErrorCode == ErrorCode.Success)
				{
					if (getMyContestResp.ContestState == (int)ContestState.Join || getMyContestResp.ContestState == (int)ContestState.NotJoin)
					{
						// _isJoin is set while the player is signed up. The sign-up button is
						// shown only for NotJoin.
						_isJoin = (getMyContestResp.ContestState == (int)ContestState.Join);
						_view.ShowRecordFightingActive(false);
						_view.SetBtnFightActive(getMyContestResp.ContestState == (int)ContestState.NotJoin);
						_view.ShowRecordFight();
						_view.SetStatuMessage(string.Empty);
						_view.SetStatuInfo(string.Empty);
						_view.SetMatchingInfo(string.Format("{0}/{1}", getMyContestResp.Fighters.Count, _fighterCount));
						// Fighters beyond the 32 rows are dropped. Missing ones leave null rows.
						for (int i = 0; i < _currentFighters.Count; i++)
						{
							Fighter fighter = null;
							if (i < getMyContestResp.Fighters.Count)
								fighter = getMyContestResp.Fighters[i];
							_currentFighters[i] = fighter;
						}
						_view.RefreshFighterList();
						_matchFightInfos.Clear();
						for (int i = 0; i < 31; i++)
							_matchFightInfos.Add(null);
						// Each fighter fills the first slot that has no Fighter2, first as
						// Fighter1 and then as Fighter2. Example: A, B, C give slot 0 = {A, B} and
						// slot 1 = {C, null}. 17 slots are scanned, enough for 16 pairs. Only
						// PlayerID and NickName are copied.
						for (int i = 0; i < _currentFighters.Count; i++)
						{
							if (_currentFighters[i] == null)
								continue;
							for (int i1 = 0; i1 < _currentFighters.Count / 2 + 1; i1++)
							{
								if (_matchFightInfos[i1] != null && _matchFightInfos[i1].Fighter2 != null)
									continue;
								if (_matchFightInfos[i1] == null)
								{
									_matchFightInfos[i1] = new FightInfo();
								}
								if (_matchFightInfos[i1].Fighter1 != null)
								{
									_matchFightInfos[i1].Fighter2 = new Fighter();
									_matchFightInfos[i1].Fighter2.PlayerID = _currentFighters[i].PlayerID;
									_matchFightInfos[i1].Fighter2.NickName = _currentFighters[i].NickName;
									break;
								}
								else
								{
									_matchFightInfos[i1].Fighter1 = new Fighter();
									_matchFightInfos[i1].Fighter2 = null;
									_matchFightInfos[i1].Fighter1.PlayerID = _currentFighters[i].PlayerID;
									_matchFightInfos[i1].Fighter1.NickName = _currentFighters[i].NickName;
									break;
								}
							}
						}
						_view.SetFightInMatch(_matchFightInfos);
						//标记匹配中
						_isMatching = true;
					}
					else
					{
						// The first non-sign-up reply after sign-up is skipped. ShowMathOver shows
						// a toast and restarts polling after 2 s, and a later reply then loads the
						// fights. Because of the return, _contestState is not updated on this
						// reply.
						if (_isMatching)
						{
							//正在随机打乱
							StartCoroutine(ShowMathOver());
							_isMatching = false;
							return;
						}
						// This branch indexes Fighters directly for all 32 rows, so the reply must
						// carry at least 32 fighters.
						for (int i = 0; i < _currentFighters.Count; i++)
						{
							Fighter fighter = getMyContestResp.Fighters[i];
							_currentFighters[i] = fighter;
						}
						_view.SetMatchingInfo(string.Empty);
						_view.RefreshFighterList();
						// Removes the entry at Count - 2, which leaves the last entry last. The
						// counting loops read the list as 16, 8, 4, 2 and 1 fights in order, and
						// OnFightOver reads the last entry as the final.
						getMyContestResp.Fights.RemoveAt(getMyContestResp.Fights.Count - 2);
						_currentFights = getMyContestResp.Fights;
						// Starts the clock only while _gameState is still Free. The first
						// UpdateFight change moves it off Free, so later polls don't start a
						// second clock.
						if (_gameState == GameState.Free && _contestState != ContestState.Over)
						{
							//当前是第一次获取并且比赛正在进行中
							//在比赛中关闭后重新打开会出现 同时执行
							//通过判断是否是第一次获取来判断是否是一开始获取
							//如果是第一次获取获取开始时间
							if (_isFirstGet)
								_currentFightStartTime = getMyContestResp.Fights[0].StartTime.Ticks;
							else
								_currentFightStartTime = DateTime.Now.Ticks;
							_currentFightEndTime = _currentFightStartTime + (_fightReadyTime + _fightGamingTime) * _fightRoundCount * 10000000L;
							_view.SetBtnFightActive(false);
							_view.ShowRecordFight();
							_updateFightRoutine = UpdateFight(0.02f);
							StartCoroutine(_updateFightRoutine);
						}
					}
					// Stored after processing, so the Over check above always sees the state from
					// the previous reply.
					_contestState = (ContestState)getMyContestResp.ContestState;
					_isFirstGet = false;
				}
				else if (getMyContestResp.ErrorCode == 409 || getMyContestResp.ErrorCode == 407)
				{
					return;
				} else
				{
					FarmHttp.ShowError(getMyContestResp);
				}
			}, _view, true);
		}

		/// <summary>
		/// Tab 0 shows the sign-up button only inside a period and before joining. Every other tab
		/// hides it.
		/// </summary>
		public void OnToggleGroupChange(int index)
		{
			if (index == 0)
			{
				if (_currentPeriodIndex != -1 && _contestState == ContestState.NotJoin)
					_view.SetBtnFightActive(true);
				else
					_view.SetBtnFightActive(false);
			}
			else if (index == 1)
			{
				_view.SetBtnFightActive(false);
			}
			else
			{
				_view.SetBtnFightActive(false);
			}
		}

		/// <summary>
		/// Clears the polling field, shows a shuffle toast, then after 2 s starts a new 6 s poll.
		/// </summary>
		IEnumerator ShowMathOver()
		{
			_getMyFightRoutine = null;
			Bundle toastBundle = new Bundle();
			toastBundle.StringValue = "随机打乱中";
			EventManager.Post("Toast", toastBundle);
			yield return new WaitForSeconds(2f);
			_getMyFightRoutine = GetMyFight(6f);
			StartCoroutine(_getMyFightRoutine);
		}

		#endregion

		#region 参加比赛

		/// <summary>
		/// Requires a current period, because it indexes the config with _currentPeriodIndex. The
		/// button is only active inside one. Candidates are animals with AnimalState 1 at MaxWeight
		/// that match the period's AnimalNo. A null cache gives an empty list.
		/// </summary>
		public void OnFightClick()
		{
			AnimalDataUpdater.instance.CheckUpdateOnce();
			_chooseView.Show(AnimationShowType.Alpha, 0.35f, Ease.OutBack, 0);
			ColosseumPeriodConfig colosseumPeriodConfig = CacheManager.GetData<ColosseumPeriodConfig>();
			ColosseumPeriodItem currentPeriod = colosseumPeriodConfig.data[_currentPeriodIndex];
			_currentSelectAniamlIndex = -1;
			List<LiveStock> liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
			_currentFightAnimals.Clear();
			for (int i = 0; liveStocks != null && i < liveStocks.Count; i++)
			{
				LiveStock liveStock = liveStocks[i];
				if (liveStock.AnimalState == 1 && liveStock.Weight == liveStock.MaxWeight && liveStock.AnimalNo == currentPeriod.AnimalNo)
					_currentFightAnimals.Add(liveStock);
			}
			_chooseView.SetListData(_currentFightAnimals);
			_chooseView.SetCurrentAnimal(currentPeriod.AnimalNo);
		}

		/// <summary>
		/// The index points into _currentFightAnimals. The choose view reads it back through
		/// GetSelectIndex when it refreshes.
		/// </summary>
		public void OnFightAnimalClick(int index)
		{
			_currentSelectAniamlIndex = index;
			_chooseView.RefreshListData();
		}

		public void OnPeriodClick()
		{
			_periodView.RefreshPeriodList();
			_periodView.ShowView();
		}

		/// <summary>
		/// fightRound is a 0-based round and index is a fight within it. Walking the 16, 8, 4, 2, 1
		/// layout gives the flat index. Example: round 1, index 3 becomes 16 + 3 = 19.
		/// </summary>
		public void OnFightRecordClick(int fightRound, int index)
		{
			int[] allCounts = new int[] { 16, 8, 4, 2, 1 };
			int allIndex = 0;
			for (int i1 = 0; i1 < allCounts.Length; i1++)
			{
				int maxCount = allCounts[i1];
				for (int i = 0; i < maxCount; i++)
				{
					if (fightRound == i1 && i == index)
					{
						_isFightViewShow = true;
						FightInfo fight = _currentFights[allIndex];
						Bundle bundle = new Bundle();
						bundle.StringValue = "Competition";
						bundle.ObjectValue = fight;
						OpenModule("Fight", bundle);
						return;
					}
					allIndex++;
				}
			}
		}

		/// <summary>
		/// Does nothing until an animal is picked. On success it sets AnimalState to 3 locally and
		/// polls at once, so the list updates before the next 6 s tick. Error code 400 shows a
		/// toast instead of the generic error.
		/// </summary>
		public void OnConfirmFight()
		{
			if (_currentSelectAniamlIndex == -1)
			{
				return;
			}
			_chooseView.Hide();
			LiveStock liveStock = _currentFightAnimals[_currentSelectAniamlIndex];
			JoinContestReq joinContestReq = new JoinContestReq()
			{
				StockNo = liveStock.StockNo
			};
			FarmHttp.PostData<JoinContestResp>(FarmUrl.JoinContest, joinContestReq, (err, joinContestResp) =>
			{
				if (err != null)
				{
					return;
				}
				if (joinContestResp.ErrorCode == ErrorCode.Success)
				{
					liveStock.AnimalState = 3;
					GetMyFight();
				}
				else if (joinContestResp.ErrorCode == 400)
				{
					Bundle bundle = new Bundle();
					bundle.StringValue = "动物营养不良";
					EventManager.Post("Toast", bundle);
				}
				else
				{
					FarmHttp.ShowError(joinContestResp);
				}
			}, _view, true);
		}

		/// <summary>
		/// Polls at once on success, so the fighter list and sign-up button update without waiting
		/// for the 6 s tick.
		/// </summary>
		public void OnFightCancel(LiveStock liveStock)
		{
			CancelContestReq cancelContestReq = new CancelContestReq() {
				StockNo = liveStock.StockNo
			};
			FarmHttp.PostData<CancelContestResp>(FarmUrl.CancelContest, cancelContestReq, (err, cancelContestResp) =>
			{
				if (err != null)
				{
					return;
				}
				if (cancelContestResp.ErrorCode == ErrorCode.Success)
				{
					GetMyFight();
				}
				else
				{
					FarmHttp.ShowError(cancelContestResp);
				}
			}, _view, true);
		}

		public int GetSelectIndex()
		{
			return _currentSelectAniamlIndex;
		}


		#endregion

		#region 查看奖励

		/// <summary>
		/// index is 0-based, so the rank is index + 1. After UpdatePeriod, _currentFighters always
		/// has 32 entries. Nothing is shown when no reward matches the rank and animal.
		/// </summary>
		public void OnRewardClick(int index)
		{
			if (_currentFighters == null || _currentFighters.Count == 0)
			{
				return;
			}
			if (_currentPeriodIndex == -1)
			{
				Bundle bundle = new Bundle();
				bundle.StringValue = "该时段没有比赛";
				EventManager.Post("Toast", bundle);
				return;
			}
			ColosseumRewardConfig colosseumRewardConfig = CacheManager.GetData<ColosseumRewardConfig>();
			ColosseumPeriodConfig colosseumPeriodConfig = CacheManager.GetData<ColosseumPeriodConfig>();
			int rank = index + 1;
			ColosseumRewardItem colosseumRewardItem = colosseumRewardConfig.data.Find(x => x.Rank == rank && x.AnimalNo == colosseumPeriodConfig.data[_currentPeriodIndex].AnimalNo);
			if (colosseumRewardItem != null)
			{
				_rewardView.SetRewards(colosseumRewardItem.RewardItems);
				_rewardView.SetRankText(index + 1);
				_rewardView.Show();
			}
		}

		#endregion

		#region 查看记录

		/// <summary>
		/// On success, the main view is hidden first. The callback then shows the record view and
		/// the back button once hiding has finished.
		/// </summary>
		public void OnRecordClick()
		{
			GetContestListReq getContestListReq = new GetContestListReq();
			FarmHttp.PostData<GetContestListResp>(FarmUrl.GetContestList, getContestListReq, (err, getContestListResp) =>
			{
				if (err != null)
				{
					return;
				}
				if (getContestListResp.ErrorCode == ErrorCode.Success)
				{
					_recordView.SetData(getContestListResp.contesInfos);
					_view.SetBtnRecordActive(false);
					_recordView.RefreshRecordList();
					_view.HideView(() =>
					{
						_recordView.ShowView();
						_view.SetBtnBackActive(true);
						_view.SetStatuInfo(string.Empty);
						_view.SetMatchingInfo(string.Empty);
						_view.SetBtnFightActive(false);
					});
				}
				else
				{
					FarmHttp.ShowError(getContestListResp);
				}
			}, null, true);
		}

		/// <summary>
		/// Routines are stopped before UpdatePeriod so it starts only fresh ones. _contestID goes
		/// back to 0 for the live contest.
		/// </summary>
		public void OnRecordClose()
		{
			_recordView.HideView(() =>
			{
				_view.ShowView();
			});
			InitRecordData();
			_view.SetBtnBackActive(false);
			_view.SetBtnRecordActive(true);
			StopAllCoroutine();
			_isJoin = false;
			_contestID = 0;
			UpdatePeriod();
		}

		/// <summary>
		/// InitRecordData makes the first reply count as first, so the clock uses the past
		/// contest's server start time. A finished contest is then past its 350 s end, so
		/// UpdateFight runs OnFightOver on its first tick. Record state keeps the next-period
		/// countdown off.
		/// </summary>
		public void OnRecordViewBtnClick(ContestInfo contestInfo)
		{
			_recordView.HideView(() =>
			{
				_view.ShowView(() =>
				{
				});
			});
			InitRecordData();
			_isJoin = contestInfo.IsJoin;
			_contestID = contestInfo.ContestID;
			StopAllCoroutine();
			_getMyFightRoutine = GetMyFight(6f);
			StartCoroutine(_getMyFightRoutine);
			_viewStae = ViewStae.Record;
		}

		/// <summary>
		/// Resets the flags that GetMyFight checks, so the next reply is handled as a first reply.
		/// </summary>
		private void InitRecordData()
		{
			_gameState = GameState.Free;
			_contestState = ContestState.NotJoin;
			_isFirstGet = true;
			_isMatching = false;
		}

		/// <summary>
		/// Nulls each field as well as stopping it, so the field-checked loops stop and later
		/// starts see a free slot.
		/// </summary>
		private void StopAllCoroutine()
		{
			if (_updateFightRoutine != null)
			{
				StopCoroutine(_updateFightRoutine);
				_updateFightRoutine = null;
			}
			if (_updateNextPeriodTimeRoutine != null)
			{
				StopCoroutine(_updateNextPeriodTimeRoutine);
				_updateNextPeriodTimeRoutine = null;
			}
			if (_getMyFightRoutine != null)
			{
				StopCoroutine(_getMyFightRoutine);
				_getMyFightRoutine = null;
			}
		}
		
		#endregion
	}
}
