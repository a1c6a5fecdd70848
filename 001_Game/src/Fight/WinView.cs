/*
 * Shows the winner's avatar after a fight and passes clicks on the root button to the presenter
 * given in SetPresenter. Until a presenter is set, clicks do nothing.
 */
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using Game.Common;

namespace Game.Fight
{
    public class WinView : BaseView
    {
        IFightPresenter presenter;

        Image _spriteIcon;
        protected override void OnBind()
        {
            Button btnOverClose = this.transform.GetComponent<Button>();
            btnOverClose.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnOverCloseClick();
                }
            });
            _spriteIcon = transform.Find("Head/Image").GetComponent<Image>();
        }

        public void SetPresenter(IFightPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetWinner(Common.FarmData.Fighter fighter)
        {
            // The avatar sprite is replaced whenever the head-icon loader invokes the callback.
            FarmTool.LoadHeadIcon(fighter.Avatar, spriteFrame =>
            {
                _spriteIcon.sprite = spriteFrame;
            });
        }
    }
}
