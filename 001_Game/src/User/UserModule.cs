/*
 * Presenter for the player profile panel. Loading creates the view, binds itself as the view's
 * presenter, and wires press-and-hold on the dog icon so a DetailDog module shows the cached farm
 * dog while held and closes on release. Each open fills the view from cached Player, LevelConfig,
 * VipConfig and Farm data. It then asks the server for the recharge total and ranks it against
 * thresholds from game parameters to set the cat level and the wealth cap. Clicks from the view
 * come back through the IUserPresenter methods, which open other modules, save the intro text or
 * post a toast.
 */
using System;
using System.Collections.Generic;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Networking;

namespace Game.User
{
    public class UserModule : Module,IUserPresenter
    {
        UserView _userView;

        public UserModule()
        {

        }

        public override void OnLoad(Bundle bundle)
        {
            RectTransform rectUser = Manager<ViewManager>.Instance.LoadViewEntity("UserView");
            _userView = new UserView(rectUser);
            _userView.BindPresenter(this);

            _userView.pointerDownUpDogAdapter.onPointerDown = (data)=>{
                Farm farm = CacheManager.GetData<Farm>();
                Bundle dogBundle = new Bundle();
                dogBundle.objectDict["Dog"] = farm.Dog;
                dogBundle.objectDict["DogExpried"] = farm.DogExpried;
                dogBundle.objectDict["Used"] = true;
                Module.OpenModule("DetailDog", dogBundle);
            };
            _userView.pointerDownUpDogAdapter.onPointerUp = (data)=>{
                Module.CloseModule("DetailDog",null);
            };
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("UserView");
        }

        public override void OnOpen(Bundle bundle)
        {
            _userView.Show(AnimationShowType.SCALE,0.35f,DG.Tweening.Ease.OutBack,0);
            var player = CacheManager.GetData<Player>();
            if (player != null)
            {
                _userView.SetName(player.NickName);
                _userView.SetId(player.PlayerID);
                _userView.SetLevel(player.Level);
                _userView.SetSign(player.Intro);
                var data = CacheManager.GetData<LevelConfig>();
                var vipData = CacheManager.GetData<VipConfig>();
                if (data != null)
                {
                    // The level table is indexed directly by the player's level, so it needs an
                    // entry at that index.
                    _userView.SetExp(player.Exp, data.data[player.Level].Exp);
                }
            
                if (vipData != null)
                {
                    // The wealth cap first comes from the player's VIP level; SetCat may then
                    // overwrite it with the cap for the recharge rank.
                    _userView.SetWealth(player.WinGains, vipData.data[player.VipLevel].VipWinGains);
                }

                SetVipSpriteFrame(player.VipLevel);
                FarmTool.LoadHeadIcon(player.Avatar, (sprite)=>{
                    _userView.SetIcon(sprite);
                });

                // A recharge total cached from an earlier open is shown at once, and the request
                // below refreshes it.
                if(player.RechargeMoneyGet)
                {
                    SetCat(player.RechargeMoney);
                }
                GetRechargeReq req = new GetRechargeReq();
                FarmHttp.PostData<GetRechargeResp>(FarmUrl.GetRecharge, req, (err,getRechargeResp)=>{
                    // On error the cached value stays, and nothing is reported to the user.
                    if(err != null)
                    {
                        return;
                    }
                    // Marks the cache so that the next open can show this total before its own
                    // request returns.
                    player.RechargeMoneyGet = true;
                    player.RechargeMoney = getRechargeResp.Money;
                    SetCat(player.RechargeMoney);
                }, _userView);

            }

            Farm farmCache = CacheManager.GetData<Farm>();
            // The farm cache is read outside the player check, so it must be present on every
            // open.
            _userView.SetDog(farmCache.Dog);
            InitGlove();
        }

        public override void OnClose(Bundle bundle)
        {
            _userView.Hide();
        }

