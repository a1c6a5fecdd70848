/*
 * Lose popup that forwards its three buttons to the island game presenter: close calls
 * OnOverCloseClick, quit calls OnCloseClick and look calls OnLookClick. Each handler checks for
 * null, so clicks before a presenter is set do nothing. The buttons are looked up in OnBind, so
 * SetFinalEnd must run after binding.
 */
using Game.Common.UI;
using Game.Common;
using Framework.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Game.IslandGame
{
    public class GameLoseView : BaseView
    {
        private IIslandGamePresenter _presenter;
        private Button _btnClose;
        private Button _btnQuit;
        private Button _btnLook;

        protected override void OnBind()
        {
            _btnClose = transform.Find("BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(()=>
            {
                if(_presenter != null)
                {
                    _presenter.OnOverCloseClick();
                }
            });
            _btnQuit = transform.Find("BtnQuit").GetComponent<Button>();
            _btnQuit.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnCloseClick();
                }
            });
            _btnLook = transform.Find("BtnLook").GetComponent<Button>();
            _btnLook.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnLookClick();
                }
            });
        }


        public void setPresenter(IIslandGamePresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// True shows only the close button. False hides it and shows quit and look instead, so
        /// only one of the two layouts is visible.
        /// </summary>
        public void SetFinalEnd(bool finalEnd)
        {
            _btnClose.gameObject.SetActive(finalEnd);
            _btnQuit.gameObject.SetActive(!finalEnd);
            _btnLook.gameObject.SetActive(!finalEnd);
        }

        /// <summary>
        /// Hides this popup before it notifies the presenter, whereas the look button's own handler
        /// only notifies.
        /// </summary>
        private void onLookClick()
        {
            Hide();
            if(_presenter != null)
            {
                _presenter.OnLookClick();
            }
        }       
    }
}
