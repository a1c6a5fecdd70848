/*
 * Drives the hall's top user panel, a scrolling notice strip and a collapsible bottom menu. The
 * constructor looks up every widget by a fixed child path and forwards each button click to a
 * public Action, which is invoked only when it has been assigned. The Home button opens or shuts
 * the other seven menu buttons with DOTween sequences. _isBottomMenuTweening makes Home ignore
 * clicks until the running sequence's final callback clears it. The notice strip is a coroutine
 * that slides the label left and re-reads the text stored by SetNotice on each step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Text.RegularExpressions;
using Game.Common.UI;

namespace Game.HallInfo
{
    public class HallInfoView : UIView
    {
        private Text m_textCoin;
        private Text m_textRedStone;
        private Text m_textName;
        private Text m_textId;
        private Text m_textLevel;
        private Text m_textVip;
        private Image m_imgIcon;

        /// <summary>
        /// Parent of Home and the seven buttons it toggles; because they share this parent, HideUI
        /// can use Home's localPosition as a target in the others' space.
        /// </summary>
        private Transform _nodeBottomMenu;
        /// <summary>
        /// Sign badges on Home and Rank; SetRankSignActive always switches both together.
        /// </summary>
        private Transform _nodeBtnHomeSign;
        private Transform _nodeBtnRankSign;

        private Button _btnHome;       // 首页
        private Button _btnShop;       // 商店
        private Button _btnNotice;     // 公告
        private Button _btnWareHouse;  // 背包
        private Button _btnRank;       // 排行榜
        private Button _btnService;    // 联系客服
        private Button _btnSetting;    // 设置
        /// <summary>
        /// True from the start of a show or hide sequence until its final callback runs;
        /// OnHomeClick ignores clicks while it is set, and SetBottomMenuActive clears it.
        /// </summary>
        private bool _isBottomMenuTweening;

        private Transform _nodeNotice;
        private Text _labelNotice;
        /// <summary>
        /// Raw notice text as last passed to SetNotice, with angle-bracket markers not yet turned
        /// into colour tags; null until the first SetNotice call.
        /// </summary>
        private string _stringNotice;

        /// <summary>
        /// Click hooks assigned by the owner; each button listener checks for null first, so an
        /// unassigned hook makes its button do nothing.
        /// </summary>
        public Action onUserHeadClick;
        public Action onUserVipClick;
        public Action onCoinAddClick;
        public Action onRedStoneAddClick;
        public Action onServiceClick;
        public Action onSettingClick;
        public Action onIntrodutionClick;
        public Action onNoticeClick;
        public Action onShopClick;
        public Action onWareHouseClick;
        public Action onRankClick; // 排行榜
        private Button _btnIntrodution; // 游戏介绍
        /// <summary>
        /// Kept so StopBulletNotice can stop the same coroutine instance that StartBulletNotice
        /// started.
        /// </summary>
        IEnumerator m_updateNoticeRoutine;

        public HallInfoView(RectTransform transform) : base(transform)
        {
            // The head button and m_imgIcon below sit on the same node, so SetIcon(null) also
            // hides this click target.
            var btnHeadIcon = transform.Find("Content/UserInfo/Head/IconMask/ImgIcon").GetComponent<Button>();
            btnHeadIcon.onClick.AddListener(() =>
            {
                if (onUserHeadClick != null)
                {
                    onUserHeadClick();
                }
            });

            var btnVipIcon = transform.Find("Content/UserInfo/Head/ImgVip").GetComponent<Button>();
            btnVipIcon.onClick.AddListener(() =>
            {
                if (onUserVipClick != null)
                {
                    onUserVipClick();
                }
            });

            var btnCoinAdd = transform.Find("Content/UserInfo/Coin").GetComponent<Button>();
            btnCoinAdd.onClick.AddListener(() =>
            {
                if (onCoinAddClick != null)
                {
                    onCoinAddClick();
                }
            });

            var btnRedStoneAdd = transform.Find("Content/UserInfo/RedStone").GetComponent<Button>();
            btnRedStoneAdd.onClick.AddListener(() =>
            {
                if (onRedStoneAddClick != null)
                {
                    onRedStoneAddClick();
                }
            });

            _nodeBtnRankSign = transform.Find("Content/BottomMenu/BtnRank/Sign");
            _nodeBtnHomeSign = transform.Find("Content/BottomMenu/BtnHome/Sign");

            _btnHome = transform.Find("Content/BottomMenu/BtnHome").GetComponent<Button>();
            // Home is the one menu button left visible here; it has no public hook and toggles the
            // rest through OnHomeClick.
            _btnHome.onClick.AddListener(()=> { OnHomeClick(); });
            _btnIntrodution = transform.Find("Content/BottomMenu/BtnIntrodution").GetComponent<Button>();
            _btnIntrodution.onClick.AddListener(()=> {
                if (onIntrodutionClick != null)
                {
                    onIntrodutionClick();
                }
            });
            // Each secondary button is deactivated right after wiring, so the menu starts
            // collapsed and needs ShowUI or GetIntrodutionNode to reveal it.
            _btnIntrodution.gameObject.SetActive(false);
            _btnRank = transform.Find("Content/BottomMenu/BtnRank").GetComponent<Button>();
            _btnRank.onClick.AddListener(()=> {
                if (onRankClick != null)
                {
                    onRankClick();
                }
            });
            _btnRank.gameObject.SetActive(false);
            _btnService = transform.Find("Content/BottomMenu/BtnService").GetComponent<Button>();
            _btnService.onClick.AddListener(()=> {
                if(onServiceClick != null)
                {
                    onServiceClick();
                }
            });
            _btnService.gameObject.SetActive(false);
            _btnSetting = transform.Find("Content/BottomMenu/BtnSetting").GetComponent<Button>();
            _btnSetting.onClick.AddListener(()=> {
                if (onSettingClick != null)
                {
                    onSettingClick();
                }
            });
            _btnSetting.gameObject.SetActive(false);
            _btnNotice = transform.Find("Content/BottomMenu/BtnMessage").GetComponent<Button>();
            _btnNotice.onClick.AddListener(()=> {
                if (onNoticeClick != null)
                {
                    onNoticeClick();
                }                
            });
            _btnNotice.gameObject.SetActive(false);
            _btnShop = transform.Find("Content/BottomMenu/BtnShop").GetComponent<Button>();
            _btnShop.onClick.AddListener(()=> {
                if (onShopClick != null)
                {
                    onShopClick();
                }
            });
            _btnShop.gameObject.SetActive(false);
            _btnWareHouse = transform.Find("Content/BottomMenu/BtnWareHouse").GetComponent<Button>();
            _btnWareHouse.onClick.AddListener(()=>
            {
                if (onWareHouseClick != null)
                {
                    onWareHouseClick();
                }
            });
            _btnWareHouse.gameObject.SetActive(false);

            m_textCoin = transform.Find("Content/UserInfo/Coin/TextValue").GetComponent<Text>();
            m_textRedStone = transform.Find("Content/UserInfo/RedStone/TextValue").GetComponent<Text>();
            m_textName = transform.Find("Content/UserInfo/Head/TextName").GetComponent<Text>();
            m_textLevel = transform.Find("Content/UserInfo/Head/TextLevelValue").GetComponent<Text>();
            m_textId = transform.Find("Content/UserInfo/Head/TextId").GetComponent<Text>();
            m_textVip = transform.Find("Content/UserInfo/Head/ImgVip/Text").GetComponent<Text>();
            m_imgIcon = transform.Find("Content/UserInfo/Head/IconMask/ImgIcon").GetComponent<Image>();

            _nodeBottomMenu = transform.Find("Content/BottomMenu");

            _nodeNotice = transform.Find("Content/BulvarNotice");
            _labelNotice = transform.Find("Content/BulvarNotice/TextValue").GetComponent<Text>();

            // Parks the label just past the right edge of its mask, so the first scroll enters
            // from off screen.
            ResetNoticePosition();
        }

        /// <summary>
        /// Uses UpdateNoticePosition's default 0.01 s step; the enumerator is stored before
        /// starting so StopBulletNotice can stop it later.
        /// </summary>
        public void StartBulletNotice()
        {
            m_updateNoticeRoutine = UpdateNoticePosition();
            StartCoroutine(m_updateNoticeRoutine);
        }

        /// <summary>
        /// Does nothing when no routine is stored, so it can be called repeatedly; clearing the
        /// reference lets StartBulletNotice begin a fresh routine.
        /// </summary>
        public void StopBulletNotice()
        {
            if (m_updateNoticeRoutine != null)
            {
                StopCoroutine(m_updateNoticeRoutine);
                m_updateNoticeRoutine = null;
            }
        }

        /// <summary>
        /// The Notice button's activeSelf serves as the open/closed state: active means expanded,
        /// so the click collapses; inactive means collapsed, so it expands.
        /// </summary>
        private void OnHomeClick()
        {
            if (_isBottomMenuTweening == true)
            {
                return;
            }
            if (_btnNotice.gameObject.activeSelf == true)
            {
                HideUI();
            }
            else
            {
                ShowUI();
            }
        }

        public void SetRankSignActive(bool active)
        {
            _nodeBtnHomeSign.gameObject.SetActive(active);
            _nodeBtnRankSign.gameObject.SetActive(active);
        }

        /// <summary>
        /// Start x is half the sum of the mask and label widths plus a 30-unit margin, e.g. mask
        /// 600 and label 400 give x = 530, to the right of the mask.
        /// </summary>
        public void ResetNoticePosition()
        {
            float width = (_labelNotice.transform.parent as RectTransform).rect.width;
            float textWidth = (_labelNotice.transform as RectTransform).rect.width;
            _labelNotice.transform.localPosition = new Vector3((width + textWidth) * 0.5f + 30, 0, 0);
        }

        /// <summary>
        /// Loops until stopped, moving the label 1 unit left per step. WaitForSeconds resumes no
        /// sooner than the next frame, so a step shorter than a frame gives at most one move per
        /// frame and the speed follows the frame rate.
        /// </summary>
        public IEnumerator UpdateNoticePosition(float deltaTime = 0.01f)
        {
            while (true)
            {
                yield return new WaitForSeconds(deltaTime);

                // Widths are read again on every step, so a longer or shorter notice text moves
                // the wrap point at once.
                float maskWidth = (_labelNotice.transform.parent as RectTransform).rect.width;
                float noticeWidth = (_labelNotice.transform as RectTransform).rect.width;
                // The wrap threshold mirrors ResetNoticePosition: with mask 600 and label 400, the
                // label jumps back to x = 530 once x drops below -530. The wrap step neither moves
                // the label nor refreshes its text.
                if (_labelNotice.transform.localPosition.x < -(maskWidth + noticeWidth) * 0.5f - 30)
                {
                    _labelNotice.transform.localPosition = new Vector3((maskWidth + noticeWidth) * 0.5f + 30, 0, 0);
                }
                else
                {
                    // Text is rebuilt from _stringNotice on every step, which is how a later
                    // SetNotice becomes visible while scrolling.
                    _labelNotice.text = GetNotice();
                    Vector3 pos = _labelNotice.transform.localPosition;
                    pos.x -= 1;
                    _labelNotice.transform.localPosition = pos;
                }
            }
        }

        /// <summary>
        /// Only the call made while _stringNotice is null writes the label at once; later calls
        /// just store the value, and the scrolling coroutine shows it on its next step. A null
        /// value leaves _stringNotice null, so the next call is again treated as the first.
        /// </summary>
        public void SetNotice(string value)
        {
            if (_stringNotice == null)
            {
                _stringNotice = value;
                _labelNotice.text = GetNotice();
            }
            _stringNotice = value;
        }

        /// <summary>
        /// Turns &lt;...&gt; markers into a yellow Unity rich-text colour tag. Every marker is
        /// replaced by {0} and filled with the first marker's inner text, e.g. "Congrats
        /// &lt;Tom&gt;!" becomes "Congrats &lt;color=#FFEA39&gt;Tom&lt;/color&gt;!". Text without
        /// markers, or null or empty text, is returned unchanged.
        /// </summary>
        private string GetNotice()
        {
            string noticeStr = _stringNotice;

            if (!string.IsNullOrEmpty(noticeStr) && Regex.IsMatch(noticeStr, "<[^>]*>"))
            {
                string replace = Regex.Replace(noticeStr, "<[^>]*>", "{0}");
                string name = Regex.Match(noticeStr, "<([^>]*)>").Groups[1].Value;
                name = string.Format("<color=#FFEA39>{0}</color>", name);
                noticeStr = string.Format(replace, name);
            }

            return noticeStr;
        }

        public void SetNoticeActive(bool active)
        {
            _nodeNotice.gameObject.SetActive(active);
        }

        public void SetCoin(int coin)
        {
            m_textCoin.text = coin.ToString();
        }

        public void SetRedStone(int count)
        {
            m_textRedStone.text = count.ToString();
        }

        public void SetName(string name)
        {
            m_textName.text = name;
        }

        public void SetId(int id)
        {
            m_textId.text = $"ID: {id}";
        }

        public void SetLevel(int level)
        {
            m_textLevel.text = $"Lv{level}";
        }

        /// <summary>
        /// A null sprite hides the image node, and with it the head button on the same node; any
        /// non-null sprite shows it again.
        /// </summary>
        public void SetIcon(Sprite sprite)
        {
            m_imgIcon.sprite = sprite;
            if (sprite == null)
            {
                m_imgIcon.gameObject.SetActive(false);
            }
            else
            {
                m_imgIcon.gameObject.SetActive(true);
            }
        }

        public void SetVip(int vipLevel)
        {
            m_textVip.text = $"VIP:{vipLevel}";
        }

        /// <summary>
        /// Whatever the value of active, the seven secondary buttons are deactivated and the tween
        /// flag is cleared, leaving the menu collapsed. Their scale and position are not reset
        /// here.
        /// </summary>
        public void SetBottomMenuActive(bool active)
        {
            _nodeBottomMenu.gameObject.SetActive(active);
            _btnNotice.gameObject.SetActive(false);
            _btnShop.gameObject.SetActive(false);
            _btnWareHouse.gameObject.SetActive(false);
            _btnRank.gameObject.SetActive(false);
            _btnService.gameObject.SetActive(false);
            _btnSetting.gameObject.SetActive(false);
            _btnIntrodution.gameObject.SetActive(false);
            _isBottomMenuTweening = false;
        }

        /// <summary>
        /// 激活游戏介绍按钮，并返回游戏介绍按钮trans
        /// </summary>
        /// <returns></returns>
        public Transform GetIntrodutionNode()
        {
            // Shows the expanded menu instantly: every secondary button is activated at full scale
            // with no tween and no change to the tweening flag. The introduction button's
            // transform is then returned to the caller.
            _btnNotice.gameObject.SetActive(true);
            _btnShop.gameObject.SetActive(true);
            _btnWareHouse.gameObject.SetActive(true);
            _btnService.gameObject.SetActive(true);
            _btnSetting.gameObject.SetActive(true);
            _btnIntrodution.gameObject.SetActive(true);
            _btnRank.gameObject.SetActive(true);
            _btnNotice.transform.localScale = Vector3.one;
            _btnShop.transform.localScale = Vector3.one;
            _btnWareHouse.transform.localScale = Vector3.one;
            _btnService.transform.localScale = Vector3.one;
            _btnSetting.transform.localScale = Vector3.one;
            _btnIntrodution.transform.localScale = Vector3.one;
            _btnRank.transform.localScale = Vector3.one;
            return _btnIntrodution.transform;
        }

        /// <summary>
        /// 将游戏介绍返还给HallInfo
        /// </summary>
        public void RevertIntrodutionNode()
        {
            // Reparents the introduction button back under the bottom menu. SetParent with one
            // argument keeps the world position, so its localPosition is recomputed relative to
            // the menu.
            _btnIntrodution.transform.SetParent(_nodeBottomMenu);
        }

        /// <summary>
        /// Public entry for collapsing the menu. Unlike OnHomeClick, it does not check the tweening
        /// flag or whether the menu is open.
        /// </summary>
        public void HideBottomUI()
        {
            HideUI();
        }

        private void HideUI()
        {
            // Positions are captured before the tween, so the callback can put each button back
            // where it was, ready for the next ShowUI, which only scales.
            Vector3 warehousePosition = _btnWareHouse.transform.localPosition;
            Vector3 shopPosition = _btnShop.transform.localPosition;
            Vector3 rankPosition = _btnRank.transform.localPosition;
            Vector3 noticePostion = _btnNotice.transform.localPosition;
            Vector3 settingPosition = _btnSetting.transform.localPosition;
            Vector3 servicePosition = _btnService.transform.localPosition;
            Vector3 introdutionPosition = _btnIntrodution.transform.localPosition;


            // Runs when the collapse finishes: it clears the flag, restores the saved positions
            // and deactivates the buttons. Scale stays at zero; ShowUI and GetIntrodutionNode set
            // it again.
            TweenCallback callback = () => {
                _isBottomMenuTweening = false;
                _btnNotice.transform.localPosition = noticePostion;
                _btnShop.transform.localPosition = shopPosition;
                _btnRank.transform.localPosition = rankPosition;
                _btnWareHouse.transform.localPosition = warehousePosition;
                _btnSetting.transform.localPosition = settingPosition;
                _btnService.transform.localPosition = servicePosition;
                _btnIntrodution.transform.localPosition = introdutionPosition;
                _btnRank.gameObject.SetActive(false);
                _btnService.gameObject.SetActive(false);
                _btnSetting.gameObject.SetActive(false);
                _btnIntrodution.gameObject.SetActive(false);
                _btnNotice.gameObject.SetActive(false);
                _btnShop.gameObject.SetActive(false);
                _btnWareHouse.gameObject.SetActive(false);
            };

            // All fourteen tweens are inserted at time 0 with a 0.2 s duration, so every button
            // slides to Home's local position and shrinks to zero together. AppendCallback places
            // the callback after them, at 0.2 s.
            _isBottomMenuTweening = true;
            Sequence sequence = DOTween.Sequence();
            Vector3 pos = _btnHome.transform.localPosition;
            sequence.Insert(0.0f, _btnWareHouse.transform.DOLocalMove(pos, 0.2f));
            sequence.Insert(0.0f, _btnWareHouse.transform.DOScale(Vector3.zero, 0.2f));
            sequence.Insert(0.0f, _btnShop.transform.DOLocalMove(pos, 0.2f));
            sequence.Insert(0.0f, _btnShop.transform.DOScale(Vector3.zero, 0.2f));
            sequence.Insert(0.0f, _btnRank.transform.DOLocalMove(pos, 0.2f));
            sequence.Insert(0.0f, _btnRank.transform.DOScale(Vector3.zero, 0.2f));
            sequence.Insert(0.0f, _btnNotice.transform.DOLocalMove(pos, 0.2f));
            sequence.Insert(0.0f, _btnNotice.transform.DOScale(Vector3.zero, 0.2f));
            sequence.Insert(0.0f, _btnSetting.transform.DOLocalMove(pos, 0.2f));
            sequence.Insert(0.0f, _btnSetting.transform.DOScale(Vector3.zero, 0.2f));
            sequence.Insert(0.0f, _btnService.transform.DOLocalMove(pos, 0.2f));
            sequence.Insert(0.0f, _btnService.transform.DOScale(Vector3.zero, 0.2f));
            sequence.Insert(0.0f, _btnIntrodution.transform.DOLocalMove(pos, 0.2f));
            sequence.Insert(0.0f, _btnIntrodution.transform.DOScale(Vector3.zero, 0.2f));
            sequence.AppendCallback(callback);
        }

        private void ShowUI()
        {
            TweenCallback callback = () =>
            {
                _isBottomMenuTweening = false;
            };
            // Buttons are activated at zero scale first, so they grow from nothing at the
            // positions HideUI restored.
            _btnNotice.gameObject.SetActive(true);
            _btnShop.gameObject.SetActive(true);
            _btnWareHouse.gameObject.SetActive(true);
            _btnService.gameObject.SetActive(true);
            _btnSetting.gameObject.SetActive(true);
            _btnIntrodution.gameObject.SetActive(true);
            _btnRank.gameObject.SetActive(true);
            _btnNotice.transform.localScale = Vector3.zero;
            _btnShop.transform.localScale = Vector3.zero;
            _btnWareHouse.transform.localScale = Vector3.zero;
            _btnRank.transform.localScale = Vector3.zero;
            _btnService.transform.localScale = Vector3.zero;
            _btnIntrodution.transform.localScale = Vector3.zero;
            _btnSetting.transform.localScale = Vector3.zero;

            _isBottomMenuTweening = true;
            Sequence sequence = DOTween.Sequence();
            // Staggered by 0.1 s in the order warehouse, shop, rank, notice, setting, service,
            // introduction. Each grows over 0.3 s, so the last one ends at 0.6 + 0.3 = 0.9 s, when
            // the appended callback clears the flag.
            sequence.Insert(0.0f, _btnWareHouse.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutCubic));
            sequence.Insert(0.1f, _btnShop.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutCubic));
            sequence.Insert(0.2f, _btnRank.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutCubic));
            sequence.Insert(0.3f, _btnNotice.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutCubic));
            sequence.Insert(0.4f, _btnSetting.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutCubic));
            sequence.Insert(0.5f, _btnService.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutCubic));
            sequence.Insert(0.6f, _btnIntrodution.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutCubic));
            sequence.AppendCallback(callback);

        }


    }
}
