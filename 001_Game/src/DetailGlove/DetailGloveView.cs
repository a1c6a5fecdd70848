/*
 * Shows an equipment detail panel for one player item card. The card's config row gives the name,
 * steal range and shield value, the card ID picks the icon, and the card's end time drives a
 * countdown. The countdown is a coroutine run on the time label's component and keeps rewriting
 * that label until the card expires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

//玩家的装备详情
namespace Game.DetailGlove
{
	public class DetailGloveView : UIView
	{

		private Image _sprite;
		private Text _labelName;
		private Text _labelTime;
		private Text _labelSteal;
		private Text _labelShield;
		public DetailGloveView(RectTransform transform) : base(transform)
		{
			_sprite = transform.Find("Content/Sprite").GetComponent<Image>();

			_labelName = transform.Find("Content/LabelName").GetComponent<Text>();
			_labelSteal = transform.Find("Content/Steal/LabelValue").GetComponent<Text>();
			_labelShield = transform.Find("Content/Shield/LabelValue").GetComponent<Text>();
			_labelTime = transform.Find("Content/Time/LabelValue").GetComponent<Text>();

			
		}

		public void SetData(PlayerItemCard playerItemCard)
		{
			ItemCardConfig IC = CacheManager.GetData<ItemCardConfig>();
			var ItemCard = IC.data.Find(x => x.CardID == playerItemCard.CardID);

			// Stops the countdown left by an earlier SetData, otherwise two coroutines would write
			// to the same label.
			_labelTime.StopAllCoroutines();
			
			_labelName.text = ItemCard.CardName;
			// Rates are fractions shown as percents: MinRate 0.25 and MaxRate 0.5 give "+25%~50%".
			// InjuryRadio is shown unscaled.
			_labelSteal.text = string.Format("+{0}%~{1}%", ItemCard.MinRate * 100, ItemCard.MaxRate * 100);
			_labelShield.text = string.Format("{0}%", ItemCard.InjuryRadio);

			long nowTime = DateTime.Now.Ticks;
			long expriedTime = playerItemCard.EndTime.Ticks;
			// A card that is already past its end time gets the expired text and no coroutine.
			if (nowTime >= expriedTime)
			{
				_labelTime.text = "已过期！";
			}
			else
			{
				_labelTime.StartCoroutine(UpdateTime(expriedTime));
			}

			Sprite BG = ResManager.Instance.Load<Sprite>(IconUtil.GetEquipIcon(playerItemCard.CardID));
			_sprite.sprite = BG;
		}
		private IEnumerator UpdateTime(long expriedTime)
		{
			while (true)
			{
				long nowTime = DateTime.Now.Ticks;
				long leftTime = expriedTime - nowTime;
				// Once the time runs out, the coroutine stops itself through the label's
				// StopAllCoroutines and leaves the expired text in place.
				if (leftTime < 0) 
				{
					_labelTime.StopAllCoroutines();
					_labelTime.text = "已过期！";
				}
				else
				{
					TimeSpan left = new TimeSpan(leftTime);
					var day = left.Days;
					// Beyond one day the days fold into the hour field, so 1 day 3 h 4 min 5 s
					// shows as "27:04:05". Under a day the format is hh:mm:ss.
					if(day > 0)
					{	
						var s = left.ToString(@"mm\:ss");
						int hour = day * 24 + left.Hours;
						_labelTime.text = string.Format("{0}:{1}", hour, s);
					}
					else
					{
						_labelTime.text = left.ToString(@"hh\:mm\:ss");
					}
				}
				// Refreshes about fifty times a second.
				yield return new WaitForSeconds(0.02f);
			}
		}

	}
}
