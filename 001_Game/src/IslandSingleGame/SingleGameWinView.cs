/*
 * Fills in the end-of-game result panel for the single-player island game. OnBind finds each
 * widget by path once and sends quit and merchant button clicks to the presenter that SetPresenter
 * supplies; clicks before then do nothing. The remaining setters each update one part of the
 * panel: ore and red envelope counts and their layout, experience, the signed coin total, the hint
 * text, the winner icon and the remaining-time label.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using Game.Common;
using Game.Common.UI;
using Framework.Core;
using Game.Common.FarmConfigData;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UnityObject = UnityEngine.Object;

namespace Game.IslandSingleGame
{
    public class SingleGameWinView : BaseView
    {
        #region Fields

        #region UI变量
        //头像图标
        private Image _spriteIcon;
        //退出按钮
        private Button _btnQuit;
        //商人按钮
        public Button _btnShopMan;
        //经验值标签
        private Text _labelExp;
        //数量标签
        private Text _labelCount;
        //上限
        private GameObject _objCountLimit;
        //提示标签
        private Text _labelSign;

        private Text _goldCount;
        private Text _sliverCount;
        private Text _brassCount;
        private Text _redPackageCount;

        private Image _addCoinImage;
        private Image _delCoinImage;
        private Transform _gainBoard;

        private Text _labelCountTime;

        #endregion

        #region 成员变量
        /// <summary>
        /// Horizontal spacing of the ore slots in SetGainBoard, with and without the red envelope
        /// slot.
        /// </summary>
        private int _haveRedPackageOffset = 70;
        private int _noRedPackageOffset = 140;
        private IIslandSingleGamePresenter _presenter;
        #endregion

        #endregion

        #region 方法区

        #region life cycle
        /// <summary>
        /// Every path is a fixed child of this view. If a child is missing, Find returns null and
        /// the GetComponent call on it throws.
        /// </summary>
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

            _btnShopMan = transform.Find("BtnShopMan").GetComponent<Button>();
            _btnShopMan.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnShopManClick();
                }
            });

            _labelExp = transform.Find("LabelExp").GetComponent<Text>();
            _spriteIcon = transform.Find("Head/Sprite").GetComponent<Image>();
            _labelCount = transform.Find("LabelCount").GetComponent<Text>();
            _labelSign = transform.Find("LabelSign").GetComponent<Text>();
            _objCountLimit = transform.Find("LabelCountLimit").gameObject;

            _goldCount = transform.Find("BgBoard/GainBoard/GoldStone/Text").GetComponent<Text>();
            _sliverCount = transform.Find("BgBoard/GainBoard/SliverStone/Text").GetComponent<Text>();
            _brassCount = transform.Find("BgBoard/GainBoard/BrassStone/Text").GetComponent<Text>();
            _redPackageCount = transform.Find("BgBoard/GainBoard/RedEnvelope/Text").GetComponent<Text>();

            _addCoinImage = transform.Find("LabelCount/AddImage").GetComponent<Image>();
            _delCoinImage = transform.Find("LabelCount/DelImage").GetComponent<Image>();

            _gainBoard = transform.Find("BgBoard/GainBoard");

            Transform _gridFrame = transform.Find("Content/Item");
            
            _labelCountTime = transform.Find("LabelCountTime").GetComponent<Text>();
        }
        #endregion

        #region Event（事件处理）

        /// <summary>
        /// Stored for the button listeners attached in OnBind.
        /// </summary>
        public void SetPresenter(IIslandSingleGamePresenter presenter)
        {
            _presenter = presenter;
        }

        #endregion

        #region Functions（逻辑代码）

        /// <summary>
        /// Expects at least three items ordered brass, silver, gold; with fewer, the list indexer
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void SetOreRewards(List<Item> items)
        {
            _brassCount.text = items[0].ItemCount.ToString();
            _sliverCount.text = items[1].ItemCount.ToString();
            _goldCount.text = items[2].ItemCount.ToString();
        }

        public void SetBusinessManActive(bool active)
        {
            _btnShopMan.gameObject.SetActive(active);
           
        }

        public void SetRedReward(int id, int count)
        {
            _redPackageCount.text = count.ToString();
        }

        /// <summary>
        /// With the envelope shown, the ores shift to -70, 70 and 210 for gold, silver and brass.
        /// Without it they sit at -140, 0 and 140.
        /// </summary>
        public void SetGainBoard(bool isRedPackage)
        {
            if (isRedPackage)
            {
                _gainBoard.Find("RedEnvelope").gameObject.SetActive(true);
                _gainBoard.Find("GoldStone").localPosition = new Vector3(-_haveRedPackageOffset, 0);
                _gainBoard.Find("SliverStone").localPosition = new Vector3(_haveRedPackageOffset, 0);
                _gainBoard.Find("BrassStone").localPosition = new Vector3(3 * _haveRedPackageOffset, 0);
            }
            else
            {
                _gainBoard.Find("RedEnvelope").gameObject.SetActive(false);
                _gainBoard.Find("GoldStone").localPosition = new Vector3(-_noRedPackageOffset, 0);
                _gainBoard.Find("SliverStone").localPosition = new Vector3(0, 0);
                _gainBoard.Find("BrassStone").localPosition = new Vector3(_noRedPackageOffset, 0);
            }

        }

        public void SetExp(int exp)
        {
                _labelExp.text = exp.ToString();
        }

        /// <summary>
        /// 设置金币数量
        /// </summary>
        /// <param name="count"></param>
        public void SetCoin(int count)
        {
            //设置增减图片
            bool isGain = true;
            // A negative count selects the subtract image, and zero or positive the add image. The
            // label then shows the magnitude, so -25 displays 25 beside the subtract image.
            if (count < 0)
                isGain = false;
            SetAddOrDelCoinImage(isGain);
            count = Mathf.Abs(count);
            _labelCount.text = count.ToString();
        }
        /// <summary>
        /// 设置加减图片
        /// </summary>
        /// <param name="isGain"></param>
        private void SetAddOrDelCoinImage(bool isGain)
        {
            // Only one of the two images is enabled at a time.
            _addCoinImage.enabled = isGain;
            _delCoinImage.enabled = !isGain;
        }

        /// <summary>
        /// 设置提示
        /// </summary>
        public void SetSign(string sign)
        {
            _labelSign.text = sign;
            // Null or empty text hides the hint label.
            if (string.IsNullOrEmpty(sign))
            {
                _labelSign.gameObject.SetActive(false);
            }
            else
            {
                _labelSign.gameObject.SetActive(true);
            }
        }

        public void SetWinner(string icon)
        {
            // icon is a resource path that is loaded as a Sprite through ResManager.
            var img = ResManager.Instance.Load<Sprite>(icon);
            _spriteIcon.sprite = img;
        }
       

        public void SetLeftTime(string leftTime)
        {
            // Shows the text as given; the caller does the formatting.
            _labelCountTime.text = leftTime;
        }
        #endregion
        #endregion
    }
}
