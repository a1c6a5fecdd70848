/*
 * Drives the arena main screen. It forwards button clicks to an IArenaPresenter and shows six
 * fight slots. The view holds no game logic: the presenter pushes state back through SetBtn*Active
 * and SetFightItem. Each FightItem shows one FightInfo with two head icons and a status label
 * whose text and colour depend on how the local player relates to the fight. It also runs a
 * countdown coroutine on its time label that updates every frame until the fight ends.
 */
using System;
using System.Collections.Generic;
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
    public class ArenaView : UIView
    {
        private IArenaPresenter presenter;
        private Button _btnPageLeft;
        private Button _btnPageRight;
        private Button _btnMatch;

        private List<FightItem> _fightItems = new List<FightItem>();

        /// <summary>
        /// Every handler checks for a presenter, so clicks made before BindPresenter are silently
        /// ignored.
        /// </summary>
        public ArenaView(RectTransform transform): base(transform)
        {
            var _btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(() => { if (this.presenter != null) presenter.OnCloseClick();});

            var _btnSetting = this.transform.Find("Content/BtnSetting").GetComponent<Button>();
            _btnSetting.onClick.AddListener(() => { if (this.presenter != null) presenter.OnSettingClick(); });


            var _btnHandBook = this.transform.Find("Content/BtnHandBook").GetComponent<Button>();
            _btnHandBook.onClick.AddListener(() => { if (this.presenter != null) presenter.OnHandBookClick(); });


            var _btnFight = this.transform.Find("Content/BtnFight").GetComponent<Button>();
            _btnFight.onClick.AddListener(() => { if (this.presenter != null) presenter.OnFightClick(); });

            _btnPageLeft = this.transform.Find("Content/BtnLeft").GetComponent<Button>();
            _btnPageLeft.onClick.AddListener(() => { if (this.presenter != null) presenter.OnPageLeftClick(); });

            _btnPageRight = this.transform.Find("Content/BtnRight").GetComponent<Button>();
            _btnPageRight.onClick.AddListener(() => { if (this.presenter != null) presenter.OnPageRightClick(); });


            _btnMatch = this.transform.Find("Content/BtnMatch").GetComponent<Button>();
            _btnMatch.onClick.AddListener(() => { if (this.presenter != null) presenter.OnMatchClick(); });

            // The prefab must contain Content/Fight0 through Content/Fight5. If one is missing,
            // Find returns null and the FightItem constructor fails when it calls Find on it.
            for (var i = 0; i < 6; i++)
            {
                // A `for` loop variable is shared across iterations. Without this copy, every
                // lambda would capture the final value and report slot 6.
                var index = i;
                var fightItemTransform = this.transform.Find("Content/Fight" + i) ;
                var fightItem = new FightItem(fightItemTransform);
                _fightItems.Add(fightItem);
                // The two player buttons and the stage button all report the same slot index, so
                // the presenter cannot tell which part of the slot was clicked.
                fightItem.btnPlayer0.onClick.AddListener(() => { if (this.presenter != null) presenter.OnFightItemClick( index); });
                fightItem.btnPlayer1.onClick.AddListener(() => { if (this.presenter != null) presenter.OnFightItemClick( index); });
                fightItem.btnStage.onClick.AddListener(() => { if (this.presenter != null) presenter.OnFightItemClick( index); });
            }
        }

        public void BindPresenter(IArenaPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetBtnMatchActive(bool active)
        {
            _btnMatch.gameObject.SetActive(active);
        }

        public void SetBtnLeftActive(bool active)
        {
            _btnPageLeft.gameObject.SetActive(active);
        }

        public void SetBtnRightActive(bool active)
        {
            _btnPageRight.gameObject.SetActive(active);
        }

        /// <summary>
        /// The index must be 0–5, or the list indexer throws. Passing a null fightInfo clears the
        /// slot.
        /// </summary>
        public void SetFightItem(int index, FightInfo fightInfo)
        {
            var fightItem = _fightItems[index];
            fightItem.SetFightInfo(fightInfo);
        }
    }

    /// <summary>
    /// Wraps one fight slot's widgets. It keeps the bound FightInfo in a field so the countdown
    /// coroutine can read the start and end times every frame.
    /// </summary>
    class FightItem
    {
        public Transform transform;
        public Image spriteIcon0;
        public Image spriteIcon1;
        public Text labelTime;
        public Transform nodeFighting;
        public Transform nodeFightOver;
        public Button btnPlayer1;
        public Button btnPlayer0;
        public Button btnStage;
        public Text labelFighting;

        public FightInfo fightInfo;

        /// <summary>
        /// Byte RGB values are divided by 255 into the 0–1 range Unity's Color uses, and alpha
        /// defaults to 1.
        /// </summary>
        private static Color colorCanLook = new Color(245f / 255, 102f / 255, 7f / 255);
        private static Color colorSelfIn = new Color(13f / 255, 162f / 255, 19f / 255);
        private static Color colorSelfBet = new Color(42f / 255, 94f / 255, 160f / 255);

        public FightItem(Transform transform)
        {
            this.transform = transform;
            spriteIcon0 = transform.Find("Player0/HeadIcon").GetComponent<Image>();
            spriteIcon1 = transform.Find("Player1/HeadIcon").GetComponent<Image>();
            nodeFighting = transform.Find("State/LabelFighting");
            nodeFightOver = transform.Find("State/LabelOver");
            labelTime = transform.Find("State/LabelFighting/LabelFighting").GetComponent<Text>();

            
            btnPlayer0 = transform.Find("Player0").GetComponent<Button>();
            btnPlayer1 = transform.Find("Player1").GetComponent<Button>();
            btnStage = transform.Find("State").GetComponent<Button>();

            labelFighting = transform.Find("State/LabelFighting").GetComponent<Text>();
        }

        public void SetFightInfo(FightInfo fightInfo)
        {
            this.fightInfo = fightInfo;

            // Stops any countdown still running for the previous data. Without this, rebinding
            // would stack coroutines, and after a null bind the old one would dereference the null
            // fightInfo.
            labelTime.StopAllCoroutines();

            if (fightInfo==null)
            {
                spriteIcon0.gameObject.SetActive(false);
                spriteIcon1.gameObject.SetActive(false);
                nodeFightOver.gameObject.SetActive(false);
                nodeFighting.gameObject.SetActive(false);
            }
            else
            {
                spriteIcon0.gameObject.SetActive(true);
                spriteIcon1.gameObject.SetActive(true);
                nodeFightOver.gameObject.SetActive(false);
                nodeFighting.gameObject.SetActive(true);

                // The label follows a fixed priority. If the local player is one of the two
                // fighters, colorSelfIn is used. Otherwise, if MyCoin is positive, colorSelfBet is
                // used. Otherwise the label shows the spectate text in colorCanLook.
                var player = CacheManager.GetData<Player>();
                if (this.fightInfo.Fighter1.PlayerID == player.PlayerID ||
                    this.fightInfo.Fighter2.PlayerID == player.PlayerID)
                {
                    labelFighting.text = "已参加：";

                    labelFighting.color = colorSelfIn;
                }
                else
                {
                    if (this.fightInfo.MyCoin > 0)
                    {
                        labelFighting.text = "已支持：";

                        labelFighting.color = colorSelfBet;
                    }
                    else
                    {
                        labelFighting.text = "可观战：";
                        labelFighting.color = colorCanLook;
                    }
                }


                FarmTool.LoadHeadIcon(fightInfo.Fighter1.Avatar, ((sprite) => { spriteIcon0.sprite = sprite; }));
                FarmTool.LoadHeadIcon(fightInfo.Fighter2.Avatar, ((sprite) => { spriteIcon1.sprite = sprite; }));

                // The coroutine runs on the label's MonoBehaviour. That is why SetFightInfo and
                // UpdateTime stop it through labelTime.
                labelTime.StartCoroutine(UpdateTime());
            }
        }

        /// <summary>
        /// Recomputes the phase every frame. Before StartTime it counts down to the start, before
        /// EndTime it counts down to the end, and after that it shows the finished node and stops
        /// itself.
        /// </summary>
        System.Collections.IEnumerator UpdateTime()
        {
            while (true)
            {
                long nowTime = DateTime.Now.Ticks;
                long endTime = fightInfo.EndTime.Ticks;
                long startTime = fightInfo.StartTime.Ticks;


                if (nowTime < startTime)
                {
                    nodeFightOver.gameObject.SetActive(false);
                    nodeFighting.gameObject.SetActive(true);
                    long delta = startTime - nowTime;
                    // The tick difference is turned into a DateTime only so it can be formatted as
                    // a duration. For example, 90 minutes (54,000,000,000 ticks) prints as
                    // "01:30:00". Whole days fall outside HH, so only the remainder past full days
                    // is shown.
                    DateTime time = new DateTime(delta);
                    labelTime.text = time.ToString("HH:mm:ss");
                }
                else if (nowTime < endTime)
                {
                    nodeFightOver.gameObject.SetActive(false);
                    nodeFighting.gameObject.SetActive(true);
                    long delta = endTime - nowTime;
                    DateTime time = new DateTime(delta);
                    labelTime.text = time.ToString("HH:mm:ss");
                }
                else
                {
                    nodeFightOver.gameObject.SetActive(true);
                    nodeFighting.gameObject.SetActive(false);
                    labelTime.text = "00:00:00";
                    // This stops the coroutine from inside itself. The current pass still reaches
                    // the yield below, but it is never resumed, so the finished state stays on
                    // screen.
                    labelTime.StopAllCoroutines();
                }


                yield return null;
            }
        }
    }
}
