/*
 * Shows a red packet's details and whether it can be opened. SetData joins the item with its
 * treasure config entry, the unlock entry for the player's VIP tier and the number of key items
 * held. It then enables the open button only when enough keys are held. Clicking open hands the
 * stored item to onOpenRedpacket; the view itself consumes nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Game.Common.UI;
using Framework.Core;
using Game.Common.FarmConfigData;
using Game.Common;
using FarmData = Game.Common.FarmData;
namespace Game.Warehouse
{
	public class DetailRedpacketView : UIView
	{
		/// <summary>
		/// Set by the owner; with none set, open clicks do nothing.
		/// </summary>
		public Action<Item> onOpenRedpacket;
		private Text _labelDes;
		private Image _sprite;
		private Text _labelCount;
		private Text _labelLevel;
		private Text _labelName;
		private Text _labelScissorsCount;
		private Image _spriteScissors;
		private Text _labelOpenLimit;
		private Text _labelCostText;
		/// <summary>
		/// Kept from the last SetData for the open callback.
		/// </summary>
		private Item _data;
		private Button _btnOpen;

		public DetailRedpacketView(RectTransform transform) : base(transform)
		{
			var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
			btnClose.onClick.AddListener(() =>
			{
				OnCloseClick();
			});

			_btnOpen = this.transform.Find("Content/Root/BtnOpen").GetComponent<Button>();
			_btnOpen.onClick.AddListener(() =>
			{
				OnOpenClick();
			});

			_labelDes = this.transform.Find("Content/Root/LabelDes").GetComponent<Text>();
			_sprite = this.transform.Find("Content/Root/Item/Sprite").GetComponent<Image>();
			_labelLevel = this.transform.Find("Content/Root/Item/LabelLevel").GetComponent<Text>();
			_labelCount = this.transform.Find("Content/Root/LabelCount").GetComponent<Text>();
			_labelName = this.transform.Find("Content/Root/LabelName").GetComponent<Text>();
			_labelScissorsCount = this.transform.Find("Content/Root/LabelCostCount").GetComponent<Text>();
			_spriteScissors = this.transform.Find("Content/Root/Sprite").GetComponent<Image>();
			_labelOpenLimit = this.transform.Find("Content/Root/LabelOpenLimit").GetComponent<Text>();
			_labelCostText = this.transform.Find("Content/Root/LabelCostText").GetComponent<Text>();
		}
		public void SetData(Item data)
		{
			_data = data;
			var player = CacheManager.GetData<FarmData.Player>();
			TreasureConfig config = CacheManager.GetData<TreasureConfig>();
			// The config entry is matched by TreasureID == ItemID; the item ID also serves as the
			// level shown.
			TreasureItem item = config.data.Find(x => x.TreasureID == data.ItemID);
			_labelDes.text = item.Description;
			_labelLevel.text = string.Format("{0}级", data.ItemID);
			_labelCount.text = data.ItemCount.ToString();
			_labelName.text = item.TreasureName;
			_labelCostText.text = string.Format("开启{0}级红包需要消耗", data.ItemID);
			TreasureUnlockConfig p_config = CacheManager.GetData<TreasureUnlockConfig>();
			// Matched by the VipLevel field, not by list position.
			TreasureUnlockItem p_item = p_config.data.Find(x => x.VipLevel == player.VipLevel);
			// Shows today's opened count over the tier's daily cap, e.g. 2/5.
			_labelOpenLimit.text = string.Format("今日开启{0}/{1}", player.RedpacketOpenCount, p_item.UnlockMax);
			Item g_item = PlayerInfo.GetItem(8, item.KeyID);
			// Not holding the key item counts as 0.
			int hasCount = g_item != null ? g_item.ItemCount : 0;
			_labelScissorsCount.text = string.Format("{0}/{1}", hasCount, item.KeyCount);

			var sciName = IconUtil.GetScissorIcon(item.KeyID);
			var sic = Manager<ResManager>.Instance.Load<Sprite>(sciName);
			_spriteScissors.sprite = sic;
			var iconName = IconUtil.GetRedpacketIcon(item.TreasureID);
			var icon = Manager<ResManager>.Instance.Load<Sprite>(iconName);
			_sprite.sprite = icon;
			// Enabled exactly when hasCount >= KeyCount: holding 2 of 3 keys disables it, and 3 of
			// 3 enables it.
			if (hasCount < item.KeyCount)
			{
				_btnOpen.interactable = false;
			}
			else
			{
				_btnOpen.interactable = true;
			}
		}
		/// <summary>
		/// Passes the item as last set; opening, counting and refreshing are left to the callback.
		/// </summary>
		private void OnOpenClick()
		{
			if (onOpenRedpacket != null)
			{
				onOpenRedpacket(_data);
			}
		}
		private void OnCloseClick()
		{
			Hide();
		}
	}
}