        /// <summary>
        /// Parses the comma-separated "RechargeReward" parameter into ascending thresholds, finds
        /// the band holding catValue, and uses that band's level to pick the VipConfig row for the
        /// wealth cap.
        /// </summary>
        void SetCat(int catValue)
        {
            var data = CacheManager.GetData<GameParamConfig>();
            // Find returns null when the parameter is missing, and int.Parse throws on any entry
            // that is not a number.
            string catRewardString = data.data.Find(x=> x.ParamName == "RechargeReward").ParamValue;
            string[] arr = catRewardString.Split(',');
            int[] catReward = new int[arr.Length];
            for(int i =0;i< catReward.Length;i++)
            {
                int v = int.Parse(arr[i]);
                catReward[i] = v;
            }
           
            int vipLevel = 0;
            // Worked example with thresholds 0,100,500: a value of 50 gives level 0, shown as
            // 50/100. A value of 300 matches the second band and gives level 1, shown as 300/500.
            // A value of 600 matches no band, and on the last pass gets level 2, shown as 600/500.
            for (int i = 0; i < catReward.Length-1; i++)
            {
                int minLevel = catReward[i];
                int maxLevel = catReward[i+1];
                
                // Values below the first upper bound are level 0, even when they are under the
                // first threshold.
                if(i == 0 && catValue < maxLevel)
                {
                    _userView.SetCat(vipLevel,catValue,maxLevel);
                    break;
                }
                if (catValue >= minLevel && catValue < maxLevel)
                {
                    vipLevel = i;
                    _userView.SetCat(vipLevel,catValue, maxLevel);
                    break;
                }
                // On the last pair, a value at or above the top threshold takes the highest level,
                // with the top threshold as its total.
                if(i== catReward.Length-2)
                {
                    vipLevel = i+1;
                    _userView.SetCat(vipLevel, catValue, maxLevel);                  
                }
            }
            var playerData = CacheManager.GetData<Player>();
            var vipData = CacheManager.GetData<VipConfig>();
            if (vipData != null)
            {
                // This cap replaces the one set in OnOpen from player.VipLevel.
                _userView.SetWealth(playerData.WinGains, vipData.data[vipLevel].VipWinGains);
            }
        }

        void InitGlove()
        {
            UpdateGlove();    
        }

        /// <summary>
        /// Reads the cards cached under "PlayerItemCards" and shows the one with Used == 1. If
        /// several match, the last in list order wins; if none match, 0 is passed and the glove is
        /// hidden. Nothing changes when the list is absent.
        /// </summary>
        public void UpdateGlove()
        {
            List<PlayerItemCard> cards = CacheManager.GetData<List<PlayerItemCard>>("PlayerItemCards");
            if(cards != null)
            {
                PlayerItemCard card = null;
                for(int i =0;i< cards.Count;i++)
                {
                    PlayerItemCard itemCard = cards[i];
                    if(itemCard.Used == 1)
                    {
                        card = itemCard;
                    }
                }
                _userView.SetGlove(card!=null? card.CardID:0);
            }            
        }

        void SetVipSpriteFrame(int vip)
        {
            // Builds a resource path from the VIP level, for example level 3 loads
            // Textures/IconVip/VIP3.
            var file = string.Format("Textures/IconVip/VIP{0}", vip);
            var sprite = ResManager.Instance.Load<Sprite>(file);
            _userView.SetVip(sprite);
        }

        public void OnCloseClick()
        {
            
            // The module closes only in the completion callback, after the scale-out animation has
            // finished.
            _userView.Hide(AnimationHideType.SCALE, 0.35f, DG.Tweening.Ease.InBack,0,()=>{
                Module.CloseModule("User");
            });
        }

        public void OnRealConfirmClick()
        {
            Module.OpenModule("RealConfirm");
        }

        public void OnShareClick()
        {
            // The profile closes before Share opens.
            Module.CloseModule("User");
            Module.OpenModule("Share");
        }
        
        public void OnVipClick()
        {
            Module.OpenModule("Vip");
        }

        public void OnEditSignChange(string sign)
        {            
            var player = CacheManager.GetData<Player>();
            if(player != null)
            {
                // No request is sent when the text is unchanged or no player is cached.
                if(player.Intro == sign)                
                {
                    return;
                }
            }else
            {
                return;
            }

            string url = FarmUrl.SetIntro;
            SetIntroReq req = new SetIntroReq(){ Intro = sign };
            FarmHttp.PostData<SetIntroResp>(url, req, (err, respData)=>{
                if(err != null)
                {
                    Debug.Log(err);
                    return;
                }
                if(respData !=null && respData.ErrorCode == ErrorCode.Success)
                {
                    Debug.Log("修改成功");
                    // The cached intro changes only after the server reports success, so a failed
                    // save keeps the old value for the next comparison.
                    player.Intro = sign;
                }else
                {
                    FarmHttp.ShowError(respData);
                }
            },null,true);
        }

        
        public void OnLevelUpClick()
        {
            Bundle bundle = new Bundle();
            bundle.StringValue = "财富值已达上限，请升级招财猫等级";
            // Posting "Toast" reaches the Toast module's router, which shows this message for
            // three seconds.
            EventManager.Post("Toast",bundle);                     
        }
    }
}
