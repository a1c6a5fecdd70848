/*
 * One row of the match list, showing a livestock entry's icon, name and weight. OnBind finds the
 * child widgets once, and updateData fills them from a LiveStock, looking up the display name in
 * AnimalConfig by AnimalNo. btnCancel is public so the owning list can attach its own handler.
 */
using Framework.Core;
using Framework.Core.UI;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using Microsoft.AspNetCore.SignalR.Client;
using Spine;
using Spine.Unity;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Game.Arena
{
    public class MatchListItem : UIListElement
    {
        public UnityEngine.UI.Button btnCancel;
        private UnityEngine.UI.Image _sprite;
        private UnityEngine.UI.Text _labelWeight;
        private UnityEngine.UI.Text _labelName;
        private LiveStock _data;
        private IArenaPresenter presenter;

        public MatchListItem()
        {
        }

        /// <summary>
        /// OnBind must have run first, or the widget fields are still null.
        /// </summary>
        public void updateData(LiveStock data)
        {
            _data = data;

            _labelWeight.text = string.Format("{0}斤", _data.Weight);

            AnimalConfig conifg = CacheManager.GetData<AnimalConfig>();
            // Find returns null when no config entry has this AnimalNo, and reading AnimalName
            // then throws.
            var animalItem = conifg.data.Find((x) => x.AnimalNo == data.AnimalNo);
            _labelName.text = animalItem.AnimalName;

            // The list row uses IconUtil.GetAnimalIcon, a different icon from the adoption icon
            // used in the handbook.
            var path = IconUtil.GetAnimalIcon(data.AnimalNo);

            Sprite wanted = Manager<ResManager>.Instance.Load<Sprite>(path);
            _sprite.sprite = wanted;
            _sprite.SetNativeSize();
        }


        protected override void OnBind()
        {
            this.btnCancel = this.transform.Find("BtnCancel").GetComponent<UnityEngine.UI.Button>();
            this._sprite = this.transform.Find("Sprite").GetComponent<UnityEngine.UI.Image>();
            this._labelWeight = this.transform.Find("LabelWeight").GetComponent<UnityEngine.UI.Text>();
            this._labelName = this.transform.Find("LabelName").GetComponent<UnityEngine.UI.Text>();
        }
    }
}
