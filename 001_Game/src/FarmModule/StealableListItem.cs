/*
 * Displays one list row for a StealableItem: OnBind caches the name and level labels, the head
 * image and the steal button by child path, and UpdateData fills them from the item and keeps it
 * in _data.
 */
using UnityEngine;
using Game.Common.UI;
using UnityEngine.UI;
using Game.Common.FarmData;
using Game.Common;
using Game.Common.FarmConfigData;
using Framework.Core;

namespace Game.FarmModule
{
	public class StealableListItem : UIListElement
	{
		private Text _labelName;
		private Text _labelLevel;
		private Image _spriteHead;
		private StealableItem _data;

		public Button btnSteal;
		#region UI
		public void UpdateData(StealableItem data)
		{
			_data = data;
			_labelName.text = data.NickName;
			_labelLevel.text = data.Level.ToString();

			// The head image shows the crop icon for CropNo, loaded through ResManager, rather
			// than a portrait.
			var sprite = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.GetCropIcon(data.CropNo));
			_spriteHead.sprite = sprite;
		}
		#endregion

		protected override void OnBind()
		{
			_labelName = transform.Find("LabelName").GetComponent<Text>();
			_labelLevel = transform.Find("LabelLevel").GetComponent<Text>();
			_spriteHead = transform.Find("Sprite").GetComponent<Image>();
			btnSteal = transform.Find("BtnSteal").GetComponent<Button>();
		}
	}
}
