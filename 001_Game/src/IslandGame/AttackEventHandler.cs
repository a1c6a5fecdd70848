/*
 * Handles a map event in which the acting player affects every other living player. It first
 * writes a one-line summary to the game log, then plays the square's point effect and visits each
 * other player in turn. For each target it applies the event's buffs, damage or healing and any
 * movement, and it moves to the next target only from an animation or delay callback, so targets
 * are handled strictly one after another. When the list runs out, control returns to the module's
 * ExcuteMapEvent with the original acting player and completion callback.
 */
using DG.Tweening;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Framework.Core;
using Game.Common.FarmData;
using System.Collections;
using UnityEngine.UI;
using Game.Common.FarmNetData;

namespace Game.IslandGame
{
    public class AttackEventHandler : MapEventHandler
    {
        public override void AddEventLog(IslandGameView logView, GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, AdventureMap adventureMap)
        {
            // Nothing is logged when the map square or its event details are missing.
            if (adventureMap != null && adventureMap.EventDetails != null)
            {
                GameLog log = new GameLog();
                log.pieces.Add(new GameLogPiece
                {
                    log = receivePlayer.Player.NickName,
                    color = IslandGameConst.LogYellowColor
                });
                // The second piece starts with the event text and grows by clauses: a heal or
                // damage amount from eventLog.HP, then a forward or backward step clause, then
                // buff clauses appended by the inherited SetBuffEventLog.
                GameLogPiece piece = new GameLogPiece
                {
                    color = IslandGameConst.LogGreenColor,
                    log = string.Format(":{0}，使其他人", adventureMap.EventDetails.Content)
                };
                if (eventLog.HP > 0)
                {
                    piece.log = string.Format("{0}，恢复{1}生命", piece.log, eventLog.HP);
                }
                else if (eventLog.HP < 0)
                {
                    piece.log = string.Format("{0}，受到{1}点伤害", piece.log, Math.Abs(eventLog.HP));
                }
                if (eventLog.Step > 0)
                {
                    piece.log = string.Format("{0}，前进{1}格", piece.log, gamePlayer.adventurePlayer.Step);
                }
                else if (eventLog.Step < 0)
                {
                    piece.log = string.Format("{0}，后退{1}格", piece.log, gamePlayer.adventurePlayer.Step);
                }
                SetBuffEventLog(receivePlayer, eventLog, piece);
                log.pieces.Add(piece);
                logView.AddLog(log);
            }
        }

        public override void Handle(GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, IslandGameModule gameModule, Action onComplete)
        {
            // Map IDs count from 1, so MapID 1 reads the first effect config; the point config is
            // then chosen by the acting player's current step.
            MapEffectConfig config = IslandGameConst.mapEffectConfigs[gameModule.roomInfo.MapID - 1];
            MapPointEffectConfig pointConfig = config.pointConfigs[gamePlayer.adventurePlayer.Step];
            // The square's own effect plays first, and attacks on other players start from index 0
            // only after it finishes.
            OnPlayerEvent(gamePlayer, pointConfig.type, gameModule, () =>
            {
                OnPlayerAttack(0, gamePlayer, receivePlayer, eventLog, gameModule, onComplete);
            });
        }

