/*
 * Binds the VIP screen's widgets, found by path under the root transform, and turns values from an
 * IVipPresenter into text, slider, icon and visibility changes. Button clicks forward to the
 * presenter, which stays null until BindPresenter runs, so earlier clicks reach no presenter. The
 * view holds no game data; each setter writes only from its arguments and the templates below.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Game.Common.UI;
using Framework.Core;

namespace Game.Vip
{
	public class VipView : UIView
	{
		private IVipPresenter presenter;

		/// <summary>
		/// The Des setters below choose among these templates; each placeholder sits inside a color
		/// tag so the values stand out.
		/// </summary>
		private string _stringDescription0 = "财富值上限为  <color=red>{0}</color>。";
		private string _stringDescription1 = "可获得<color=yellow>{0}</color>级红包, 仓库红包上限为<color=yellow>{1}</color>个。";
		private string _stringDescription2Everyday = "每日可开启 <color=yellow>{0}</color>个红包。";
		private string _stringDescription2 = "永久开启<color=yellow>{0}</color>个红包。";
		private string _stringDescription3 = "可解锁第<color=yellow>{0}</color>块土地。";

		private Text _labelRechargeNext;
		private Text _labelVipLevelNext;
		private Text _labelVipExp;
		private Text _labelVipExpMax;
		private Slider _sliderVipProgress;


		private Text _labelVipLevelCurrent;
		private Button _btnPreLevel;
		private Button _btnNextLevel;
		private Text _labelDes0;
		private Text _labelDes1;
		private Text _labelDes2;
		private Text _labelDes3;
		private Image _spriteDog;
		private Image _spriteRedpacket;
		private GameObject _objVipLevelMax;
		private GameObject _objVipLevelNext;


		public VipView(RectTransform transform) : base(transform)
		{
			var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
			// The effect event is posted on every close click, whether or not a presenter is
			// bound.
			btnClose.onClick.AddListener(() =>
			{
				if (presenter != null)
				{
					presenter.OnCloseClick();
				}
				var bundle = new Bundle();
				bundle.IntValue = 1;
				EventManager.Post("change.effect", bundle);
			});

			var btnRecharge = this.transform.Find("Content/BtnRecharge").GetComponent<Button>();
			btnRecharge.onClick.AddListener(() =>
			{
				if (presenter != null)
				{
					presenter.OnRechargeClick();
				}
			});

			_btnPreLevel = this.transform.Find("Content/BtnLeft").GetComponent<Button>();
			_btnPreLevel.onClick.AddListener(() =>
			{
				if (presenter != null)
				{
					presenter.OnPreLevelClick();
				}
			});

			_btnNextLevel = this.transform.Find("Content/BtnRight").GetComponent<Button>();
			_btnNextLevel.onClick.AddListener(() =>
			{
				if (presenter != null)
				{
					presenter.OnNextLevelClick();
				}
			});
			// Paths must match the prefab; Find returns null on a miss and the GetComponent call
			// then throws.
			_objVipLevelNext = this.transform.Find("Content/RechargeNext").gameObject;
			_objVipLevelMax = this.transform.Find("Content/MaxVipLevelText").gameObject;
			_labelRechargeNext = this.transform.Find("Content/RechargeNext/LabelRechargeNext").GetComponent<Text>();
			_labelVipLevelNext = this.transform.Find("Content/LabelVip").GetComponent<Text>();
			_labelVipExp = this.transform.Find("Content/VipProgress/LabelValue").GetComponent<Text>();
			_labelVipExpMax = this.transform.Find("Content/VipProgress/LabelMaxValue").GetComponent<Text>();
			_sliderVipProgress = this.transform.Find("Content/VipProgress").GetComponent<Slider>();

			_labelVipLevelCurrent = this.transform.Find("Content/VipTitle/LabelVip").GetComponent<Text>();// 当vip等级
			_labelDes0 = this.transform.Find("Content/Description0/LabelValue").GetComponent<Text>();// 财富上限
			_labelDes1 = this.transform.Find("Content/Description1/LabelValue").GetComponent<Text>();// 解锁红包券等级/最大拥有数
			_labelDes2 = this.transform.Find("Content/Description2/LabelValue").GetComponent<Text>();// 每日开启/永久开启
			_labelDes3 = this.transform.Find("Content/Description3/LabelValue").GetComponent<Text>();// 解锁土地
			_spriteDog = this.transform.Find("Content/Gift0/Sprite").GetComponent<Image>();  // 狗粮图标
			_spriteRedpacket = this.transform.Find("Content/Gift1/Sprite").GetComponent<Image>();
		}
		public void BindPresenter(IVipPresenter presenter)
		{
			this.presenter = presenter;
		}
		/// <summary>
		/// isMax switches between the max-tier text and the recharge-to-next group. The shortfall
		/// is maxExp - exp and the slider fraction is exp / maxExp, so 300 of 1000 shows 700 and
		/// 0.3.
		/// </summary>
		public void SetVipLevel(bool isMax, int level, int exp, int maxExp)
		{
			_objVipLevelMax.SetActive(isMax);
			_objVipLevelNext.SetActive(!isMax);
			// The label shows the goal tier, which is the top tier itself once maxed.
			_labelVipLevelNext.text = string.Format("VIP{0}", level);
			_labelRechargeNext.text = (maxExp - exp).ToString();
			float value = (float)exp / (float)maxExp;
			_sliderVipProgress.value = value;
			_labelVipExp.text = exp.ToString();
			_labelVipExpMax.text = string.Format("/{0}", maxExp);
		}

		/// <summary>
		/// Each arrow hides when level equals its bound, so a single-entry config hides both.
		/// </summary>
		public void SetCurrentVipLevel(int level, int minLevel, int maxLevel)
		{
			_labelVipLevelCurrent.text = string.Format("VIP{0}礼包", level);
			_btnNextLevel.transform.gameObject.SetActive(level != maxLevel);
			_btnPreLevel.transform.gameObject.SetActive(level != minLevel);
		}
		public void SetCurrentVipDes0(float treasureMax)
		{
			// Format "0" rounds to a whole number, so 1234.6 shows as 1235.
			_labelDes0.text = string.Format(_stringDescription0, treasureMax.ToString("0"));
		}

		public void SetCurrentVipDes1(int redpacketLevel, int redpacketMaxCount)
		{
			_labelDes1.text = string.Format(_stringDescription1, redpacketLevel, redpacketMaxCount);
		}

		/// <summary>
		/// true picks the daily template, false the permanent one.
		/// </summary>
		public void SetCurrentVipDes2(bool isEveryday, int redpacketCount)
		{
			if (isEveryday)
			{
				_labelDes2.text = string.Format(_stringDescription2Everyday, redpacketCount);
			}
			else
			{
				_labelDes2.text = string.Format(_stringDescription2, redpacketCount);
			}
		}
		/// <summary>
		/// Builds one line: an inline daily clause with redpacketCount, then the permanent template
		/// with unlockMax.
		/// </summary>
		public void SetCurrentVip3Des2(int redpacketCount, int unlockMax)
		{
			_labelDes2.text = string.Format("每日可开启 <color=yellow>{0}</color>个红包，", redpacketCount) + string.Format(_stringDescription2, unlockMax);
		}
		/// <summary>
		/// 0 blanks the text and hides the whole row through the label's parent; any other count
		/// shows the row again, since the same row is reused across tiers.
		/// </summary>
		public void SetCurrentVipDes3(int unlockLandCount)
		{
			if (unlockLandCount == 0)
			{
				_labelDes3.text = string.Empty;
				_labelDes3.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				_labelDes3.text = string.Format(_stringDescription3, unlockLandCount);
				_labelDes3.transform.parent.gameObject.SetActive(true);
			}

		}
		/// <summary>
		/// SetNativeSize resizes the image to the sprite, so the icon's dimensions drive the
		/// layout.
		/// </summary>
		public void SetCurrentVipGiftDog(Sprite sprite)
		{
			_spriteDog.sprite = sprite;
			_spriteDog.SetNativeSize();
		}
		/// <summary>
		/// Same sizing as the dog icon.
		/// </summary>
		public void SetCurrentVipGiftRedpacket(Sprite sprite)
		{
			_spriteRedpacket.sprite = sprite;
			_spriteRedpacket.SetNativeSize();
		}
	}
}
