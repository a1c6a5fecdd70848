/*
 * Handles a teleport event: it logs a summary, then moves the acting player by eventLog.Step while
 * a teleport effect plays at both the start and end squares. HP damage or healing is applied at
 * once, while the effect is still playing. The player's step is advanced, and the map event chain
 * resumed through ExcuteMapEvent, only once the effect completes.
 */
using DG.Tweening;
using ProtoBuf;
using System;
using UnityEngine;
using Framework.Core;
using Game.Common.FarmData;
using UnityEngine.UI;
using Game.Common.FarmNetData;

namespace Game.IslandGame
{
    public class ConveyMoveEventHandler : MapEventHandler
    {
        public override void AddEventLog(IslandGameView logView, GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, AdventureMap adventureMap)
        {
            if (adventureMap != null && adventureMap.EventDetails != null)
            {
                GameLog log = new GameLog();
                log.pieces.Add(new GameLogPiece
                {
                    log = receivePlayer.Player.NickName,
                    color = IslandGameConst.LogYellowColor
                });
                // Each clause below overwrites color, so the single text piece takes the colour of
                // the last clause added: damage followed by a forward teleport ends up green.
                string color = IslandGameConst.LogGreenColor;
                string log1 = string.Format(":{0}", adventureMap.EventDetails.Content);
                if (eventLog.HP > 0)
                {
                    color = IslandGameConst.LogGreenColor;
                    log1 = string.Format("{0}，恢复{1}生命", log1, eventLog.HP);
                }
                else if (eventLog.HP < 0)
                {
                    color = IslandGameConst.LogRedColor;
                    // The damage figure comes from the inherited GetHurtHp rather than from the
                    // raw eventLog.HP.
                    log1 = string.Format("{0}，受到{1}点伤害", log1, Math.Abs(GetHurtHp(gamePlayer, eventLog)));
                }
                if (eventLog.Step > 0)
                {
                    color = IslandGameConst.LogGreenColor;
                    // The destination shown is the current step plus the offset, so step 5 with
                    // Step -3 reads square 2.
                    log1 = string.Format("{0}，传送至{1}格", log1, gamePlayer.adventurePlayer.Step + eventLog.Step);
                }
                else if (eventLog.Step < 0)
                {
                    color = IslandGameConst.LogRedColor;
                    log1 = string.Format("{0}，传送至{1}格", log1, gamePlayer.adventurePlayer.Step + eventLog.Step);
                }
                // Each buff entry is matched by Enum against the buffs on the received player
                // record and described: Enum 3 gives two dice next turn, Enum 2 doubles or halves
                // damage by the sign of Value, Enum 100 gives damage immunity and Enum 1 keeps the
                // player in place, each with its round count; other Enums add nothing.
                if (eventLog.buffEventLogs.Count > 0)
                {
                    for (int i = 0; i < eventLog.buffEventLogs.Count; i++)
                    {
                        EventLog buffLog = eventLog.buffEventLogs[i];
                        PlayerBuff playerBuff = receivePlayer.Player.Buff.Find((x) =>
                        {
                            return x.Buff.Enum == buffLog.Enum;
                        });
                        if (playerBuff.Buff.Enum == 3)
                        {
                            color = IslandGameConst.LogGreenColor;
                            log1 = string.Format("{0}，下回合可以投掷2个筛子", log1);
                        }
                        else if (playerBuff.Buff.Enum == 2)
                        {
                            if (playerBuff.Buff.Value > 0)
                            {
                                color = IslandGameConst.LogRedColor;
                                log1 = string.Format("{0}，伤害加倍{1}回合", log1, playerBuff.Buff.Round);
                            }
                            else
                            {
                                color = IslandGameConst.LogGreenColor;
                                log1 = string.Format("{0}，伤害减半{1}回合", log1, playerBuff.Buff.Round);
                            }
                        }
                        else if (playerBuff.Buff.Enum == 100)
                        {
                            color = IslandGameConst.LogGreenColor;
                            log1 = string.Format("{0}，免伤{1}回合", log1, playerBuff.Buff.Round);
                        }
                        else if (playerBuff.Buff.Enum == 1)
                        {
                            color = IslandGameConst.LogRedColor;
                            log1 = string.Format("{0}，停留{1}回合", log1, playerBuff.Buff.Round);
                        }
                    }
                }
                log.pieces.Add(new GameLogPiece
                {
                    log = log1,
                    color = color
                });
                logView.AddLog(log);
            }
        }

