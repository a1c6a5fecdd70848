/*
 * Presents a special map event for the local player. Fight tiles, marked by effect 0 in the point
 * config for the current step, play an exchange between monster and player whose direction comes
 * from the coins, rewards and buffs. Other tiles play their tile effect through OnPlayerEvent,
 * then attach buff visuals, drop items and move the player. Coin totals, the cached Player and the
 * buff icons are updated as soon as the animation has been started, without waiting for it, and
 * onComplete runs from the animation callbacks.
 */
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.IslandSingleGame
{
    public class SpecialEventHandler : SingleMapEventHandler
    {

        public override void Handle(IslandSingleGameModule gameModule, AdventureSinglePlayer adventurePlayer,
            EventSingleLog eventLog, List<Item> items, Action onComplete)
        {
            SingleGamePlayer gamePlayer = gameModule.gamePlayer;
            MapSingleEffectConfig singleMapEffect = IslandSingleGameConst.singleMapEffectConfigs[gameModule.roomInfo.MapID - 4];
            var effectConfig = singleMapEffect.pointConfigs[gamePlayer.adventurePlayer.Step];

            string eff = null;
            if (effectConfig != null)
            {
                eff = effectConfig.type;
            }
            else
            {
                Debug.Log("effect undefind step : " + gamePlayer.adventurePlayer.Step);
            }
            //特殊触发图块
            if (effectConfig != null && effectConfig.effect == 0)
            {
                // A positive Coin with items is a win, and a negative Coin is a loss while the
                // adventurePlayer argument still has coins. Otherwise an Unhurt buff means a loss,
                // a Bothurt buff a win, and neither a loss.
                bool isWin = false;
                MapMonster mapMonster = gameModule.mapPositionMonsters[gamePlayer.adventurePlayer.Step];
                if (eventLog.Coin > 0 && items != null && items.Count > 0)
                {
                    isWin = true;
                }
                else if (eventLog.Coin < 0 && adventurePlayer.NowCoin != 0)
                {
                    isWin = false;
                }
                else
                {
                    PlayerBuff buff = gamePlayer.adventurePlayer.Buff.Find(x => x.Buff.Enum == (int)BuffEnum.Bothurt);
                    PlayerBuff buff2 = gamePlayer.adventurePlayer.Buff.Find(x => x.Buff.Enum == (int)BuffEnum.Unhurt);

                    if (buff2 != null)
                    {
                        isWin = false;
                    }
                    else if (buff != null)
                    {
                        isWin = true;
                    }
                    else
                    {
                        isWin = false;
                    }
                }
                // Win and loss differ only in which side attacks. The monster's animation callback
                // shows the drops and calls onComplete, while the player's own animation starts at
                // once.
                if (isWin)
                {
                    AudioPlusManager.Instance.PlaySfx("Audios/animal_bit");
                    mapMonster.DoHurt(() =>
                    {
                        if (items != null)
                        {
                            gamePlayer.ShowDropItems(items, gamePlayer.transform.TransformPoint(new Vector2(0, 1)));
                        }
                        onComplete?.Invoke();
                    });
                    gamePlayer.DoAttack();
                }
                else
                {
                    AudioPlusManager.Instance.PlaySfx("Audios/animal_bit");
                    mapMonster.DoAttack(() =>
                    {
                        if (items != null)
                        {
                            gamePlayer.ShowDropItems(items, gamePlayer.transform.TransformPoint(new Vector2(0, 1)));
                        }
                        onComplete?.Invoke();
                    });
                    gamePlayer.DoHurt();
                }
            }
            else
            {
                // The player's Step is advanced only in this branch; a fight tile keeps its step
                // even if the log carries one.
                OnPlayerEvent(gamePlayer, eff, gameModule, () =>
                {

                    if (eventLog.buffEventLogs.Count > 0)
                    {

                        for (int i = 0; i < eventLog.buffEventLogs.Count; i++)
                        {
                            var buffLog = eventLog.buffEventLogs[i];

                            PlayerBuff playerBuff = adventurePlayer.Buff.Find(x => x.Buff.Enum == buffLog.Enum);
                            if (playerBuff != null)
                            {
                                string c = gameModule.GetBuffEffectType(playerBuff);
                                // Buff visuals are keyed by effect type, so a buff with no type,
                                // or a type already shown on the player, adds nothing.
                                if (c == null || gamePlayer.buffEffects.ContainsKey(c))
                                {
                                    continue;
                                }
                                SingleMapEffect effect2 = gameModule.buffManger.GetEffect(c);
                                effect2.transform.gameObject.SetActive(true);
                                effect2.transform.SetParent(gamePlayer.transform);
                                effect2.transform.localScale = Vector3.one;
                                // The visual is parented to the player at unit scale, offset by
                                // -0.01 on local z.
                                effect2.transform.localPosition = new Vector3(0, 0, -0.01f);
                                gamePlayer.buffEffects[c] = effect2;
                            }
                        }
                    }
              
                    if (eventLog.Coin != 0 && items != null)
                    {
                       
                        // Drops appear from a point 100 units above the player in its local space,
                        // unlike the 1 unit used on fight tiles.
                        gamePlayer.ShowDropItems(items, gamePlayer.transform.TransformPoint(new Vector2(0, 100)));
                    }
                    if (eventLog.Step != 0)
                    {
                        AddMoveLog(gamePlayer, eventLog, gameModule);
                        // Step is added only after the move animation finishes, which lets
                        // AddMoveLog compute the destination from the old step.
                        gameModule.OnPlayerMove(eventLog.Step, () =>
                        {
                            gamePlayer.adventurePlayer.Step += eventLog.Step;
                            onComplete?.Invoke();
                        });
                    }
                    else
                    {
                        onComplete?.Invoke();
                    }
                });
            }

            if (eventLog.Coin != 0)


            {
                // When items are present, the coin change is the count of the coin item, or 0 if
                // there is none, so Coin 50 with only ore items changes no coins. Without items,
                // Coin is used as it is.
                int coins = eventLog.Coin;
                if (items != null && items.Count > 0)
                {

                    Item coin = items.Find(x => x.ItemFrom == ItemFromId.Currency && x.ItemID == (int)Currency.Coin);
                    if (coin != null)
                    {
                        coins = coin.ItemCount;
                    }
                    else
                    {
                        coins = 0;
                    }
                }

                if (eventLog.Coin != 0)
                {
                    // A plus indicator appears when Coin exceeds BaseCoin times Round in either
                    // direction. With BaseCoin 10 and Round 3, Coin 31 shows the gain and -31 the
                    // loss, while 30 or -30 shows nothing.
                    if (eventLog.Coin > gameModule.roomInfo.BaseCoin * eventLog.Round)
                    {
                        gameModule.gamePlayer.ShowBuffPlus(true);
                    }
                    else if (eventLog.Coin < -gameModule.roomInfo.BaseCoin * eventLog.Round)
                    {
                        gameModule.gamePlayer.ShowBuffPlus(false);
                    }
                }
                if (coins != 0)
                {
                    gamePlayer.ShowCoinChange(coins, coins > 0);
                }
                // The cached Player and the adventure player both take the change and are floored
                // at 0, so 20 coins minus 30 leaves 0.
                Player player = CacheManager.GetData<Player>();
                player.Coin += coins;
                if (player.Coin < 0)
                {
                    player.Coin = 0;
                }
                gamePlayer.adventurePlayer.Coin += coins;
                if (gamePlayer.adventurePlayer.Coin < 0)
                {
                    gamePlayer.adventurePlayer.Coin = 0;
                }
                gamePlayer.UpdateCoin();
            }

            // Buff icons are added for every logged buff the player currently holds, at a point 1
            // unit above it.
            if (eventLog.buffEventLogs.Count > 0)
            {

                for (int i = 0; i < eventLog.buffEventLogs.Count; i++)
                {
                    var buffLog = eventLog.buffEventLogs[i];

                    PlayerBuff playerBuff = adventurePlayer.Buff.Find(x => x.Buff.Enum == buffLog.Enum);
                    if (playerBuff != null)
                    {
                        Vector3 pos = gamePlayer.transform.TransformPoint(new Vector3(0, 1));
                        gamePlayer.AddBuffIcon(playerBuff, pos);
                    }
                }
            }
        }

    }
}
