/*
 * Read-only seed detail popup: SetData writes a CropItem's growth time, gain range, seed price,
 * survival text and coin value into labels, and both the close and confirm buttons just hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Game.Common.UI;
using Game.Common.FarmConfigData;
using Game.Common;
namespace Game.Warehouse
{
	public class DetailSeedView : UIView
	{
		private Text _labelTime;
		private Text _labelGains;
		private Text _labelPrice;
		private Text _labelSurvive;
		private Text _labelWealth;
		public DetailSeedView(RectTransform transform) : base(transform)
		{
			_labelTime = this.transform.Find("Content/Time/LabelValue").GetComponent<Text>();
			_labelGains = this.transform.Find("Content/Gains/LabelValue").GetComponent<Text>();
			_labelPrice = this.transform.Find("Content/Coin/LabelValue").GetComponent<Text>();
			_labelSurvive = this.transform.Find("Content/Survive/LabelValue").GetComponent<Text>();
			_labelWealth = this.transform.Find("Content/Wealth/LabelValue").GetComponent<Text>();
			var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
			btnClose.onClick.AddListener(() =>
			{
				OnCloseClick();
			});

			var btnConfirm = this.transform.Find("Content/BtnConfirm").GetComponent<Button>();
			// Confirm takes no action beyond closing.
			btnConfirm.onClick.AddListener(() =>
			{
				OnCloseClick();
			});
		}

		/// <summary>
		/// Fields are written with no unit or rounding format, so each label shows the value's
		/// default string.
		/// </summary>
		public void SetData(CropItem data)
		{
			_labelTime.text = string.Format("{0}", data.Growth);
			// Gains read as a range: MinGains 2 and MaxGains 5 give 2-5.
			_labelGains.text = string.Format("{0}-{1}", data.MinGains, data.MaxGains);
			_labelPrice.text = string.Format("{0}", data.SeedCoin);
			_labelSurvive.text = string.Format("{0}", data.RateText);
			_labelWealth.text = string.Format("{0}", data.Coin);
		}
		private void OnCloseClick()
		{
			Hide();
		}
	}
}
