/*
 * Handles stopping at a roadblock: it logs a fixed red message for the player and clears the
 * temporary obstacle on the current square. The roadblock effect that was stored for that square
 * plays once. It is then removed from the module's per-square effect table and returned to the
 * pool, and only after that does the map event chain continue through ExcuteMapEvent.
 */
using DG.Tweening;
using ProtoBuf;
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework.Core;
using Game.Common.FarmData;
using UnityEngine.UI;
using Game.Common.FarmNetData;

namespace Game.IslandGame
{
    public class MapTempTypeEventHandler : MapEventHandler
    {
        public override void AddEventLog(IslandGameView logView, GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, AdventureMap adventureMap)
        {

            // Unlike the other handlers, this one writes the log even when adventureMap is null,
            // since the message does not depend on it.
            GameLog log = new GameLog();
            log.pieces.Add(new GameLogPiece
            {
                log = receivePlayer.Player.NickName,
                color = IslandGameConst.LogYellowColor
            });
            string log1 = string.Format(":{0}", "遇到路障停止前行");

            log.pieces.Add(new GameLogPiece
            {
                log = log1,
                color = IslandGameConst.LogRedColor
            });
            logView.AddLog(log);
        }

        public override void Handle(GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, IslandGameModule gameModule, Action onComplete)
        {
            // Maps is indexed from 0 while steps count from 1, so square 3 is Maps[2]; setting
            // TempType to 0 removes the roadblock marker.
            AdventureMap map = gameModule.roomInfo.Maps[gamePlayer.adventurePlayer.Step - 1];
            map.TempType = 0;

            OnPlayerEventLuZhangStop(gamePlayer, gameModule, () =>
                {
                    gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);
                });
        }

        public void OnPlayerEventLuZhangStop(GamePlayer gamePlayer, IslandGameModule gameModule, Action complete)
        {
            // mapPositionEffs and positions are indexed by the step itself. A square with no
            // effect table, or with no roadblock entry, skips the animation.
            var curTempMapEffs = gameModule.mapPositionEffs[gamePlayer.adventurePlayer.Step];
            MapEffect mapEff = null;
            if (curTempMapEffs != null && curTempMapEffs.ContainsKey("LuZhang"))
            {
                mapEff = curTempMapEffs["LuZhang"];
            }
            if (mapEff != null)
            {
                mapEff.node.gameObject.SetActive(true);
                PositionHolder config = gameModule.positions[gamePlayer.adventurePlayer.Step];
                mapEff.node.localPosition = config.transform.localPosition;
                EffectShowTypeConfig effectConfig = IslandGameConst.effectShowTypeConfigs.Find((x) =>
                {
                    return x.type == "LuZhang";
                });
                if (effectConfig.showType == 1)
                {
                    mapEff.node.SetSiblingIndex(gamePlayer.node.GetSiblingIndex() + 1);
                }
                else
                {
                    mapEff.node.SetSiblingIndex(gamePlayer.node.GetSiblingIndex() - 1);
                }
                // On completion the entry is removed from the square's table before the effect
                // goes back to the pool, so the square no longer refers to it.
                mapEff.SetCompleteCallback(() =>
                {
                    mapEff.node.gameObject.SetActive(false);
                    gameModule.mapPositionEffs[gamePlayer.adventurePlayer.Step].Remove("LuZhang");
                    gameModule.effManager.ReleaseEffect(mapEff);
                    if (complete != null)
                    {
                        complete();
                    }
                });
            }
            else
            {
                Debug.Log(1);
                if (complete != null)
                {
                    complete();
                }
            }

        }
    }
}
