/*
 * Win popup that shows the earned experience, coins and the winner's icon. Its quit button
 * forwards to the presenter's OnOverCloseClick when a presenter is set. The setters write straight
 * into widgets found in OnBind, so they must be called after binding.
 */
using Game.Common.UI;
using Framework.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Game.IslandGame
{
    public class GameWinView : BaseView
    {
        private IIslandGamePresenter _presenter;
        private Image _spriteIcon;
        private Button _btnQuit;
        private Text _labelExp;
        private Text _labelCoin;

        protected override void OnBind()
        {


            _btnQuit = transform.Find("BtnQuit").GetComponent<Button>();
            _btnQuit.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnOverCloseClick();
                }
            });
            _spriteIcon = transform.Find("Head/Sprite").GetComponent<Image>();
            _labelExp = transform.Find("LabelExp").GetComponent<Text>();
            _labelCoin = transform.Find("LabelCoin").GetComponent<Text>();
        }

        public void SetPresenter(IIslandGamePresenter presenter)
        {
            _presenter = presenter;
        }

        public void SetExp(int exp)
        {
            _labelExp.text = exp.ToString();
        }

        public void SetCoin(int coin)
        {
            _labelCoin.text = coin.ToString();
        }

        /// <summary>
        /// icon is passed unchanged as the ResManager resource path, whereas the dice icons build
        /// their path from a fixed folder.
        /// </summary>
        public void SetWinner(string icon)
        {
            var sprite = Manager<ResManager>.Instance.Load<Sprite>(icon);
            _spriteIcon.sprite = sprite;
        }


    }
}
