/*
 * Concrete board-event handlers that play an event's animation and apply its server-reported
 * results to the local player. NoramlEventHandler only forwards to gameModule.ExcuteMapEvent.
 * SpecialEventHandler and RandomEventHandler share one shape: they start an effect, then
 * synchronously show buff icons and apply the HP change while it plays. In the effect's completion
 * callback they attach buff effect nodes, move the player by eventLog.Step and only then call
 * ExcuteMapEvent with onComplete. RandomMoveEventHandler replaces the walk with either a sliding
 * effect plus OnPlayerRandomMove or a teleport with paired effects, and its log names the target
 * square. In every move path adventurePlayer.Step is advanced only inside a completion callback,
 * so code running earlier still sees the starting square.
 */
using System;
using DG.Tweening;
using Game.Common.FarmData;
using Game.Common.FarmNetData;
using UnityEngine;

namespace Game.IslandGame
{
    /// <summary>
    /// Plays no effect and ignores eventLog; control passes straight to ExcuteMapEvent.
    /// </summary>
    public class NoramlEventHandler : MapEventHandler
    {
        public override void Handle(GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, IslandGameModule gameModule, Action onComplete)
        {
            gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
        }
    }

    /// <summary>
    /// Plays the effect configured for the player's square on the current map, then applies buffs,
    /// HP and movement from eventLog.
    /// </summary>
    public class SpecialEventHandler : MapEventHandler
    {
        public override void Handle(GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, IslandGameModule gameModule, Action onComplete)
        {
            // MapID is treated as 1-based for mapEffectConfigs, while pointConfigs is indexed by
            // Step directly. A null point config falls back to the XuanFengMoFaZhen effect.
            var mapConfig = IslandGameConst.mapEffectConfigs[gameModule.roomInfo.MapID - 1];
            var mapPointConfig = mapConfig.pointConfigs[gamePlayer.adventurePlayer.Step];
            string eff = null;
            if (mapPointConfig != null)
            {
                eff = mapPointConfig.type;
            }
            else
            {
                Debug.Log("effect undefind");
                eff = "XuanFengMoFaZhen";
            }

            // Everything inside this callback runs after OnPlayerEvent finishes. By then the code
            // below it has already shown the buff icons and changed HP.
            OnPlayerEvent(gamePlayer, eff, gameModule, () =>
            {
                if (eventLog.buffEventLogs.Count > 0)
                {
                    for (int i = 0; i < eventLog.buffEventLogs.Count; i++)
                    {
                        var buffLog = eventLog.buffEventLogs[i];
                        var buff = receivePlayer.Player.Buff.Find(x => { return x.Buff.Enum == buffLog.Enum; });
                        // Buffs named in buffEventLogs but not found on receivePlayer are skipped.
                        if (buff != null)
                        {
                            var buffEff = gameModule.GetBuffEffectType(buff);
                            // Only one effect of each type is attached to a player. A repeated
                            // buff keeps the existing node, and a buff with no effect type gets none.
                            if (string.IsNullOrEmpty(buffEff) || gamePlayer.buffEffects.ContainsKey(buffEff))
                            {
                                continue;
                            }

                            // The node is parented to the player so it follows them. It is stored
                            // in buffEffects under its effect type, which is the key the
                            // ContainsKey check reads.
                            var effectNode = gameModule.effManager.GetEffect(buffEff);
                            effectNode.node.gameObject.SetActive(true);
                            effectNode.node.SetParent(gamePlayer.node);
                            effectNode.node.localScale = Vector3.one;
                            effectNode.node.localPosition = new Vector3(0, 0, -0.01f);
                            gamePlayer.buffEffects[buffEff] = effectNode;
                        }
                    }
                }

                // AddMoveLog has to run before Step changes, because it adds eventLog.Step to the
                // current Step. The Step update itself waits for the move animation's callback,
                // and ExcuteMapEvent then runs from the new square.
                if (eventLog.Step != 0)
                {
                    AddMoveLog(gamePlayer, eventLog, gameModule);
                    gameModule.OnPlayerMove(gamePlayer, eventLog.Step, () =>
                    {
                        gamePlayer.adventurePlayer.Step += eventLog.Step;
                        gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
                    });
                }
                else
                {
                    gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
                }
            });

            // Each icon is placed one local unit above the player's node, converted to world space
            // with TransformPoint. A buff that appears in the log but is missing from
            // receivePlayer gets no icon.
            if (eventLog.buffEventLogs.Count > 0)
            {
                for (int i = 0; i < eventLog.buffEventLogs.Count; i++)
                {
                    var buffLog = eventLog.buffEventLogs[i];
                    var buff = receivePlayer.Player.Buff.Find(x => { return x.Buff.Enum == buffLog.Enum; });
                    if (buff != null)
                    {
                        var p = (Vector2)gamePlayer.node.TransformPoint(new Vector2(0, 1));
                        gamePlayer.AddBuffIcon(buff, p);
                    }
                }
            }

            // An Enum 100 buff in adventurePlayer.Buff leaves HP unchanged and shows 0. Otherwise
            // the same Enum 2 scaling as GetHurtHp applies, HP is floored at 0 and the scaled
            // amount is shown. Example: HP 30 and eventLog.HP -10 with one Enum 2 buff of Value
            // 100 gives hp -20 and HP 10; from HP 15 it would floor at 0. DoHurt and UpdateHp run
            // in both cases.
            if (eventLog.HP < 0)
            {
                var buff = GetUnhurtBuff(gamePlayer.adventurePlayer.Buff);
                if (buff != null)
                {
                    gamePlayer.adventurePlayer.HP = gamePlayer.adventurePlayer.HP;
                    gamePlayer.ShowHpChange(0, false);
                }
                else
                {
                    int hp = eventLog.HP;
                    //伤害打折
                    for (int i = 0; i < gamePlayer.adventurePlayer.Buff.Count; i++)
                    {
                        var playerBuff = gamePlayer.adventurePlayer.Buff[i];
                        if (playerBuff.Buff.Enum == 2)
                        {
                            hp += eventLog.HP * playerBuff.Buff.Value / 100;
                        }
                    }
                    gamePlayer.adventurePlayer.HP += hp;
                    if (gamePlayer.adventurePlayer.HP < 0)
                    {
                        gamePlayer.adventurePlayer.HP = 0;
                    }

                    gamePlayer.ShowHpChange(hp, false);
                }

                gamePlayer.DoHurt();
                gamePlayer.UpdateHp();
            }
            else if (eventLog.HP > 0)
            {
                int addHp = eventLog.HP;
                if (gamePlayer.adventurePlayer.HP + addHp > gamePlayer.adventurePlayer.HPLimit)
                {
                    addHp = gamePlayer.adventurePlayer.HPLimit - gamePlayer.adventurePlayer.HP;
                }

                gamePlayer.adventurePlayer.HP += addHp;
                gamePlayer.ShowHpChange(addHp, true);
                gamePlayer.UpdateHp();
            }
        }
    }

