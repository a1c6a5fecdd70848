/*
 * Base class for island board events: subclasses implement Handle to animate an event, and the
 * shared helpers build the coloured text log for it, compute damage after buffs, play a one-shot
 * effect on the player's square and find the Enum 100 buff. AddEventLog composes one log line from
 * a green piece that SetHpLog, SetStepLog and SetBuffEventLog extend in that order. Each of them
 * appends a clause and rewrites the colour when its value applies, so the last clause that applies
 * sets the colour. OnPlayerEvent hands control back through its complete callback, either at once
 * or when the effect finishes.
 */
using System;
using System.Collections.Generic;
using Game.Common.FarmData;
using Game.Common.FarmNetData;
using UnityEngine;

namespace Game.IslandGame
{
    public abstract class MapEventHandler
    {
        /// <summary>
        /// NoramlEventHandler, SpecialEventHandler, RandomEventHandler and RandomMoveEventHandler
        /// all pass onComplete on to gameModule.ExcuteMapEvent once their animation chain ends.
        /// </summary>
        public abstract void Handle(GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, IslandGameModule gameModule, Action onComplete);

        /// <summary>
        /// Returns 0 when the player holds an Enum 100 buff. Otherwise it returns eventLog.HP plus,
        /// for each Enum 2 buff, eventLog.HP times that buff's Value percent, using integer
        /// division that truncates toward zero. Example: HP -10 with one Enum 2 buff of Value 100
        /// gives -10 + -10 = -20; with Value -50 it gives -10 + 5 = -5. Several Enum 2 buffs add
        /// up.
        /// </summary>
        public int GetHurtHp(GamePlayer gamePlayer, EventLog eventLog)
        {
            var buff = GetUnhurtBuff(gamePlayer.adventurePlayer.Buff);
            if (buff != null)
            {
                return 0;
            }

            int hp = eventLog.HP;
            for (int i = 0; i < gamePlayer.adventurePlayer.Buff.Count; i++)
            {
                var playerBuff = gamePlayer.adventurePlayer.Buff[i];
                if (playerBuff.Buff.Enum == 2)
                {
                    hp += eventLog.HP * playerBuff.Buff.Value / 100;
                }
            }

            return hp;
        }

        /// <summary>
        /// Nothing is logged when the map cell or its EventDetails is null. Otherwise the line is
        /// the receivePlayer nickname in yellow, followed by the event text with the HP, step and
        /// buff clauses appended.
        /// </summary>
        public virtual void AddEventLog(IslandGameView logView, GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, AdventureMap adventureMap)
        {
            if (adventureMap != null && adventureMap.EventDetails != null)
            {
                GameLog gameLog = new GameLog();
                gameLog.pieces.Add(new GameLogPiece
                {
                    log = receivePlayer.Player.NickName, 
                    color = IslandGameConst.LogYellowColor
                });
                GameLogPiece logPiece = new GameLogPiece
                {
                    log = $":{adventureMap.EventDetails.Content}", 
                    color = IslandGameConst.LogGreenColor
                };
                // The order matters, because each setter overwrites the colour: a buff clause's
                // colour wins over the step's, and the step's colour wins over the HP's.
                SetHpLog(gamePlayer, eventLog, logPiece);
                SetStepLog(eventLog, logPiece);
                SetBuffEventLog(receivePlayer, eventLog, logPiece);
                gameLog.pieces.Add(logPiece);
                
                logView.AddLog(gameLog);
            }
        }

        /// <summary>
        /// Heal text uses eventLog.HP as it is, while damage text goes through GetHurtHp, so it
        /// shows the buff-adjusted amount, or 0 under an Enum 100 buff. An HP of 0 adds nothing.
        /// </summary>
        protected void SetHpLog(GamePlayer gamePlayer, EventLog eventLog, GameLogPiece logPiece)
        {
            if (eventLog.HP > 0)
            {
                logPiece.color = IslandGameConst.LogGreenColor;
                logPiece.log = $"{logPiece.log}，恢复{eventLog.HP}生命";
            }
            else if (eventLog.HP < 0)
            {
                logPiece.color = IslandGameConst.LogRedColor;
                logPiece.log = $"{logPiece.log}，受到{Math.Abs(GetHurtHp(gamePlayer,eventLog))}点伤害";
            }
        }

        protected void SetStepLog(EventLog eventLog, GameLogPiece logPiece)
        {
            if (eventLog.Step > 0)
            {
                logPiece.color = IslandGameConst.LogGreenColor;
                logPiece.log = $"{logPiece.log}，前进{eventLog.Step}格";
            }

            else if (eventLog.Step < 0)
            {
                logPiece.color = IslandGameConst.LogRedColor;
                logPiece.log = $"{logPiece.log}，后退{Math.Abs(eventLog.Step)}格";
            }
        }

