/*
 * Handles placing a roadblock: it logs the event, marks the square eventLog.Step away from the
 * acting player as temporarily blocked, and flies a roadblock effect there. The effect is stored
 * in the module's per-square table under "LuZhang", where the roadblock-stop handler later finds
 * and releases it.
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
    public class ObstacleMoveEventHandler : MapEventHandler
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
                GameLogPiece piece = new GameLogPiece
                {
                    color = IslandGameConst.LogGreenColor,
                    log = string.Format(":{0}", adventureMap.EventDetails.Content)
                };
                // The inherited helpers append the HP and buff clauses to the same green piece.
                SetHpLog(gamePlayer, eventLog, piece);
                SetBuffEventLog(receivePlayer, eventLog, piece);
                log.pieces.Add(piece);
                logView.AddLog(log);
            }
        }

        public override void Handle(GamePlayer gamePlayer, ReceivePlayer receivePlayer, EventLog eventLog, IslandGameModule gameModule, Action onComplete)
        {
            // The target square is offset from the acting player's step. Maps is indexed with that
            // square minus one, while positions and mapPositionEffs use it directly.
            var nextStep = gamePlayer.adventurePlayer.Step + eventLog.Step;
            AdventureMap map = gameModule.roomInfo.Maps[nextStep - 1];
            map.TempType = 1;
            var curTempMapEffs = gameModule.mapPositionEffs[nextStep];
            MapEffect effect = null;
            // A roadblock already on that square is reused instead of taking a second one from the
            // pool.
            if (curTempMapEffs != null && curTempMapEffs.ContainsKey("LuZhang"))
            {
                effect = curTempMapEffs["LuZhang"];
            }
            else
            {
                effect = gameModule.effManager.GetEffect("LuZhang");
            }

            if (effect != null)
            {
                effect.node.gameObject.SetActive(true);
                // The square's effect table is created the first time it is needed.
                if (gameModule.mapPositionEffs[nextStep] == null)
                {
                    gameModule.mapPositionEffs[nextStep] = new Dictionary<string, MapEffect>();
                }
                gameModule.mapPositionEffs[nextStep]["LuZhang"] = effect;
                var pos = gameModule.positions[nextStep];

                EffectShowTypeConfig config = IslandGameConst.effectShowTypeConfigs.Find((x) =>
                {
                    return x.type == "LuZhang";
                });
                // The path runs from the player's position through a midpoint halfway across in x
                // and one unit higher in y to the target square, with z going -1, 0, 1. It is
                // traced as a Catmull-Rom curve over 0.2 seconds.
                Vector3 start = new Vector3(gamePlayer.node.localPosition.x, gamePlayer.node.localPosition.y, -1);
                Vector3 mid = new Vector3((gamePlayer.node.localPosition.x + pos.transform.localPosition.x) * 0.5f, gamePlayer.node.localPosition.y + 1, 0);
                Vector3 end = new Vector3(pos.transform.localPosition.x, pos.transform.localPosition.y, 1);
                Vector3[] path = { start, mid, end };
                effect.node.localPosition = start;
                effect.node.localScale = Vector2.one;
                effect.node.DOLocalPath(path, 0.2f, PathType.CatmullRom, PathMode.Ignore, 10, Color.white);
            }
            else
            {
                Debug.Log("LuZhang");
            }
            // The chain continues at once and does not wait for the flight tween to finish.
            gameModule.ExcuteMapEvent(gamePlayer, receivePlayer, onComplete);

        }
    }
}