    /// <summary>
    /// Follows the same split as SpecialEventHandler: a callback chain of buff effect nodes,
    /// movement and ExcuteMapEvent, plus synchronous icons and HP. The difference is that the
    /// effect comes from the square itself through OnPlayerEventRandom.
    /// </summary>
    public class RandomEventHandler : MapEventHandler
    {
        public override void Handle(GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, IslandGameModule gameModule,
            Action onComplete)
        {
            OnPlayerEventRandom(gamePlayer, gameModule, () =>
            {
                if (eventLog.buffEventLogs.Count > 0)
                {
                    for (int i = 0; i < eventLog.buffEventLogs.Count; i++)
                    {
                        var buffLog = eventLog.buffEventLogs[i];
                        var buff = receivePlayer.Player.Buff.Find(x => { return x.Buff.Enum == buffLog.Enum; });
                        if (buff != null)
                        {
                            var buffEff = gameModule.GetBuffEffectType(buff);
                            if (string.IsNullOrEmpty(buffEff) || gamePlayer.buffEffects.ContainsKey(buffEff))
                            {
                                continue;
                            }

                            var effectNode = gameModule.effManager.GetEffect(buffEff);
                            effectNode.node.gameObject.SetActive(true);
                            effectNode.node.SetParent(gamePlayer.node);
                            effectNode.node.localScale = Vector3.one;
                            effectNode.node.localPosition = new Vector3(0, 0, -0.01f);
                            gamePlayer.buffEffects[buffEff] = effectNode;
                        }
                    }
                }

                if (eventLog.Step != 0)
                {
                    AddMoveLog(gamePlayer, eventLog, gameModule);
                    gameModule.OnPlayerMove(gamePlayer, eventLog.Step, () =>
                    {
                        gamePlayer.adventurePlayer.Step += eventLog.Step;
                        gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
                    });
                }
                else
                {
                    gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
                }
            });
            if (eventLog.buffEventLogs.Count > 0)
            {
                for (int i = 0; i < eventLog.buffEventLogs.Count; i++)
                {
                    var buffLog = eventLog.buffEventLogs[i];
                    var buff = receivePlayer.Player.Buff.Find(x => { return x.Buff.Enum == buffLog.Enum; });
                    if (buff != null)
                    {
                        var p = (Vector2)gamePlayer.node.TransformPoint(new Vector2(0, 1));
                        gamePlayer.AddBuffIcon(buff, p);
                    }
                }
            }

            if (eventLog.HP < 0)
            {
                var buff = GetUnhurtBuff(gamePlayer.adventurePlayer.Buff);
                if (buff != null)
                {
                    gamePlayer.adventurePlayer.HP = gamePlayer.adventurePlayer.HP;
                    gamePlayer.ShowHpChange(0, false);
                }
                else
                {
                    int hp = eventLog.HP;
                    //伤害打折
                    for (int i = 0; i < gamePlayer.adventurePlayer.Buff.Count; i++)
                    {
                        var playerBuff = gamePlayer.adventurePlayer.Buff[i];
                        if (playerBuff.Buff.Enum == 2)
                        {
                            hp += eventLog.HP * playerBuff.Buff.Value / 100;
                        }
                    }
                    gamePlayer.adventurePlayer.HP += hp;
                    if (gamePlayer.adventurePlayer.HP < 0)
                    {
                        gamePlayer.adventurePlayer.HP = 0;
                    }

                    gamePlayer.ShowHpChange(hp, false);
                }

                gamePlayer.DoHurt();
                gamePlayer.UpdateHp();
            }
            else if (eventLog.HP > 0)
            {
                int addHp = eventLog.HP;
                if (gamePlayer.adventurePlayer.HP + addHp > gamePlayer.adventurePlayer.HPLimit)
                {
                    addHp = gamePlayer.adventurePlayer.HPLimit - gamePlayer.adventurePlayer.HP;
                }

                gamePlayer.adventurePlayer.HP += addHp;
                gamePlayer.ShowHpChange(addHp, true);
            }
        }

