/*
 * Binds the lose popup's close and quit buttons; both call the presenter's OnOverCloseClick, and
 * SetFinalEnd decides which one is shown.
 */
using Framework.Core;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.IslandSingleGame
{
    public class SingleGameLoseView: BaseView
    {
        /// <summary>
        /// Set by SetPresenter; button clicks are ignored while it is null.
        /// </summary>
        private IIslandSingleGamePresenter _presenter;
        private Button _btnClose;
        private Button _btnQuit;

        public SingleGameLoseView() { 
        }

        protected override void OnBind()
        {
            _btnClose = transform.Find("BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(()=> {
                if(_presenter!= null) {
                    _presenter.OnOverCloseClick();
                }
            });

            _btnQuit = transform.Find("BtnQuit").GetComponent<Button>();
            _btnQuit.onClick.AddListener(()=> {
                if (_presenter != null)
                {
                    _presenter.OnOverCloseClick();
                }
            });
        }

        public void SetPresenter(IIslandSingleGamePresenter presenter) { 
            _presenter = presenter;
        }

        /// <summary>
        /// Shows exactly one of the two buttons: close when finalEnd is true, quit otherwise.
        /// </summary>
        public void SetFinalEnd(bool finalEnd) {
            _btnClose.gameObject.SetActive(finalEnd);
            _btnQuit.gameObject.SetActive(!finalEnd);
        }
    }
}
