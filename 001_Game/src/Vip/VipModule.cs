/*
 * Drives the VIP screen: a progress bar toward the player's next tier and a gift panel for one
 * browsed tier, both filled from cached config and player data. _currentVipLevel is the shared
 * state. OnOpen sets it to the player's tier, the arrow handlers step it by one within the
 * config's bounds, and each change ends in InitCurrentVipLevel, which rereads the caches. A config
 * that is not cached yet is only requested, so the screen stays partly filled.
 */
using System;
using System.Linq;
using UnityEngine;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using FarmData = Game.Common.FarmData;

namespace Game.Vip
{
	public class VipModule : Module, IVipPresenter
	{
		/// <summary>
		/// The browsed tier, kept between 0 and the VIP config's last index.
		/// </summary>
		private int _currentVipLevel;

		private VipView _view;

		public VipModule()
		{
		}

		public override void OnLoad(Bundle bundle)
		{
			RectTransform transform = Manager<ViewManager>.Instance.LoadViewEntity("VipView");
			_view = new VipView(transform);
			_view.BindPresenter(this);
		}

		public override void OnUnload(Bundle bundle)
		{
			Manager<ViewManager>.Instance.UnloadViewEntity("VipView");
		}

		public override void OnOpen(Bundle bundle)
		{
			_view.Show();
			VipConfig vipConfig = CacheManager.GetData<VipConfig>();
			// The config is only requested here; vipConfig stays null, so nothing is filled on
			// this open.
			if (vipConfig == null)
			{
				FarmConfigManager.GetConfig<VipConfig>(FarmConfigUrl.VipLevel);
			}
			var player = CacheManager.GetData<FarmData.Player>();

			if (player != null && vipConfig != null)
			{
				if (player.VipLevel == vipConfig.data.Count - 1)
				{
					int currentLevel = player.VipLevel;
					VipItem item = vipConfig.data[currentLevel];
					_currentVipLevel = player.VipLevel;
					_view.SetVipLevel(true, currentLevel, player.VIPExp, item.VIPExp);
				}
				else
				{
					// nextLevel - 1 is the player's own tier: at VIP2 the label reads VIP3 and the
					// goal is data[2].VIPExp.
					int nextLevel = player.VipLevel + 1;
					VipItem item = vipConfig.data[nextLevel - 1];
					// Browsing starts on the player's own tier on both branches.
					_currentVipLevel = player.VipLevel;
					_view.SetVipLevel(false, nextLevel, player.VIPExp, item.VIPExp);
				}
				InitCurrentVipLevel();
			}
		}

		public override void OnClose(Bundle bundle)
		{
			_view.Hide();
		}

		/// <summary>
		/// The first matching entry wins; tier 0 or no match gives 0, which hides the land line.
		/// </summary>
		int GetVipFarmLandUnlockCount(int vipLevel)
		{
			if (vipLevel == 0)
			{
				return 0;
			}
			FarmUnlockConfig config = CacheManager.GetData<FarmUnlockConfig>();
			if (config != null)
			{
				foreach (var item in config.data)
				{
					if (item.VIPLevel == vipLevel)
					{
						return item.LandNo;
					}
				}
				return 0;
			}
			// The config is requested only; this returns 0 until a later refresh.
			FarmConfigManager.GetConfig<FarmUnlockConfig>(FarmConfigUrl.FarmUnlock);
			return 0;
		}