        /// <summary>
        /// Finds the effect type from the event detail config whose detailId matches the square's
        /// EventDetailID. roomInfo.Maps is read at Step - 1, while mapPositionEffs and positions
        /// are read at Step. The effect belongs to the square, so it is shown and positioned but is
        /// neither mirrored, hidden nor released afterwards. When the square has no effect of that
        /// type, complete runs at once.
        /// </summary>
        public void OnPlayerEventRandom(GamePlayer gamePlayer, IslandGameModule gameModule, Action complete)
        {
            var map = gameModule.roomInfo.Maps[gamePlayer.adventurePlayer.Step - 1];
            var config = IslandGameConst.eventDetailConfigs.Find(x => { return x.detailId == map.EventDetailID; });
            string eff = config.effectType;
            var effDic = gameModule.mapPositionEffs[gamePlayer.adventurePlayer.Step];
            MapEffect mapEff = null;
            if (effDic != null && effDic.ContainsKey(eff))
            {
                mapEff = effDic[eff];
            }

            if (mapEff != null)
            {
                mapEff.node.gameObject.SetActive(true);
                var pos = gameModule.positions[gamePlayer.adventurePlayer.Step];
                
                var effectShowConfig = IslandGameConst.effectShowTypeConfigs.Find(x => { return x.type == eff;});
                var offset = pos.transform.localPosition;
                // A missing show config falls to the else branch and uses z 1.
                if (effectShowConfig != null && effectShowConfig.showType == 1)
                {
                    offset.z = -1;
                    mapEff.node.localPosition = offset;
                }
                else
                {
                    offset.z = 1;
                    mapEff.node.localPosition = offset;
                }

                mapEff.SetCompleteCallback(() =>
                {
                    complete?.Invoke();
                });
            }
            else
            {
                Debug.Log("random eff not found :" + eff);
                complete?.Invoke();
            }
        }
    }

    public class RandomMoveEventHandler : MapEventHandler
    {
        /// <summary>
        /// Same layout as the base AddEventLog, but the step clause names the absolute target
        /// square, Step plus eventLog.Step, instead of a distance. Step 10 with eventLog.Step -3
        /// reads square 7 in red; forward targets are green. Buff clauses still come last and so
        /// set the final colour when any apply.
        /// </summary>
        public override void AddEventLog(IslandGameView logView, GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog,
            AdventureMap adventureMap)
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
                    color = IslandGameConst.LogGreenColor,
                    log = $":{adventureMap.EventDetails.Content}"
                };
                SetHpLog(gamePlayer, eventLog, logPiece);
                if (eventLog.Step > 0)
                {
                    logPiece.color = IslandGameConst.LogGreenColor;
                    logPiece.log = $"{logPiece.log}，传送至{gamePlayer.adventurePlayer.Step + eventLog.Step}格";
                }