        /// <summary>
        /// Walks gameModule.gamePlayers by index through callbacks rather than a loop, because each
        /// target's animations must finish before the next target starts.
        /// </summary>
        private void OnPlayerAttack(int index, GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, IslandGameModule gameModule, Action onComplete)
        {
            // Past the last player, the module's map event chain resumes for the acting player,
            // not for the last target.
            if (index >= gameModule.gamePlayers.Count)
            {
                gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
                return;
            }
            var gp = gameModule.gamePlayers[index];
            // The acting player and players already at 0 HP are skipped by recursing straight to
            // the next index, with no delay.
            if (gp == gamePlayer || gp.adventurePlayer.HP == 0)
            {
                OnPlayerAttack(index + 1, gamePlayer, receivePlayer, eventLog, gameModule, onComplete);
                return;
            }
            gameModule.UpdateContentPosition(gp);
            bool isPlayEff = false;
            if (eventLog.Buff != null && eventLog.Buff.Count > 0)
            {
                for (int i = 0; i < eventLog.Buff.Count; i++)
                {
                    var buffItem = eventLog.Buff[i];
                    // Only buffs with a positive Enum are applied, and each becomes a new
                    // PlayerBuff stamped with the target's current round.
                    if (buffItem.Enum > 0)
                    {
                        PlayerBuff playerBuff = new PlayerBuff();
                        playerBuff.NowRound = gp.adventurePlayer.NowRound;
                        playerBuff.Buff = buffItem;
                        if (playerBuff != null)
                        {
                            // The icon goes one unit above the player, converted from the node's
                            // local space to world space.
                            Vector3 next = gp.node.TransformPoint(new Vector2(0, 1));
                            gp.AddBuffIcon(playerBuff, next);
                            string type = gameModule.GetBuffEffectType(playerBuff);
                            // A target that already shows an effect of this type keeps that
                            // effect, and the new buff replaces the stored buff with the same Enum
                            // instead of stacking.
                            if (gp.buffEffects.ContainsKey(type))
                            {
                                PlayerBuff oldBuff = gp.adventurePlayer.Buff.Find((x) =>
                                {
                                    return x.Buff.Enum == playerBuff.Buff.Enum;
                                });
                                gp.adventurePlayer.Buff.Remove(oldBuff);
                                gp.adventurePlayer.Buff.Add(playerBuff);
                            }
                            else
                            {
                                // Otherwise a pooled effect is parented under the player node at z
                                // -0.01, just in front of it, and recorded so later buffs of this
                                // type reuse it.
                                MapEffect effect = gameModule.effManager.GetEffect(type);
                                effect.node.gameObject.SetActive(true);
                                effect.node.SetParent(gp.node);
                                effect.node.localScale = Vector3.one;
                                effect.node.localPosition = new Vector3(0, 0, -0.01f);
                                gp.buffEffects[type] = effect;
                                gp.adventurePlayer.Buff.Add(playerBuff);
                            }
                        }
                    }
                }
            }
            if (eventLog.HP < 0)
            {
                isPlayEff = true;
                // A no-damage buff cancels the hit: HP stays as it is and a zero change is shown,
                // but the hurt animation below still plays.
                PlayerBuff unHurtBuff = GetUnhurtBuff(gp.adventurePlayer.Buff);
                if (unHurtBuff != null)
                {
                    gp.adventurePlayer.HP = gp.adventurePlayer.HP;
                    gp.ShowHpChange(0, false);
                }
                else
                {
                    // Each Enum 2 buff adds Value percent of the base damage, using integer
                    // division that truncates toward zero: HP -10 becomes -20 with Value 100, -5
                    // with Value -50 and -13 with Value 33.
                    int hpVal = eventLog.HP;
                    for (int i = 0; i < gp.adventurePlayer.Buff.Count; i++)
                    {
                        var buffItem = gp.adventurePlayer.Buff[i];
                        if (buffItem.Buff.Enum == 2)
                        {
                            hpVal += eventLog.HP * buffItem.Buff.Value / 100;
                        }
                    }
                    gp.adventurePlayer.HP += hpVal;
                    // HP is clamped at 0, and reaching exactly 0 marks the target killed this
                    // round, shows its dead state and logs a defeat line.
                    if (gp.adventurePlayer.HP < 0)
                    {
                        gp.adventurePlayer.HP = 0;
                    }
                    if (gp.adventurePlayer.HP == 0)
                    {
                        gp.adventurePlayer.IsKilledNowRound = true;
                        gp.SetDeadActive(true);
                        GameLog log = new GameLog
                        {

                        };
                        log.pieces.Add(new GameLogPiece
                        {
                            log = gp.adventurePlayer.NickName,
                            color = IslandGameConst.LogYellowColor
                        });
                        log.pieces.Add(new GameLogPiece
                        {
                            log = ":失败",
                            color = "white"
                        });
                        gameModule.AddLog(log);
                    }
                    gp.ShowHpChange(eventLog.HP, false);
                }

                gp.DoHurt();

                gp.UpdateHp();

            }
            else if (eventLog.HP > 0)
            {
                // Healing is capped at HPLimit: with HP 8, a limit of 10 and a heal of 5, only 2
                // is added.
                int hpVal = eventLog.HP;
                if (gp.adventurePlayer.HP + hpVal > gp.adventurePlayer.HPLimit)
                {
                    hpVal = gp.adventurePlayer.HPLimit - gp.adventurePlayer.HP;
                }
                gp.adventurePlayer.HP += hpVal;
                gp.ShowHpChange(hpVal, true);
            }
            // After damage, the next step waits one second so the hurt animation can show, and any
            // movement starts after that wait.
            if (isPlayEff)
            {
                Action complete = () =>
                {
                    if (eventLog.Step != 0)
                    {
                        gameModule.OnPlayerMove(gp, eventLog.Step, () =>
                        {
                            // Step changes only once the move animation completes, and the next
                            // target starts from that same callback.
                            gp.adventurePlayer.Step += eventLog.Step;
                            OnPlayerAttack(index + 1, gamePlayer, receivePlayer, eventLog, gameModule, onComplete);
                        });
                    }
                    else
                    {
                        OnPlayerAttack(index + 1, gamePlayer, receivePlayer, eventLog, gameModule, onComplete);
                    }
                };
                FrameworkEngine.Instance.StartCoroutine(WaitToAction(complete, 1f));
            }
            else
            {
                // Without damage, a move starts at once; with no move either, a one-second pause
                // still separates targets.
                if (eventLog.Step != 0)
                {
                    gameModule.OnPlayerMove(gp, eventLog.Step, () =>
                    {
                        gp.adventurePlayer.Step += eventLog.Step;
                        OnPlayerAttack(index + 1, gamePlayer, receivePlayer, eventLog, gameModule, onComplete);
                    });
                }
                else
                {
                    Action complete = () =>
                    {
                        OnPlayerAttack(index + 1, gamePlayer, receivePlayer, eventLog, gameModule, onComplete);
                    };
                    FrameworkEngine.Instance.StartCoroutine(WaitToAction(complete, 1f));
                }
            }
        }
        /// <summary>
        /// Coroutine that runs the action after delay seconds. It is started on
        /// FrameworkEngine.Instance, and a null action is skipped.
        /// </summary>
        IEnumerator WaitToAction(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (action != null)
            {
                action();
            }
        }
    }
}