        public override void Handle(GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, IslandGameModule gameModule, Action onComplete)
        {
            // Both steps are read before OnPlayerConveyMove, so the effects are placed from the
            // player's square before the teleport.
            var curStep = gamePlayer.adventurePlayer.Step;
            var nextStep = gamePlayer.adventurePlayer.Step + eventLog.Step;
            gameModule.OnPlayerConveyMove(gamePlayer, eventLog.Step);
            // The step change and the next map event wait for the effect's completion callback,
            // and both branches continue the chain the same way.
            OnPlayerEventChuangSong(gamePlayer, curStep, nextStep, gameModule, () =>
            {
                if (eventLog.Step != 0)
                {
                    gamePlayer.adventurePlayer.Step += eventLog.Step;
                    gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
                }
                else
                {
                    gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
                }
            });
            // The damage path also runs when the event carries an Enum 100 buff, even if
            // eventLog.HP is not negative.
            if (eventLog.HP < 0 || (eventLog.Buff != null && eventLog.Buff.Find(x => x.Enum == 100) != null))
            {
                // With a no-damage buff, HP is left unchanged and a zero change is shown.
                PlayerBuff unHurtBuff = GetUnhurtBuff(gamePlayer.adventurePlayer.Buff);
                if (unHurtBuff != null)
                {

                    gamePlayer.adventurePlayer.HP = gamePlayer.adventurePlayer.HP;

                    gamePlayer.ShowHpChange(0, false);
                }
                else
                {
                    // Each Enum 2 buff scales the damage by Value percent using integer division,
                    // so -8 with Value 50 gives -12; here the scaled value is what gets shown.
                    int hpVal = eventLog.HP;
                    for (int i = 0; i < gamePlayer.adventurePlayer.Buff.Count; i++)
                    {
                        var buffItem = gamePlayer.adventurePlayer.Buff[i];
                        if (buffItem.Buff.Enum == 2)
                        {
                            hpVal += eventLog.HP * buffItem.Buff.Value / 100;
                        }
                    }
                    gamePlayer.adventurePlayer.HP += hpVal;
                    if (gamePlayer.adventurePlayer.HP < 0)
                    {
                        gamePlayer.adventurePlayer.HP = 0;
                    }
                    gamePlayer.ShowHpChange(hpVal, false);
                }

                gamePlayer.DoHurt();

                gamePlayer.UpdateHp();
            }
            else if (eventLog.HP > 0)
            {
                // Healing is capped so HP never rises above HPLimit.
                int hpVal = eventLog.HP;
                if (gamePlayer.adventurePlayer.HP + hpVal > gamePlayer.adventurePlayer.HPLimit)
                {
                    hpVal = gamePlayer.adventurePlayer.HPLimit - gamePlayer.adventurePlayer.HP;
                }
                gamePlayer.adventurePlayer.HP += hpVal;
                gamePlayer.ShowHpChange(hpVal, true);
            }


        }

        /// <summary>
        /// Plays two pooled teleport effects, one on the start square and one on the end square,
        /// and calls complete once the first one finishes.
        /// </summary>
        public void OnPlayerEventChuangSong(GamePlayer gamePlayer, int startStep, int endStep, IslandGameModule gameModule, Action complete)
        {
            MapEffect mapEff1 = gameModule.effManager.GetEffect("ChuangSongTeXiao");
            MapEffect mapEff2 = gameModule.effManager.GetEffect("ChuangSongTeXiao");
            if (mapEff1 != null)
            {
                mapEff1.node.gameObject.SetActive(true);
                mapEff2.node.gameObject.SetActive(true);
                PositionHolder startPos = gameModule.positions[startStep];
                PositionHolder endPos = gameModule.positions[endStep];
                mapEff1.node.localPosition = startPos.transform.localPosition;
                mapEff2.node.localPosition = endPos.transform.localPosition;
                EffectShowTypeConfig config = IslandGameConst.effectShowTypeConfigs.Find((x) =>
                {
                    return x.type == "ChuangSongTeXiao";
                });
                // With showType 1, both effects are placed just after the player node among its
                // siblings; otherwise they go just before it. This sets their draw order relative
                // to the player.
                if (config.showType == 1)
                {
                    mapEff1.node.SetSiblingIndex(gamePlayer.node.GetSiblingIndex() + 1);
                    mapEff2.node.SetSiblingIndex(gamePlayer.node.GetSiblingIndex() + 1);
                }
                else
                {
                    mapEff1.node.SetSiblingIndex(gamePlayer.node.GetSiblingIndex() - 1);
                    mapEff2.node.SetSiblingIndex(gamePlayer.node.GetSiblingIndex() - 1);
                }

                // Only the first effect registers a callback, and it hides both effects and
                // returns them to the pool before continuing.
                mapEff1.SetCompleteCallback(() =>
                {
                    mapEff1.node.gameObject.SetActive(false);
                    mapEff2.node.gameObject.SetActive(false);
                    gameModule.effManager.ReleaseEffect(mapEff1);
                    gameModule.effManager.ReleaseEffect(mapEff2);
                    if (complete != null)
                    {
                        complete();
                    }
                });
            }
            else
            {
                // Without a pooled effect the callback runs at once, so the event chain does not
                // stall.
                Debug.Log("ChuangSongTeXiao");
                if (complete != null)
                {
                    complete();
                }
            }

        }
    }
}