                else if (eventLog.Step < 0)
                {
                    logPiece.color = IslandGameConst.LogRedColor;
                    logPiece.log = $"{logPiece.log}，传送至{gamePlayer.adventurePlayer.Step + eventLog.Step}格";
                }
                SetBuffEventLog(receivePlayer, eventLog, logPiece);
                gameLog.pieces.Add(logPiece);
                
                logView.AddLog(gameLog);
            }
        }
        
        /// <summary>
        /// The move style comes from the square's event detail. Effect type XuanFengMoFaZhen slides
        /// that effect and then calls OnPlayerRandomMove; any other type teleports through
        /// OnPlayerConveyMove with ChuangSongTeXiao effects on both ends. Unlike the other
        /// handlers, both buff icons and buff effect nodes are set up immediately, not after the
        /// animation.
        /// </summary>
        public override void Handle(GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, IslandGameModule gameModule, Action onComplete)
        {
            var map = gameModule.roomInfo.Maps[gamePlayer.adventurePlayer.Step - 1];
            var config = IslandGameConst.eventDetailConfigs.Find(x => { return x.detailId == map.EventDetailID; });
            if (config.effectType == "XuanFengMoFaZhen")
            {
                OnPlayerEventRandomMove(gamePlayer, gameModule, () =>
                {
                    if (eventLog.Step != 0)
                    {
                        gameModule.OnPlayerRandomMove(gamePlayer, eventLog.Step, () =>
                        {
                            gamePlayer.adventurePlayer.Step += eventLog.Step;
                            gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
                        });
                    }
                    else
                    {
                        gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
                    }
                });
            }
            else
            {
                // fromStep and toStep are captured before Step changes, since the effects need
                // both squares and Step is advanced only in the callback. OnPlayerConveyMove
                // starts first and takes no callback, so the chain continues from the teleport
                // effect's completion.
                int fromStep = gamePlayer.adventurePlayer.Step;
                int toStep = gamePlayer.adventurePlayer.Step + eventLog.Step;
                gameModule.OnPlayerConveyMove(gamePlayer, eventLog.Step);
                OnPlayerEventChuangSong(gamePlayer, fromStep, toStep, gameModule, () =>
                {
                    // Adding a zero step would change nothing, so both branches reach
                    // ExcuteMapEvent with the same Step.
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
            }

            if (eventLog.buffEventLogs.Count > 0)
            {
                for (int i = 0; i < eventLog.buffEventLogs.Count; i++)
                {
                    var buffLog = eventLog.buffEventLogs[i];
                    var buff = receivePlayer.Player.Buff.Find(x => { return x.Buff.Enum == buffLog.Enum; });
                    if (buff != null)
                    {
                        var p = (Vector2)gamePlayer.node.TransformPoint(new Vector2(0, 1));
                        gamePlayer.AddBuffIcon(buff, p);
                        var buffEff = gameModule.GetBuffEffectType(buff);
                        if (string.IsNullOrEmpty(buffEff) || gamePlayer.buffEffects.ContainsKey(buffEff))
                        {
                            continue;
                        }

                        var effectNode = gameModule.effManager.GetEffect(buffEff);
                        effectNode.node.gameObject.SetActive(true);
                        effectNode.node.SetParent(gamePlayer.node);
                        effectNode.node.localScale = Vector3.one;
                        effectNode.node.localPosition = new Vector3(0, 0, -0.01f);
                        gamePlayer.buffEffects[buffEff] = effectNode;
                    }
                }
            }

            // This branch is also entered when eventLog.Buff grants an Enum 100 buff. In that case
            // DoHurt and UpdateHp run even when HP is 0 or more, and the heal branch below is
            // skipped.
            if (eventLog.HP < 0 ||
                (eventLog.Buff != null && eventLog.Buff.Find(x => { return x.Enum == 100; }) != null))
            {
                var buff = GetUnhurtBuff(gamePlayer.adventurePlayer.Buff);
                if (buff != null)
                {
                    // Buff 100 leaves HP unchanged, as in the other handlers.
                    gamePlayer.adventurePlayer.HP = gamePlayer.adventurePlayer.HP;
                    gamePlayer.ShowHpChange(0, false);
                }
                else
                {
                    int hp = eventLog.HP;
                    //伤害打折
                    for (int i = 0; i < gamePlayer.adventurePlayer.Buff.Count; i++)
                    {
                        var playerBuff = gamePlayer.adventurePlayer.Buff[i];
                        if (playerBuff.Buff.Enum == 2)
                        {
                            hp += eventLog.HP * playerBuff.Buff.Value / 100;
                        }
                    }
                    gamePlayer.adventurePlayer.HP += hp;
                    if (gamePlayer.adventurePlayer.HP < 0)
                    {
                        gamePlayer.adventurePlayer.HP = 0;
                    }

                    gamePlayer.ShowHpChange(eventLog.HP, false);
                }
                gamePlayer.DoHurt();
                gamePlayer.UpdateHp();
            }
            else if (eventLog.HP > 0)
            {
                int addHp = eventLog.HP;
                if (gamePlayer.adventurePlayer.HP + addHp > gamePlayer.adventurePlayer.HPLimit)
                {
                    addHp = gamePlayer.adventurePlayer.HPLimit - gamePlayer.adventurePlayer.HP;
                }
                
                gamePlayer.adventurePlayer.HP += addHp;
                gamePlayer.ShowHpChange(addHp, true);
            }
        }
        
        /// <summary>
        /// Slides the square's own effect from one unit left to one unit right of the tile over 0.3
        /// seconds with DOTween. Its z is offset by -1 for showType 1 and by +1 otherwise. It then
        /// snaps back to the tile's position and calls complete, and the node is neither hidden nor
        /// released. When no effect is found, complete runs at once.
        /// </summary>
        public void OnPlayerEventRandomMove(GamePlayer gamePlayer, IslandGameModule gameModule, Action complete)
        {
            var map = gameModule.roomInfo.Maps[gamePlayer.adventurePlayer.Step - 1];
            var config = IslandGameConst.eventDetailConfigs.Find(x => { return x.detailId == map.EventDetailID; });
            string eff = config.effectType;
            var effDic = gameModule.mapPositionEffs[gamePlayer.adventurePlayer.Step];
            MapEffect mapEff = null;
            if (effDic != null && effDic.ContainsKey(eff))
            {
                mapEff = effDic[eff];
            }

            if (mapEff != null)
            {
                var pos = gameModule.positions[gamePlayer.adventurePlayer.Step];

                var start = pos.transform.localPosition;
                var end = pos.transform.localPosition;
                var effShowType = IslandGameConst.effectShowTypeConfigs.Find(x => { return x.type == eff;});
                if (effShowType != null && effShowType.showType == 1)
                {
                    start += new Vector3(-1, 0, -1);
                    end += new Vector3(1, 0, -1);

                }
                else
                {
                    start += new Vector3(-1, 0, 1);
                    end += new Vector3(1, 0, 1);
                }
                mapEff.node.localPosition = start;

                mapEff.node.DOLocalMove(end, 0.3f).OnComplete(() =>
                {
                    mapEff.node.localPosition = pos.transform.localPosition;
                    complete?.Invoke();
                });
            }
            else
            {
                Debug.Log(eff);
                complete?.Invoke();
            }
        }

        //传送术
        public void OnPlayerEventChuangSong(GamePlayer gamePlayer, int startStep, int endStep, IslandGameModule gameModule, Action complete)
        {
            // Takes two ChuangSongTeXiao effects, placing one on the start square and one on the
            // target square, both at z -1 or 1 according to the show config. Completion follows
            // mapEff1 only: when it finishes, both are hidden and released and complete runs. If
            // mapEff1 is null, complete runs at once.
            var mapEff1 = gameModule.effManager.GetEffect("ChuangSongTeXiao");
            var mapEff2 = gameModule.effManager.GetEffect("ChuangSongTeXiao");
            if (mapEff1 != null)
            {
                mapEff1.node.gameObject.SetActive(true);
                mapEff2.node.gameObject.SetActive(true);
                var from = gameModule.positions[startStep];
                var to = gameModule.positions[endStep];
                var start = from.transform.localPosition;
                var end = to.transform.localPosition;
                var effShowType = IslandGameConst.effectShowTypeConfigs.Find(x => { return x.type == "ChuangSongTeXiao";});
                if (effShowType.showType == 1)
                {
                    start.z = -1;
                    end.z = -1;
                }
                else
                {
                    start.z = 1;
                    end.z = 1;
                }

                mapEff1.node.localPosition = start;
                mapEff2.node.localPosition = end;
                mapEff1.SetCompleteCallback(() =>
                {
                    mapEff1.node.gameObject.SetActive(false);
                    mapEff2.node.gameObject.SetActive(false);
                    gameModule.effManager.ReleaseEffect(mapEff1);
                    gameModule.effManager.ReleaseEffect(mapEff2);
                    complete?.Invoke();
                });
            }
            else
            {
                Debug.Log("ChuangSongTeXiao");
                complete?.Invoke();
            }
        }
    }
}
