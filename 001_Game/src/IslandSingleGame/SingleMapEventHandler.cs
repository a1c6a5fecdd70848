/*
 * Base for the single-player map event handlers: subclasses implement Handle to present an event,
 * and the shared helpers turn an EventSingleLog into colored log lines, log moves, play a tile
 * effect at the player's current step and find an Unhurt buff. AddEventLog builds one message
 * clause by clause, joined with the Chinese comma. It then splits the message so that the player's
 * line keeps the head and any ore clause, while the other clauses go to a second line that is
 * logged just before it. Tile effect configs are looked up by MapID minus 4 and then by the
 * player's step, the same lookup SpecialEventHandler uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Common.FarmData;
using Game.Common.FarmConfigData;
using Game.Common;
using DG.Tweening;
using Game.IslandGame;

namespace Game.IslandSingleGame
{


    public abstract class SingleMapEventHandler
    {

        /// <summary>
        /// Implementations receive the event log and the reward items for the player; both shown
        /// subclasses call onComplete when their presentation ends, or right away when there is
        /// none.
        /// </summary>
        public abstract void Handle(IslandSingleGameModule gameModule, AdventureSinglePlayer receivePlayer, EventSingleLog eventLog, List<Item> items, Action onComplete);

        /// <summary>
        /// Does nothing unless the map and its Map list exist, and Map[0].Name is the name used in
        /// the messages. The color is whichever branch set it last, so the step, buff and coin
        /// clauses can override the color of the fight result.
        /// </summary>
        public void AddEventLog(IslandSingleGameModule gameModule, SingleGamePlayer gamePlayer, AdventureSinglePlayer adventurePlayer, EventSingleLog eventLog, AdventureSingleMap adventureMap, List<Item> items)
        {
            if (adventureMap != null && adventureMap.Map != null)
            {
                GameLog gameLog = new GameLog();
                gameLog.pieces.Add(new GameLogPiece() { log = adventurePlayer.NickName, color = IslandGameConst.LogYellowColor });
                string color = "white";
                string mesage = string.Format(":{0}", eventLog.Content);
                // The effect config list is indexed by MapID minus 4, so MapID 4 reads entry 0 and
                // MapID 6 reads entry 2. The point config is then picked by the current step of
                // gamePlayer's adventure player.
                MapSingleEffectConfig singleMapEffect = IslandSingleGameConst.singleMapEffectConfigs[gameModule.roomInfo.MapID - 4];
                var effec = singleMapEffect.pointConfigs[gamePlayer.adventurePlayer.Step];
                // Effect 0 marks a tile that SpecialEventHandler plays as a monster fight; a
                // missing point config falls through to the plain name message below.
                if (effec != null && effec.effect == 0)
                {
                    {
                        string name = adventureMap.Map[0].Name;
                        // A positive Coin with items counts as a win. A negative Coin counts as a
                        // loss only while the adventurePlayer argument still has coins; otherwise
                        // the buffs decide.
                        if (eventLog.Coin > 0 && items != null && items.Count > 0)
                        {
                            color = IslandGameConst.LogGreenColor;
                            mesage = string.Format(":攻击{0}{1}次", name, eventLog.Round);
                        }
                        else if (eventLog.Coin < 0 && adventurePlayer.NowCoin != 0)
                        {
                            color = IslandGameConst.LogRedColor;
                            mesage = string.Format(":被{0}攻击{1}次", name, eventLog.Round);
                        }
                        else
                        {
                            // These buffs are read from gamePlayer.adventurePlayer, not from the
                            // adventurePlayer argument. A buff with Enum 100 takes precedence over
                            // one with Enum 6, and with neither the player is shown as attacked.
                            PlayerBuff buff = gamePlayer.adventurePlayer.Buff.Find(x => x.Buff.Enum == 06);

                            PlayerBuff buff2 = gamePlayer.adventurePlayer.Buff.Find(x => x.Buff.Enum == 100);
                            if (buff2 != null)
                            {
                                color = IslandGameConst.LogRedColor;
                                mesage = string.Format(":被{0}攻击，触发无敌", name);
                            }
                            else if (buff != null)
                            {
                                color = IslandGameConst.LogGreenColor;
                                mesage = string.Format(":击败{0}，触发制裁", name);
                            }
                            else
                            {
                                color = IslandGameConst.LogRedColor;
                                mesage = string.Format(":被{0}攻击{1}次", name, eventLog.Round);
                            }
                        }
                    }

                }else
                {
                    // Tiles that are not fights, or that have no point config, start the message
                    // with just the map name.
                    string name = adventureMap.Map[0].Name;
                 
                        mesage = string.Format(":{0}", name);
                   
                }
                // The step clause replaces the color: Step -3, for example, turns the line red and
                // appends a move back of 3 tiles.
                if (eventLog.Step > 0)//赢
                {
                    color = IslandGameConst.LogGreenColor;
                    mesage = string.Format("{0}，前进{1}格", mesage, eventLog.Step);
                }
                else if (eventLog.Step < 0)//输
                {
                    color = IslandGameConst.LogRedColor;
                    mesage = string.Format("{0}，后退{1}格", mesage, Math.Abs(eventLog.Step));
                }
                string mes1 = string.Empty;
                // Expects every logged buff enum to be among adventurePlayer's buffs. The color
                // left is that of the last logged buff whose type sets one, and SkipRound is red
                // when its Value is positive and green otherwise.
                if (eventLog.buffEventLogs.Count > 0)
                {
                    for (int i = 0; i < eventLog.buffEventLogs.Count; i++)
                    {
                        var buffLog = eventLog.buffEventLogs[i];
                        PlayerBuff playerBuff = adventurePlayer.Buff.Find(x => x.Buff.Enum == buffLog.Enum);
                      
                        if (playerBuff.Buff.Enum == (int)BuffEnum.AddStep)
                        {
                            color = IslandGameConst.LogGreenColor;
                            mesage = string.Format("{0}，下回合可以投掷2个筛子", mesage);
                        }
                        else if (playerBuff.Buff.Enum == (int)BuffEnum.SkipRound)
                        {
                            if (playerBuff.Buff.Value > 0)
                            {
                                color = IslandGameConst.LogRedColor;
                            }
                            else
                            {
                                color = IslandGameConst.LogGreenColor;
                            }
                        }
                        else if (playerBuff.Buff.Enum == (int)BuffEnum.Unhurt)
                        {
                            color = IslandGameConst.LogGreenColor;
                        }
                        else if (playerBuff.Buff.Enum == (int)BuffEnum.Block)
                        {
                            color = IslandGameConst.LogRedColor;
                        }
                        else if (playerBuff.Buff.Enum == (int)BuffEnum.Defense)
                        {
                            color = IslandGameConst.LogGreenColor;
                        }
                        else if (playerBuff.Buff.Enum == (int)BuffEnum.Bless)
                        {
                            color = IslandGameConst.LogGreenColor;
                        }
                        else if (playerBuff.Buff.Enum == (int)BuffEnum.Bothurt)
                        {
                            color = IslandGameConst.LogRedColor;
                        }
                    }
                    // Only the text after the first Chinese comma goes to the separate line. For
                    // example, "A，B，C" gives mes1 "B" and mesage "A". This needs at least one
                    // comma, which is there only if a step or AddStep clause was appended. If not,
                    // the message is left whole.
                    string[] parts = mesage.Split('，');
                    if (parts.Length > 1)
                    {
                        mes1 = parts[1];
                        mesage = parts[0];
                    }
                
                }
                // Coin clauses are appended after any buff split above, so they join the shortened
                // message and are later moved to the second line.
                if (eventLog.Coin != 0)
                {
                    if (eventLog.Coin > 0)
                    {
                        string mes = string.Empty;
                        // CoinType 1 adds a suffix that goes at the very end of the message, after
                        // all item clauses.
                        if (eventLog.CoinType == 1)
                        {
                            mes = "(奖励溢出)";
                        }
                        color = IslandGameConst.LogGreenColor;
                        var coinN = eventLog.Coin;
                        // The first item opens a new clause. Each later coin item opens its own
                        // clause, while each later non-coin item is joined to the previous clause
                        // with an enumeration comma, so ore followed by experience forms one
                        // clause.
                        if (items != null && items.Count > 0)
                        {
                            for (int g = 0; g < items.Count; g++)
                            {
                                Item item = items[g];
                                var name = GetItemName(item);
                                if (g == 0)
                                {
                                    if (item.ItemFrom == ItemFromId.Currency && item.ItemID == (int)Currency.Coin)
                                    {
                                        mesage = string.Format("{0}，获得{1}+{2}", mesage, name, item.ItemCount, mes);
                                    }
                                    else
                                    {
                                        mesage = string.Format("{0}，获得{1}x{2}", mesage, name, item.ItemCount);
                                    }
                                }
                                else
                                {
                                    if (item.ItemFrom == ItemFromId.Currency && item.ItemID == (int)Currency.Coin)
                                    {
                                        mesage = string.Format("{0}，获得{1}+{2}", mesage, name, item.ItemCount, mes);
                                    }
                                    else
                                    {
                                        mesage = string.Format("{0}、{1}x{2}", mesage, name, item.ItemCount);
                                    }

                                }

                            }
                        }
                        else
                        {
                            // Without items, the raw Coin value is reported as coins.
                            mesage = string.Format("{0}，获得阳光币+{1}", mesage, coinN);
                        }
                        mesage = string.Format("{0}{1}", mesage, mes);
                    }
                    else
                    {
                        
                        color = IslandGameConst.LogRedColor;
                        // The experience shown is the coin loss divided by 4 with integer
                        // division, so Coin -10 reports a loss of 10 and 2 experience.
                        mesage = string.Format("{0}，损失阳光币-{1}，经验x{2}", mesage, Math.Abs(eventLog.Coin),Math.Abs(eventLog.Coin)/4);
                
                    }
                    string mes2 = string.Empty;
                    // Every clause after the first goes to the second line except those naming
                    // ore, which stay on the player's line; if several clauses name ore, only the
                    // last is kept. For example, ':A，前进2格，获得铜矿石x3' leaves ':A，获得铜矿石x3' on the
                    // player's line and '前进2格' on the second.
                    string[] sa = mesage.Split('，');
                    for (int i = 1; i < sa.Length; i++)
                    {
                        if (sa[i].Contains("矿石"))
                        {
                            mes2 = sa[i];
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(mes1))
                            {
                                mes1 += sa[i];

                            }
                            else
                            {

                                mes1 += "，" + sa[i];
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(mes2))
                    {
                        mes2 = "，" + mes2;
                    }
                    mesage = sa[0] +mes2;
                }
                // The detail line is added to the module before the player's line, and both lines
                // use the same final color.
                if (!string.IsNullOrEmpty(mes1))
                {
                    GameLog gameLog2 = new GameLog();
                    gameLog2.pieces.Add(new GameLogPiece() { log = mes1, color = color });
                    gameModule.AddLog(gameLog2);
                }
                gameLog.pieces.Add(new GameLogPiece() { log = mesage, color = color });
                gameModule.AddLog(gameLog);
            }
        }

        /// <summary>
        /// Returns display names for coin, experience and the three ore goods, and an empty string
        /// for anything else. The ore names contain the text that AddEventLog searches for when it
        /// keeps ore clauses on the player's line.
        /// </summary>
        private string GetItemName( Item item)
        {
            if(item.ItemFrom == ItemFromId.Currency)
            {
                if(item.ItemID == (int)Currency.Coin)
                {
                    return "阳光币";
                }else if(item.ItemID == (int)Currency.Exp)
                {
                    return "经验";
                }
            }else if(item.ItemFrom == ItemFromId.Goods)
            {
                if (item.ItemID == (int)GoodsId.CopperOre)
                {
                    return "铜矿石";
                }
                else if (item.ItemID == (int)GoodsId.SilverOre)
                {
                    return "银矿石";
                }
                else if (item.ItemID == (int)GoodsId.GoldOre)
                {
                    return "金矿石";
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Reports the destination as the current step plus the event step, so it must be called
        /// before the step is applied: step 5 with an event step of -2 logs 3.
        /// </summary>
        public void AddMoveLog(SingleGamePlayer gamePlayer, EventSingleLog eventLog, IslandSingleGameModule gameModule)
        {
            GameLog gameLog = new GameLog();
            gameLog.pieces.Add(new GameLogPiece() { log = gamePlayer.adventurePlayer.NickName, color = IslandGameConst.LogYellowColor });
            string mesage = string.Format(":移动至{0}", gamePlayer.adventurePlayer.Step + eventLog.Step);
            gameLog.pieces.Add(new GameLogPiece() { log = mesage, color = "white" });
            gameModule.AddLog(gameLog);
        }
     

        /// <summary>
        /// Plays the tile effect named eff at the player's current step. A null name, a name with
        /// no show-type config or an effect the manager cannot supply only logs a warning and calls
        /// complete right away.
        /// </summary>
        public void OnPlayerEvent(SingleGamePlayer gamePlayer, string eff, IslandSingleGameModule gameModule, Action complete)
        {
            if (eff != null)
            {
                var effConfig = IslandSingleGameConst.singleEffectShowTypeConfigs.Find(x => x.type == eff);
                if (effConfig == null)
                {
                    UnityEngine.Debug.LogWarning(eff);
                    complete?.Invoke();
                    return;
                }
                SingleMapEffect singleMapEffect = gameModule.effManager.GetEffect(eff);
                if (singleMapEffect != null)
                {
                    singleMapEffect.transform.gameObject.SetActive(true);
                    PositionHolder pointA = gameModule.positions[gamePlayer.adventurePlayer.Step];
                    UnityEngine.Vector3 targetP = pointA.transform.localPosition;
                    // Show type 1 puts the effect at z -1.5 and every other type at z 1.5, keeping
                    // the tile's x and y.
                    if (effConfig.showType == 1)
                    {
                        targetP.z = -1.5f;
                        singleMapEffect.transform.localPosition = targetP;
                    }
                    else
                    {
                        targetP.z = 1.5f;
                        singleMapEffect.transform.localPosition = targetP;
                    }
                    // When the effect finishes, it is hidden and released back to the effect
                    // manager before complete runs.
                    singleMapEffect.SetCompleteCallback(() =>
                    {
                        singleMapEffect.transform.gameObject.SetActive(false);
                        gameModule.effManager.Release(singleMapEffect);
                        complete?.Invoke();
                    });
                }
                else
                {
                    UnityEngine.Debug.LogWarning(eff);
                    complete?.Invoke();
                }
            }
            else
            {
                UnityEngine.Debug.LogWarning(string.Format("step: {0}, eff: {1} undefinde", gamePlayer.adventurePlayer.Step, eff));
                complete?.Invoke();
            }
        
        }



        /// <summary>
        /// Scans the list and returns the first buff whose enum is Unhurt, or null when there is
        /// none, including for an empty list.
        /// </summary>
        public PlayerBuff GetUnhurtBuff(List<PlayerBuff> buffs)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                PlayerBuff buff = buffs[i];
                if (buff.Buff.Enum == (int)BuffEnum.Unhurt)
                {
                    return buff;
                }
            }
            return null;
        }

    }

}
