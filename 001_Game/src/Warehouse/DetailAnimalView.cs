/*
 * Shows an animal's description and icon in a detail popup; SetData fills it from an AnimalItem
 * and the close button hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Game.Common.UI;
using Framework.Core;
using Game.Common.FarmConfigData;
using Game.Common;
namespace Game.Warehouse
{
	public class DetailAnimalView : UIView
	{

		private Text _labelDes;
		private Image _sprite;

		public DetailAnimalView(RectTransform transform) : base(transform)
		{
			_labelDes = this.transform.Find("Content/LabelDes").GetComponent<Text>();
			_sprite = this.transform.Find("Content/Item/Sprite").GetComponent<Image>();
			var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
			btnClose.onClick.AddListener(() =>
			{
				// Hides only; nothing else is notified.
				OnCloseClick();
			});
		}

		public void SetData(AnimalItem data)
		{
			_labelDes.text = data.Description;
			// The icon is looked up by AnimalNo through IconUtil and loaded via ResManager.
			var iconName = IconUtil.GetAnimalIcon(data.AnimalNo);
			var animalIcon = Manager<ResManager>.Instance.Load<Sprite>(iconName);
			_sprite.sprite = animalIcon;
		}
		private void OnCloseClick()
		{
			Hide();
		}
	}
}
