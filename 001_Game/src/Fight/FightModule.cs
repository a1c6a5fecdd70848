/*
 * Runs a two-fighter animal battle screen: it opens with a FightInfo, lets the player back one
 * side while betting is open, polls the server for backer totals and the result, then plays a
 * six-second countdown and replays the fight round by round from per-round damage lists. Three
 * coroutines share state through _fightInfo and their own fields, which double as loop flags, and
 * Winner being non-zero gates the start of the replay. The replay chains OnFight, OnFightHurt and
 * OnFightRoundComplete through delayed calls until the last round, then shows the win view. The
 * fight types Competition and Arena change the layout and how the screen closes.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Fight
{
    public class FightModule : Module, IFightPresenter
    {
        private FightView _view;
        private AnimalInfoView _infoView;
        private WinView _winView;
        /// <summary>
        /// Index into both fighters' hurts lists for the round being replayed; StartFightCountDown
        /// resets it to 0.
        /// </summary>
        private int _fightRoundIndex;
        private FightInfo _fightInfo;
        /// <summary>
        /// Set once the replay starts so UpdateStartTime launches StartFight a single time; OnOpen
        /// clears it.
        /// </summary>
        private bool _isFighting;
        /// <summary>
        /// Tick time at which the pre-fight countdown reaches zero; DateTime ticks are 100 ns, so
        /// one second is 10,000,000 ticks.
        /// </summary>
        private long _readyFightTime;
        /// <summary>
        /// Each routine field is also its coroutine's loop condition, so setting it to null ends
        /// that loop at its next check.
        /// </summary>
        private IEnumerator _updateTimeRoutine;
        private IEnumerator _updateFightInfoRoutine;
        private IEnumerator _updateStartTimeRoutine;
        /// <summary>
        /// Stake amounts picked by the index passed to OnSupportClick, e.g. index 2 stakes 10000
        /// coins.
        /// </summary>
        private int[] _bets = new int[] { 500, 5000, 10000, 50000 };
        /// <summary>
        /// Taken from the open bundle; Competition and Arena are the values the code compares
        /// against.
        /// </summary>
        private string _fightType = string.Empty;
        /// <summary>
        /// Seconds between result polls, read on every wait so a change applies to the next poll: 6
        /// while betting, 1 once the countdown is near or running.
        /// </summary>
        private float _updateFightInfoInterval = 6.0f;
        #region Overridden Methods
        /// <summary>
        /// Loads the battle audio and the FightView entity, then binds the WinView to the
        /// Content/WinView child; OnUnload releases the same keys.
        /// </summary>
        public override void OnLoad(Bundle bundle)
        {
            Manager<AudioManager>.Instance.LoadAudioClip("Audios/bgm_battle_start", "Audios/bgm_battle_start");
            Manager<AudioManager>.Instance.LoadAudioClip("Audios/warwin", "Audios/warwin");

            var container = Manager<ViewManager>.Instance.LoadViewEntity("FightView");
            _view = new FightView(container);
            _view.BindPresenter(this);

            var winViewGo = _view.transform.Find("Content/WinView");
            _winView = new WinView();
            _winView.SetPresenter(this);
            _winView.BindWidget(winViewGo);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<AudioManager>.Instance.UnloadAudioClip("Audios/bgm_battle_start");
            Manager<AudioManager>.Instance.UnloadAudioClip("Audios/warwin");
            Manager<ViewManager>.Instance.UnloadViewEntity("FightView");
        }

        public override void OnOpen(Bundle bundle)
        {
            Manager<AudioManager>.Instance.PlayBgm("Audios/bgm_battle_start");
            _view.Show();

            // A null bundle shows the view and plays the music without starting a fight, because
            // the fight type and FightInfo come only from the bundle.
            if (bundle == null)
            {
                return;
            }
            _fightType = bundle.StringValue;
            _fightInfo = bundle.ObjectValue as FightInfo;
            // Reset before InitFight so a reopened module can run a new replay.
            _isFighting = false;
            InitFight();
            InitAnimalInfo();
        }


        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
            // Nulling each field after stopping it also makes that routine's while loop fail
            // should it resume.
            if (_updateTimeRoutine != null)
            {
                StopCoroutine(_updateTimeRoutine);
                _updateTimeRoutine = null;
            }

            if (_updateFightInfoRoutine != null)
            {
                StopCoroutine(_updateFightInfoRoutine);
                _updateFightInfoRoutine = null;
            }
            if (_updateStartTimeRoutine != null)
            {
                StopCoroutine(_updateStartTimeRoutine);
                _updateStartTimeRoutine = null;
            }
            ClearAllDelay();
        }
        #endregion
        #region Method
        /// <summary>
        /// Resets the view for a new fight, then picks a phase by comparing now with EndTime:
        /// before it, betting is open and the clock and backer poll start; after it, the pre-fight
        /// countdown starts at once.
        /// </summary>
        private void InitFight()
        {
            _winView.Hide();

            // Competition fights move the name labels and hide the info root; other types keep it
            // visible.
            _view.SetNamePos(_fightType == "Competition");

            _view.SetInfoRootActive(_fightType != "Competition");

            //下方的下注按钮
            if (_fightType == "Competition")
            {
                // Competition preselects no side (-1); otherwise the side matching MyFollow, 0 for
                // Fighter1 or 1 for Fighter2, is preselected along with the existing stake MyCoin.
                _view.SetBet(_fightInfo.MyCoin, -1, -1, true);
            }
            else
            {
                if (_fightInfo.MyFollow == _fightInfo.Fighter1.PlayerID)
                {
                    _view.SetBet(_fightInfo.MyCoin, 0, -1, true);
                }
                else if (_fightInfo.MyFollow == _fightInfo.Fighter2.PlayerID)
                {
                    _view.SetBet(_fightInfo.MyCoin, 1, -1, true);
                }
                else
                {
                    _view.SetBet(_fightInfo.MyCoin, -1, -1, true);
                }
            }

            var player = CacheManager.GetData<Player>();
            _view.SetCoin(player.Coin);

            _view.SetBetValue(_bets);
            _view.SetStartCountActive(false);
            // OddsValue is the possible payout for the followed side only, floor(Odds * MyCoin):
            // odds 1.5 with 5000 staked gives 7500, and the other side shows 0.
            if (_fightInfo.MyFollow == _fightInfo.Fighter1.PlayerID)
            {
                _fightInfo.Fighter1.OddsValue = Mathf.FloorToInt(_fightInfo.Fighter1.Odds * _fightInfo.MyCoin);
            }
            else
            {
                _fightInfo.Fighter1.OddsValue = 0;
            }

            if (_fightInfo.MyFollow == _fightInfo.Fighter2.PlayerID)
            {
                _fightInfo.Fighter2.OddsValue = Mathf.FloorToInt(_fightInfo.Fighter2.Odds * _fightInfo.MyCoin);
            }
            else
            {
                _fightInfo.Fighter2.OddsValue = 0;
            }

            // Both fighters start the replay at 100 of 100 HP, the total CalcHurts builds its
            // damage lists against.
            _fightInfo.Fighter1.Hp = 100;
            _fightInfo.Fighter1.MaxHp = 100;

            _fightInfo.Fighter2.Hp = 100;
            _fightInfo.Fighter2.MaxHp = 100;

            _view.SetFighter(_fightInfo.Fighter1, _fightInfo.Fighter2);

            _view.InitFight(_fightInfo.Fighter1.AnimalNo);

            var nowTime = DateTime.Now.Ticks; ;
            var endTime = _fightInfo.EndTime.Ticks;
            _view.SetBet0(0);
            _view.SetBet1(0);
            if (nowTime < endTime)
            {
                //投注中
                _view.SetTopNodeActive(true);
                // A player who is one of the fighters may only support themselves, so only their
                // own side's support button stays enabled.
                var followIndex = -1;
                if (player.PlayerID == _fightInfo.Fighter1.PlayerID)
                {
                    followIndex = 0;
                }
                else if (player.PlayerID == _fightInfo.Fighter2.PlayerID)
                {
                    followIndex = 1;
                }

                var index = -1;
                if (followIndex != -1)
                {
                    _view.SetSupportEnable0(followIndex == 0);
                    _view.SetSupportEnable1(followIndex == 1);
                    index = followIndex;
                }
                else
                {
                    // A spectator who already backed a side stays locked to it; one with no stake
                    // may pick either side.
                    if (_fightInfo.MyFollow == _fightInfo.Fighter1.PlayerID)
                    {
                        index = 0;
                    }
                    else if (_fightInfo.MyFollow == _fightInfo.Fighter2.PlayerID)
                    {
                        index = 1;
                    }

                    if (index != -1)
                    {
                        _view.SetSupportEnable0(index == 0);
                        _view.SetSupportEnable1(index == 1);
                    }
                    else
                    {
                        _view.SetSupportEnable0(true);
                        _view.SetSupportEnable1(true);
                    }
                }

                // Index 0 puts MyCoin under side 0; any other index, including -1, puts it under
                // side 1.
                if (index == 0)
                {
                    _view.SetBet0(_fightInfo.MyCoin);
                    _view.SetBet1(0);
                }
                else
                {
                    _view.SetBet0(0);
                    _view.SetBet1(_fightInfo.MyCoin);
                }

                // The clock refreshes every 0.035 s and the backer poll runs every 6 s.
                _updateTimeRoutine = UpdateTime(0.035f);
                StartCoroutine(_updateTimeRoutine);

                _updateFightInfoInterval = 6.0f;
                _updateFightInfoRoutine = UpdateFightInfo();
                StartCoroutine(_updateFightInfoRoutine);
            }
            else
            {
                // Betting has already closed: the countdown starts at once, and the result is
                // polled every second only while Winner is still 0, since the replay waits for it.
                StartFightCountDown();
                if (_fightInfo.Winner == 0)
                {
                    _updateFightInfoInterval = 1.0f;
                    _updateFightInfoRoutine = UpdateFightInfo();
                    StartCoroutine(_updateFightInfoRoutine);
                }
            }
        }

        /// <summary>
        /// Looks up the config entries for both fighters' AnimalNo and passes them to the view in
        /// Fighter1, Fighter2 order.
        /// </summary>
        public void InitAnimalInfo()
        {
            var animalConfig = CacheManager.GetData<AnimalConfig>();
            var animalItem1 = animalConfig.data.Find(x => { return x.AnimalNo == _fightInfo.Fighter1.AnimalNo; });
            var animalItem2 = animalConfig.data.Find(x => { return x.AnimalNo == _fightInfo.Fighter2.AnimalNo; });
            var animalList = new List<AnimalItem>()
            {
                animalItem1,
                animalItem2
            };

            _view.SetFightInfo(_fightInfo , animalList);
        }

        /// <summary>
        /// Counts down the betting window. leftTime is the seconds to EndTime rounded up, e.g. 5.2
        /// s left shows 6. At 5 or fewer the betting closes early: the clock shows 0, this routine
        /// stops, and StartFightCountDown runs.
        /// </summary>
        public IEnumerator UpdateTime(float deltaTime)
        {
            while (_updateTimeRoutine != null)
            {
                var nowTime = DateTime.Now.Ticks;
                var endTime = _fightInfo.EndTime.Ticks;
                int leftTime = Mathf.CeilToInt((endTime - nowTime) / 10_000_000.0f);
                if (leftTime <= 5)
                {
                    _view.SetTime(0);
                    if (_updateTimeRoutine != null)
                    {
                        StopCoroutine(_updateTimeRoutine);
                        _updateTimeRoutine = null;
                    }
                    // With the winner already known the result poll stops; otherwise it speeds up
                    // to once a second so the result arrives sooner during the countdown.
                    if (_fightInfo.Winner != 0 && _updateFightInfoRoutine != null)
                    {
                        StopCoroutine(_updateFightInfoRoutine);
                        _updateFightInfoRoutine = null;
                    }
                    else
                    {
                        _updateFightInfoInterval = 1.0f;
                    }

                    //开始倒计时, 播出战动画
                    StartFightCountDown();
                }
                else
                {
                    _view.SetTime(leftTime);
                }
                yield return new WaitForSeconds(deltaTime);
            }
        }

        /// <summary>
        /// Polls GetFight for the fight's state. While Winner is 0 it copies backer totals into
        /// _fightInfo and the view; once the server reports a winner it stores Winner and the two
        /// state strings CalcHurts uses, and nulls the routine field so the loop ends after its
        /// current wait. A request error returns silently and the next poll retries.
        /// </summary>
        public IEnumerator UpdateFightInfo()
        {
            while (_updateFightInfoRoutine != null)
            {
                //网络请求,更新胜负进度条
                var req = new GetFightReq();
                req.FightID = _fightInfo.FightID;
                FarmHttp.PostData<GetFightResp>(FarmUrl.GetFight, req, (err, resp) =>
                {
                    if (err != null)
                    {
                        return;
                    }

                    if (resp.ErrorCode == ErrorCode.Success)
                    {
                        var fightInfo = resp.Result;
                        if (fightInfo.Winner == 0)
                        {
                            _fightInfo.Fighter1.Backers = fightInfo.Fighter1.Backers;
                            _fightInfo.Fighter2.Backers = fightInfo.Fighter2.Backers;
                            _fightInfo.Winner = fightInfo.Winner;
                            _view.UpdateBackersFighter0(_fightInfo.Fighter1.Backers);
                            _view.UpdateBackersFighter1(_fightInfo.Fighter2.Backers);
                        }
                        else
                        {
                            _fightInfo.Winner = fightInfo.Winner;
                            _fightInfo.LeftState = fightInfo.LeftState;
                            _fightInfo.RightState = fightInfo.RightState;
                            _updateFightInfoRoutine = null;
                        }
                    }
                    else
                    {
                        FarmHttp.ShowError(resp);
                    }
                }, _view, false);
                yield return new WaitForSeconds(_updateFightInfoInterval);
            }
        }
       
        /// <summary>
        /// 战斗的倒计时  6秒
        /// </summary>
        public void StartFightCountDown()
        {
            // Hides the betting UI and sets the ready time 60,000,000 ticks (6 s) ahead, which
            // UpdateStartTime counts down to.
            _view.FightInfoHide();
            _view.SetBetActive0(false);
            _view.SetBetActive1(false);
            _view.SetSupportInVisible();
            _view.SetTopNodeActive(false);
            _fightRoundIndex = 0;
            _readyFightTime = DateTime.Now.Ticks + 60_000_000;
            _updateStartTimeRoutine = UpdateStartTime();
            StartCoroutine(_updateStartTimeRoutine);
        }
        /// <summary>
        /// Runs every frame. leftTime uses long division, which truncates toward zero, so it reads
        /// 5 down to 1, then 0 from one second before to one second after the ready time (e.g. -0.4
        /// s gives 0, shown as the start label). Only at -1 or below does it start the fight, and
        /// only once Winner is non-zero; until then it keeps looping with the label unchanged.
        /// </summary>
        public IEnumerator UpdateStartTime()
        {
            while (_updateStartTimeRoutine != null)
            {
                _view.SetStartCountActive(true);
                var nowTime = DateTime.Now.Ticks;
                var endTime = _readyFightTime;
                var leftTime = Mathf.FloorToInt((endTime - nowTime) / 10_000_000);
                if (leftTime < 0)
                {
                    if (!_isFighting)
                    {
                        // _isFighting keeps the replay from starting twice.
                        if (_fightInfo.Winner != 0)
                        {
                            _isFighting = true;
                            _view.SetStartCountActive(false);
                            StopCoroutine(_updateStartTimeRoutine);
                            _updateStartTimeRoutine = null;
                            StartFight();
                        }
                    }
                }
                else if (leftTime <= 0)
                {
                   _view.SetStartCount("战斗开始");
                    
                }
                else
                {
                    _view.SetStartCount((leftTime).ToString());
                }
                yield return null;
            }
        }

        private void StartFight()
        {
            // The damage lists must exist before OnFight reads them by round index.
            CalcHurts();
            OnFight();
        }

        /// <summary>
        /// 根据激战视图结果计算出每轮的伤害血量
        /// </summary>
        private void CalcHurts()
        {
            // Server states are used as-is: comma-separated integers where entry i is the damage
            // each side takes in round i, e.g. "10,20" and "15,5" give Fighter1 hurts [10,20] and
            // Fighter2 hurts [15,5].
            if (!string.IsNullOrEmpty(_fightInfo.LeftState))
            {
                var leftStates = _fightInfo.LeftState.Split(',');
                var rightStates = _fightInfo.RightState.Split(',');

                _fightInfo.Fighter1.hurts = new List<int>();
                _fightInfo.Fighter2.hurts = new List<int>();
                for (int i = 0; i < leftStates.Length; i++)
                {
                    _fightInfo.Fighter1.hurts.Add(int.Parse(leftStates[i]));
                    _fightInfo.Fighter2.hurts.Add(int.Parse(rightStates[i]));
                }
                
                return;
            }
            
            // Otherwise rounds are made up locally: each round both sides take 5 to 18 damage (int
            // Random.Range excludes its maximum) until either total reaches 100.
            var winHurts = new List<int>();
            var loseHurts = new List<int>();
            var winHurt = 0;
            var loseHurt = 0;
            while (winHurt < 100 && loseHurt < 100)
            {
                var hurt1 = UnityEngine.Random.Range(5, 19);
                var hurt2 = UnityEngine.Random.Range(5, 19);
                winHurt += hurt1;
                loseHurt += hurt2;
                winHurts.Add(hurt1);
                loseHurts.Add(hurt2);
            }

            List<int> winners;
            List<int> losers;
            // If both totals reach 100 in the same round, random rounds of the first list are cut
            // (a hurt h loses 0 to h-5, so it stays at least 5) until its total drops under 100;
            // that list survives and becomes the winner's.
            if (winHurt >= 100 && loseHurt >= 100)
            {
                while (winHurt >= 100)
                {
                    var index = UnityEngine.Random.Range(0, winHurts.Count);
                    var hurt = winHurts[index];
                    if (hurt > 5)
                    {
                        var temp = UnityEngine.Random.Range(0, hurt - 5 + 1);
                        winHurts[index] = hurt - temp;
                        winHurt -= temp;
                    }  
                }
                
                winners = winHurts;
                losers = loseHurts;
            }
            else if (winHurt > loseHurt)
            {
              winners = loseHurts;
              losers = winHurts; 
            }
            else
            {
              winners = winHurts;
              losers = loseHurts;
            }
            // Winner decides who gets the surviving list, so the fighter matching it keeps HP and
            // the other drops to 0; any other Winner value gives the surviving list to Fighter2.
            if (_fightInfo.Winner == _fightInfo.Fighter1.PlayerID)
            {
                _fightInfo.Fighter1.hurts = winners;
                _fightInfo.Fighter2.hurts = losers;
            }
            else
            {
                _fightInfo.Fighter1.hurts = losers;
                _fightInfo.Fighter2.hurts = winners;
            }
        }
  
        /// <summary>
        /// Plays one round's animation with OnFightRoundComplete as its callback and applies that
        /// round's damage 1.5 s later.
        /// </summary>
        private void OnFight()
        {
           _view.ShowFight(OnFightRoundComplete);
           PostDelay(OnFightHurt, 1.5f); 
        }

        /// <summary>
        /// Subtracts the current round's damage from both fighters, clamps HP at 0 and updates both
        /// bars and the hit effects.
        /// </summary>
        private void OnFightHurt()
        {
            int hurt1 = _fightInfo.Fighter1.hurts[_fightRoundIndex];
            int hurt2 = _fightInfo.Fighter2.hurts[_fightRoundIndex];
            _fightInfo.Fighter1.Hp -= hurt1;
            _fightInfo.Fighter2.Hp -= hurt2;
            if (_fightInfo.Fighter2.Hp < 0)
            {
                _fightInfo.Fighter2.Hp = 0;
            }

            if (_fightInfo.Fighter1.Hp < 0)
            {
                _fightInfo.Fighter1.Hp = 0;
            }

            _view.UpdateHp0(_fightInfo.Fighter1.Hp, _fightInfo.Fighter1.MaxHp);
            _view.UpdateHp1(_fightInfo.Fighter2.Hp, _fightInfo.Fighter2.MaxHp);
            _view.ShowHpEffect(hurt1, hurt2);
        }

        /// <summary>
        /// Fighter1's hurts list sets the round count: the index advances until it reaches the last
        /// entry, after which the winning side is shown and OnFightOver runs 1 s later.
        /// </summary>
        private void OnFightRoundComplete()
        {
            //一轮动物激战完成
            if (_fightRoundIndex == _fightInfo.Fighter1.hurts.Count - 1)
            {
                //最后一轮胜利
                if (_fightInfo.Winner == _fightInfo.Fighter1.PlayerID)
                {
                    _view.ShowLeftWin();
                }
                else
                {
                    _view.ShowRightWin();
                }

                PostDelay(OnFightOver, 1.0f);
            }
            else
            {
                ++_fightRoundIndex;
                OnFight();
            }
        }

        /// <summary>
        /// Shows the win view with the winning fighter; outside Arena the screen closes itself
        /// after 2 s, while Arena waits for the player.
        /// </summary>
        private void OnFightOver()
        {
            Manager<AudioManager>.Instance.PlaySfx("Audios/warwin");
            _winView.Show();
            _winView.SetWinner(_fightInfo.Winner == _fightInfo.Fighter1.PlayerID ? _fightInfo.Fighter1 : _fightInfo.Fighter2);
            if (_fightType != "Arena")
            {
                PostDelay(OnCloseClick, 2.0f);
            }
        }

        /// <summary>
        /// Both branches close the module, and non-Arena fights also post close.Fight; the square
        /// background music then replaces the battle music.
        /// </summary>
        public void OnCloseClick()
        {
            if (_fightType == "Arena")
            {
                Module.CloseModule("Fight");
            }
            else
            {
                Module.CloseModule("Fight");
                var bundle = new Bundle();
                EventManager.Post("close.Fight", bundle);
            }

            Manager<AudioManager>.Instance.PlayBgm("Audios/bgm_square_2");
        }

        /// <summary>
        /// Same closing path as OnCloseClick, but it hides the win view and the fight view first.
        /// </summary>
        public void OnOverCloseClick()
        {
            _winView.Hide();
            _view.Hide();
            if (_fightType == "Arena")
            {
                Module.CloseModule("Fight");
            }
            else
            {
                Module.CloseModule("Fight");
                var bundle = new Bundle();
                EventManager.Post("close.Fight", bundle);
            }

            Manager<AudioManager>.Instance.PlayBgm("Audios/bgm_square_2");
        }

        /// <summary>
        /// Stakes _bets[index] on fighter fighterIndex (0 or 1). A player who is one of the
        /// fighters may only back their own side, and the cached balance must cover the bet, e.g.
        /// index 1 needs 5000; a failed check posts a toast and sends nothing.
        /// </summary>
        public void OnSupportClick(int fighterIndex,int index)
        {
            var fighter = fighterIndex == 0 ? _fightInfo.Fighter1 : _fightInfo.Fighter2;
            var player = CacheManager.GetData<Player>();
            var followIndex = -1;
            if (player.PlayerID == _fightInfo.Fighter1.PlayerID)
            {
                followIndex = 0;
            }
            else if (player.PlayerID == _fightInfo.Fighter2.PlayerID)
            {
                followIndex = 1;
            }

            if (followIndex != -1)
            {
                if (fighterIndex != followIndex)
                {
                    var bundle1 = new Bundle();
                    bundle1.StringValue = "您参与的比赛只能支持自己哦，要相信自己^_^";
                    EventManager.Post("Toast", bundle1);
                    return;
                }
            }
            var betCoin = _bets[index];
            if (player.Coin < betCoin)
            {
                var bundle = new Bundle();
                bundle.StringValue = "阳光币不足!";
                EventManager.Post("Toast", bundle);
                return;
            }

            SlotCoinReq req = new SlotCoinReq();
            req.PlayerID = fighter.PlayerID;
            req.FightID = _fightInfo.FightID;
            req.Coin = betCoin;
            FarmHttp.PostData<SlotCoinResp>(FarmUrl.SlotCoin, req, (err, slotCoinResp) =>
            {
                if (err != null)
                {
                    return;
                }
                if (slotCoinResp.ErrorCode == ErrorCode.Success)
                {
                    // MyCoin holds the player's running stake in this fight; the balance comes
                    // from the server's Balance rather than local subtraction, and the other
                    // side's support button is disabled so all stakes go to one side.
                    _fightInfo.MyCoin += betCoin;
                    _view.SetBet(_fightInfo.MyCoin, fighterIndex, index, false);
                    if (fighterIndex == 0)
                    {
                        _view.SetBet0(_fightInfo.MyCoin);
                    }
                    else
                    {
                        _view.SetBet1(_fightInfo.MyCoin);
                    }
                   
                    player.Coin = slotCoinResp.Balance;
                    _view.SetCoin(player.Coin);

                    fighter.Backers += betCoin;
                    // Odds are recomputed on the new total, e.g. odds 2.0 after stakes of 500 and
                    // 5000 gives 11000.
                    fighter.OddsValue = Mathf.FloorToInt(fighter.Odds * _fightInfo.MyCoin);
                    if (fighterIndex == 0)
                    {
                        _view.UpdateBackersFighter0(fighter.Backers);
                        _view.UpdateOddsFighter0(fighter.OddsValue);
                        _view.SetSupportEnable1(false);
                    }
                    else
                    {
                        _view.UpdateBackersFighter1(fighter.Backers);
                        _view.updateOddsFighter1(fighter.OddsValue);
                        _view.SetSupportEnable0(false);
                    }
                }
                else
                {
                    // Error 407 maps two known server messages to friendlier toasts and shows any
                    // other message as sent; all other errors go to FarmHttp.ShowError.
                    if (slotCoinResp.ErrorCode == 407)
                    {
                        var bundle = new Bundle();
                        if ("投币次数超出上限".Equals(slotCoinResp.Error))
                        {
                            bundle.StringValue = "您本场支持的次数已经达到上限";
                        }
                        else if ("已停止投币".Equals(slotCoinResp.Error))
                        {
                            bundle.StringValue = "本场支持时间已结束";
                        }
                        else
                        {
                            bundle.StringValue = slotCoinResp.Error;
                        }

                        EventManager.Post("Toast", bundle);
                        return;
                    }
                    
                    FarmHttp.ShowError(slotCoinResp);
                }
            }, _view, true);
        }

        public void OnCoinAddClick()
        {
            // Opens the Shop module with coin as its bundle string.
            var bundle = new Bundle();
            bundle.StringValue = "coin";
            Module.OpenModule("Shop", bundle);
        }
        #endregion
    }
}