        /// <summary>
        /// For every entry in eventLog.buffEventLogs, this looks up the receivePlayer buff with the
        /// same Enum and appends its clause. Enum 2 uses the doubled-damage text when Value is
        /// positive and the halved text otherwise. Enums with no case here add nothing.
        /// </summary>
        protected void SetBuffEventLog(ReceivePlayer receivePlayer, EventLog eventLog, GameLogPiece logPiece)
        {
            if (eventLog.buffEventLogs.Count > 0)
            {
                for (int i = 0; i < eventLog.buffEventLogs.Count; i++)
                {
                    var buffLog = eventLog.buffEventLogs[i];
                    // Find returns the first matching buff, so when the player's list holds
                    // duplicate Enums, only the first one's Round and Value are reported.
                    var buff = receivePlayer.Player.Buff.Find(x => { return x.Buff.Enum == buffLog.Enum; });
                    if (buff.Buff.Enum == 3)
                    {
                        logPiece.color = IslandGameConst.LogGreenColor;
                        logPiece.log = $"{logPiece.log}，下回合可以投掷2个筛子";
                    }
                    else if (buff.Buff.Enum == 2)
                    {
                        if (buff.Buff.Value > 0)
                        {
                            logPiece.color = IslandGameConst.LogRedColor;
                            logPiece.log = $"{logPiece.log}，伤害加倍{buff.Buff.Round}回合";
                        }
                        else
                        {
                            logPiece.color = IslandGameConst.LogGreenColor;
                            logPiece.log = $"{logPiece.log}，伤害减半{buff.Buff.Round}回合";
                        }
                    }
                    else if (buff.Buff.Enum == 100)
                    {
                        logPiece.color = IslandGameConst.LogGreenColor;
                        logPiece.log = $"{logPiece.log}，免伤{buff.Buff.Round}回合";
                    }
                    else if (buff.Buff.Enum == 1)
                    {
                        logPiece.color = IslandGameConst.LogRedColor;
                        logPiece.log = $"{logPiece.log}，停留{buff.Buff.Round}回合";
                    }
                }
            }
        }

        /// <summary>
        /// Logs the destination as Step plus eventLog.Step, so it must run while
        /// adventurePlayer.Step still holds the start: Step 5 with eventLog.Step -2 logs square 3.
        /// It writes to gameModule.AddLog, not to an IslandGameView.
        /// </summary>
        public void AddMoveLog(GamePlayer gamePlayer, EventLog eventLog, IslandGameModule gameModule)
        {
            GameLog gameLog = new GameLog();
            gameLog.pieces.Add(new GameLogPiece
            {
                log = gamePlayer.adventurePlayer.NickName,
                color = IslandGameConst.LogYellowColor
            });
            string log = $":移动至{gamePlayer.adventurePlayer.Step + eventLog.Step}";
            gameLog.pieces.Add(new GameLogPiece
            {
                log = log,
                color = "white"
            });
            gameModule.AddLog(gameLog);
        }
       
        /// <summary>
        /// Plays the effect named eff on the player's current square and then calls complete. If
        /// eff is null, has no show config, or effManager returns no effect, it logs eff and calls
        /// complete at once, so the caller's chain still advances.
        /// </summary>
        public void OnPlayerEvent(GamePlayer gamePlayer, string eff, IslandGameModule gameModule, Action complete)
        {
            if (eff != null)
            {
                // Find may return null for a type with no show config, and play then continues
                // without an effect.
                var config = IslandGameConst.effectShowTypeConfigs.Find(x => { return x.type == eff; });
                if (config == null)
                {
                    Debug.Log(eff);
                    complete?.Invoke();
                    return;
                }
                var mapEff = gameModule.effManager.GetEffect(eff);
                if (mapEff != null)
                {
                    mapEff.node.gameObject.SetActive(true);
                    var pos = gameModule.positions[gamePlayer.adventurePlayer.Step];
                    Vector3 offset = pos.transform.localPosition;
                    // A directional effect picks its side from the previous square. When that
                    // square is null or lies left of the current one, the config x offset is
                    // negated and the node is mirrored; otherwise the offset is used unchanged
                    // with normal scale. Offsets are multiplied by 0.01, so a config offset of
                    // (50, 20) becomes (-0.5, 0.2) or (0.5, 0.2).
                    if (config.direction != 0)
                    {
                        var lastPos = gameModule.positions[gamePlayer.adventurePlayer.Step - 1];
                        if (lastPos == null || lastPos.transform.localPosition.x < pos.transform.localPosition.x)
                        {
                            offset = pos.transform.localPosition + new Vector3(-config.offset.x, config.offset.y) * 0.01f;
                            mapEff.node.localScale = new Vector2(-1f, 1f);
                        }
                        else
                        {
                            offset = pos.transform.localPosition + new Vector3(config.offset.x, config.offset.y) * 0.01f;
                            mapEff.node.localScale = Vector3.one;
                        }
                    }
                    else
                    {
                        mapEff.node.localScale = new Vector3(1f, 1f, 1f);
                    }

                    // showType 1 sets z to -1 and any other value sets it to 1, which fixes the
                    // effect's depth against the board.
                    if (config.showType == 1)
                    {
                        offset.z = -1;
                        mapEff.node.localPosition = offset;
                    }
                    else
                    {
                        offset.z = 1;
                        mapEff.node.localPosition = offset;
                    }

                    // When the effect ends, it is hidden and handed back to effManager through
                    // ReleaseEffect before complete runs.
                    mapEff.SetCompleteCallback(() =>
                    {
                        mapEff.node.gameObject.SetActive(false);
                        gameModule.effManager.ReleaseEffect(mapEff);
                        complete?.Invoke();
                    });
                }
                else
                {
                    Debug.Log(eff);
                    complete?.Invoke();
                }
            }
            else
            {
                Debug.Log(eff);
                complete?.Invoke();
            }
        }

        /// <summary>
        /// Returns the first buff with Enum 100, or null. GetHurtHp and the handlers treat its
        /// presence as zero damage.
        /// </summary>
        public PlayerBuff GetUnhurtBuff(List<PlayerBuff> buffs)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                var buff = buffs[i];
                if (buff.Buff.Enum == 100)
                {
                    return buff;
                }
            }

            return null;
        }
    }
}