		void InitCurrentVipLevel()
		{
			var data = CacheManager.GetData<VipConfig>();
			_view.SetCurrentVipLevel(_currentVipLevel, 0, data.data.Count - 1);
			TreasureUnlockConfig treasure = CacheManager.GetData<TreasureUnlockConfig>();
			if (treasure != null)
			{
				// Both configs are indexed by position, so entry N must describe tier N.
				TreasureUnlockItem treasureItem = treasure.data[_currentVipLevel];
				var vipItem = data.data[_currentVipLevel];
				_view.SetCurrentVipDes0(vipItem.VipWinGains);
				var redpacketLevel = treasureItem.TreasureIDs[0];
				if (treasureItem.TreasureIDs.Count >= 2)
				{
					redpacketLevel = treasureItem.TreasureIDs[1];
				}
				_view.SetCurrentVipDes1(redpacketLevel, treasureItem.TreasureMax);// 开启红包券等级
				// Tier 1 shows a daily limit plus a fixed 3 in one line, tier 0 the permanent
				// wording, and tiers 2 and up the daily wording.
				if (_currentVipLevel == 0 || _currentVipLevel == 1)
				{
					if (_currentVipLevel == 1)
					{
						_view.SetCurrentVip3Des2(treasureItem.UnlockMax, 3);  // 每日开启限制VIP1
					}
					else
					{
						_view.SetCurrentVipDes2(false, treasureItem.UnlockMax);// 每日开启限制
					}
				}
				else
				{
					_view.SetCurrentVipDes2(true, treasureItem.UnlockMax);// 每日开启限制
				}
				_view.SetCurrentVipDes3(GetVipFarmLandUnlockCount(_currentVipLevel));// 解锁土地
				var missions = CacheManager.GetData<MissionConfig>()?.data;
				// The dog comes from the mission with QuestID tier + 100 (VIP3 reads 103), or dog
				// 1 if there is none; the icon list starts at index 0.
				var mission = missions?.Find(x => x.QuestID == _currentVipLevel + 100);
				var dogId = (mission == null) ? 1 : mission.RewardItems[0].ItemID;
				var dogIcon = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.dogIcons[dogId - 1]);

				_view.SetCurrentVipGiftDog(dogIcon);

				// The red packet gift shows the tier's highest treasure ID.
				var redpacketId = treasureItem.TreasureIDs.Max();

				var redpacketIcon = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.GetRedPacketIcons(redpacketId));
				_view.SetCurrentVipGiftRedpacket(redpacketIcon);
			}


		}
		public void OnCloseClick()
		{
			// CloseModule runs only after the hide finishes.
			_view.Hide(

				onComplete: () =>
				{
					CloseModule("Vip");
				}

			);
		}
		public void OnPreLevelClick()
		{
			var vipConfig = CacheManager.GetData<VipConfig>();
			if (vipConfig == null)
			{
				FarmConfigManager.GetConfig<VipConfig>(FarmConfigUrl.VipLevel);
				return;
			}
			if (_currentVipLevel == 0)
			{
				return;
			}
			// The progress bar below still follows the player's own tier, not the browsed one.
			_currentVipLevel--;
			var player = CacheManager.GetData<FarmData.Player>();
			if (player.VipLevel == vipConfig.data.Count - 1)
			{
				int currentLevel = player.VipLevel;
				VipItem item = vipConfig.data[currentLevel];
				_view.SetVipLevel(true, currentLevel, player.VIPExp, item.VIPExp);
			}
			else
			{
				// With the player at VIP1, six entries and VIP4 browsed: max(4, 2) = 4, under the
				// cap of 5, so data[3].VIPExp is the goal.
				int nextLevel = Math.Max(_currentVipLevel, player.VipLevel + 1);
				nextLevel = Math.Min(nextLevel, vipConfig.data.Count - 1);
				VipItem item = vipConfig.data[nextLevel - 1];
				_view.SetVipLevel(false, nextLevel, player.VIPExp, item.VIPExp);
			}
			InitCurrentVipLevel();
		}
		public void OnNextLevelClick()
		{
			var vipConfig = CacheManager.GetData<VipConfig>();
			if (vipConfig == null)
			{
				FarmConfigManager.GetConfig<VipConfig>(FarmConfigUrl.VipLevel);
				return;
			}
			if (_currentVipLevel == vipConfig.data.Count - 1)
			{
				return;
			}

			_currentVipLevel++;
			var player = CacheManager.GetData<FarmData.Player>();
			if (player.VipLevel == vipConfig.data.Count - 1)
			{
				int currentLevel = player.VipLevel;
				VipItem item = vipConfig.data[currentLevel];
				_view.SetVipLevel(true, currentLevel, player.VIPExp, item.VIPExp);
			}
			else
			{
				int nextLevel = Math.Max(_currentVipLevel, player.VipLevel + 1);
				nextLevel = Math.Min(nextLevel, vipConfig.data.Count - 1);
				VipItem item = vipConfig.data[nextLevel - 1];
				_view.SetVipLevel(false, nextLevel, player.VIPExp, item.VIPExp);
			}
			InitCurrentVipLevel();
		}
		public void OnRechargeClick()
		{
			// Closes this screen, then opens Shop with a string bundle.
			CloseModule("Vip");
			var bundle = new Bundle();
			bundle.StringValue = "redStone";
			OpenModule("Shop", bundle);
		}
	}
}
