/*
 * A settings dialog for choosing the arena list type from a toggle group. OK sends the active
 * toggle's index to the bound presenter and hides the dialog, while Close and Cancel only hide it.
 * Call SetType to preselect a toggle before the dialog is shown.
 */
using Framework.Core.UI;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using Microsoft.AspNetCore.SignalR.Client;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Arena
{
    public class ArenaSettingView : UIView
    {
        private IArenaPresenter presenter;

        private UIToggleGroup _toggleGroup;

        public ArenaSettingView(RectTransform transform): base(transform)
        {
            var _btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(() => { OnCloseClick(); });

            var _btnCancel = this.transform.Find("Content/BtnCancel").GetComponent<Button>();
            _btnCancel.onClick.AddListener(() => { OnCloseClick(); });

            var _btnOk = this.transform.Find("Content/BtnOk").GetComponent<Button>();
            _btnOk.onClick.AddListener(() => { OnOkClick(); });

            _toggleGroup = this.transform.Find("Content/ToggleGroup").GetComponent<UIToggleGroup>();
        }

        public void BindPresenter(IArenaPresenter presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>
        /// The index is passed straight to the toggle group, so it must follow the same numbering
        /// that GetActiveToggleIndex later returns to the presenter.
        /// </summary>
        public void SetType(int type)
        {
            _toggleGroup.SetToggleActive(type);
        }

        void OnOkClick()
        {
            // With no presenter bound, OK still closes the dialog but the choice is dropped.
            if (this.presenter != null)
            {
                presenter.OnListTypeChange(_toggleGroup.GetActiveToggleIndex());
            }

            this.Hide();
        }

        void OnCloseClick()
        {
            this.Hide();
        }
    }
}
