/*
 * Wires a screen's close and exchange-record buttons and drives its tab groups: a top group of
 * four tabs, plus farm, redpacket and tool sub-groups that each switch their own layout. Each tab
 * click raises the matching public Action, switches the layout, then hides any sign objects it
 * clears and reports each cleared one to WareData with a number. UpdateToggleGroup keeps top tabs
 * 0 and 2 showing a sign only while one of their sub-tab signs is still shown.
 */
using System;
using System.Collections.Generic;
using Framework.Core;
using Framework.Core.UI;
using Game.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Warehouse
{
    public class WarehouseView : Game.Common.UI.UIView
    {
        /// <summary>
        /// Optional listeners; each is null-checked before being raised, so unset ones are skipped.
        /// </summary>
        public Action OnCloseClick;
        public Action OnExhangeRecordClick;
        /// <summary>
        /// Each Action&lt;int&gt; receives the clicked tab index of its own group.
        /// </summary>
        public Action<int> OnToggleGroupChange;
        public Action<int> OnToggleGroupFarmChange;
        public Action<int> OnToggleGroupRedpacketChange;
        public Action<int> OnToggleGroupToolChange;
        private UIToggleGroup _toggleGroup;
        /// <summary>
        /// Sign objects are found in the constructor by index as ToggleN/Sign: four for the top
        /// group, three for farm and two for redpacket.
        /// </summary>
        public List<GameObject> _toggleSigns;
        private UISwitchLayout _switchClickMode;
        private UISwitchLayout _switchFarm;
        public List<GameObject> _farmSigns;
        private UISwitchLayout _switchRedpacket;
        public List<GameObject> _redpacketSigns;
        private UISwitchLayout _switchTool;
        
        private UIToggleGroup _toggleGroupFarm;
        private UIToggleGroup _toggleGroupRedpacket;
        private UIToggleGroup _toggleGroupTool;

        public WarehouseView(RectTransform transform) : base(transform)
        {
            // All lookups use paths relative to this view's transform, so every path must exist or
            // construction fails.
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            // Closing raises OnCloseClick, then always posts change.effect with IntValue 1, even
            // with no listener.
            btnClose.onClick.AddListener(() =>
            {
                if (OnCloseClick != null)
                {
                    OnCloseClick();
                }
                var bundle = new Bundle();
                bundle.IntValue = 1;
                EventManager.Post("change.effect",bundle);
            });
            
            // This is the exchange-record button inside the redpacket view; it only raises
            // OnExhangeRecordClick.
            var btnExchangeClose = this.transform.Find("Content/ViewRoot/ViewRedpacket/BtnExchangeRecord")
                .GetComponent<Button>();
            btnExchangeClose.onClick.AddListener(() =>
            {
                if (OnExhangeRecordClick != null)
                {
                    OnExhangeRecordClick();
                }
            });
           
            //鸡、道具切换界面
            _switchClickMode = this.transform.Find("Content/ViewRoot").GetComponent<UISwitchLayout>();
            //农田或红包界面
            _switchFarm = this.transform.Find("Content/ViewRoot/ViewCrop").GetComponent<UISwitchLayout>();
            _switchRedpacket = this.transform.Find("Content/ViewRoot/ViewRedpacket").GetComponent<UISwitchLayout>();
            _switchTool = this.transform.Find("Content/ViewRoot/ViewTool").GetComponent<UISwitchLayout>();
            //第一行tab按钮
            _toggleGroup = this.transform.Find("Content/ToggleGroup").GetComponent<UIToggleGroup>();
            // Assigning OnValueChange replaces any handler already set on the group.
            _toggleGroup.OnValueChange = OnToggleGroupClick;
            _toggleSigns = new List<GameObject>();
            // There are four top tabs, so indexes 0 to 3 are valid for _toggleSigns.
            for (int i = 0; i < 4; i++)
            {
                _toggleSigns.Add(_toggleGroup.transform.Find(string.Format("Toggle{0}/Sign",i)).gameObject);
            }
            //第三行tab按钮
            _toggleGroupFarm = this.transform.Find("Content/ViewRoot/ViewCrop/ToggleGroup")
                .GetComponent<UIToggleGroup>();
            _toggleGroupFarm.OnValueChange = OnToggleGroupFarmClick;
            _farmSigns = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                _farmSigns.Add(_toggleGroupFarm.transform.Find(string.Format("Toggle{0}/Sign",i)).gameObject);
            }
            //第三行tab按钮
            _toggleGroupRedpacket = this.transform.Find("Content/ViewRoot/ViewRedpacket/ToggleGroup")
                .GetComponent<UIToggleGroup>();
            _toggleGroupRedpacket.OnValueChange = OnToggleGroupRedpacketClick;
            _redpacketSigns = new List<GameObject>();
            for (int i = 0; i < 2; i++)
            {
                _redpacketSigns.Add(_toggleGroupRedpacket.transform.Find(string.Format("Toggle{0}/Sign",i)).gameObject);
            }
            //第四行道具tab
            _toggleGroupTool = this.transform.Find("Content/ViewRoot/ViewTool/ToggleGroup").GetComponent<UIToggleGroup>();
            // The tool group gets no sign list, so its clicks never touch signs.
            _toggleGroupTool.OnValueChange = OnToggleGroupToolClick;
        }

        /// <summary>
        /// Each Set and Get pair passes straight through to one group; Crop is the farm group and
        /// Treasure is the redpacket group.
        /// </summary>
        public void SetToggleGroupIndex(int index)
        {
            _toggleGroup.SetToggleActive(index);
        }

        public int GetToggleGroupIndex()
        {
            return _toggleGroup.GetActiveToggleIndex();
        }
        
        public void SetToggleGroupCropIndex(int index)
        {
            _toggleGroupFarm.SetToggleActive(index);
        }
        
        public int GetToggleGroupCropIndex()
        {
            return _toggleGroupFarm.GetActiveToggleIndex();
        }
        
        public void SetToggleGroupTreasureIndex(int index)
        {
            _toggleGroupRedpacket.SetToggleActive(index);
        }
        
        public int GetToggleGroupTreasureIndex()
        {
            return _toggleGroupRedpacket.GetActiveToggleIndex();
        }
        
        public void SetToggleGroupToolIndex(int index)
        {
            _toggleGroupTool.SetToggleActive(index);
        }

        public int GetToggleGroupToolIndex()
        {
            return _toggleGroupTool.GetActiveToggleIndex();
        }

        //tab切换以后，隐藏红点
        private void UpdateToggleGroup()
        {
            // Only one top sign is rechecked per call: if sign 0 is showing, sign 2 is not looked
            // at. Example: farm signs off, on, off keep top sign 0 shown, while all off hide it. A
            // top sign already hidden is never shown again here.
            if (_toggleSigns[0].activeSelf)
            {
                bool minusHasRed = false;

                for (int i = 0; i < _farmSigns.Count; i++)
                {
                    if (_farmSigns[i].activeSelf)
                    {
                        minusHasRed = true;
                    }
                }

                _toggleSigns[0].SetActive(minusHasRed);
            }
            else if (_toggleSigns[2].activeSelf)
            {
                bool redHasRed = false;
                for (int i = 0; i < _redpacketSigns.Count; i++)
                {
                    if (_redpacketSigns[i].activeSelf)
                    {
                        redHasRed = true;
                    }
                }
                
                _toggleSigns[2].SetActive(redHasRed);
            }
            
        }
        
        private void OnToggleGroupClick(int index)
        {
            if (OnToggleGroupChange != null)
            {
                OnToggleGroupChange(index);
            }
            _switchClickMode.activeIndex = index;

            //鸡笼和道具点开以后消除红点
            if (index == 1 || index == 3)
            {
                // Tabs 1 and 3 own their sign directly: the first visit reports 3 or 10 to
                // WareData and hides it, and later visits do nothing.
                if (_toggleSigns[index].activeSelf)
                {
                    if (index == 1)
                    {
                        WareData.Instance.SetSingleData(3);
                    }
                    else if (index == 3)
                    {
                        WareData.Instance.SetSingleData(10);
                    }

                    _toggleSigns[index].SetActive(false);
                }
            }
            else if (index == 0)
            {
                // Opening top tab 0 counts as visiting farm sub-tab 0: its sign is hidden after
                // reporting 2, then top sign 0 is rechecked against the other farm signs.
                if (_farmSigns[0].activeSelf)
                {
                    WareData.Instance.SetSingleData(2);
                    _farmSigns[0].SetActive(false);

                    // The recheck runs only after a sign was hidden, so a click that changed
                    // nothing recomputes no top sign.
                    UpdateToggleGroup();
                }
            }
            else if (index == 2)
            {
                // Top tab 2 does the same for redpacket sub-tab 0, reporting 9.
                if (_redpacketSigns[0].activeSelf)
                {
                    WareData.Instance.SetSingleData(9);
                    _redpacketSigns[0].SetActive(false);

                    UpdateToggleGroup();
                }
            }
        }
        
        private void OnToggleGroupFarmClick(int index)
        {
            if (OnToggleGroupFarmChange != null)
            {
                OnToggleGroupFarmChange(index);
            }

            _switchFarm.activeIndex = index;

            // Index 0 clears its dot with no WareData call here; that call is made when the top
            // tab 0 is opened. The glove tab (3) has no dot.
            if (index < _farmSigns.Count && _farmSigns[index].activeSelf)
            {
                // Sub-tabs 1 and 2 report 1 and 6 before hiding their sign; UpdateToggleGroup may
                // then hide top sign 0.
                if (index == 1)
                {
                    WareData.Instance.SetSingleData(1);
                }
                else if (index == 2)
                {
                    WareData.Instance.SetSingleData(6);
                }
                _farmSigns[index].SetActive(false);
                UpdateToggleGroup();
            }
        }
        
        private void OnToggleGroupRedpacketClick(int index)
        {
            if (OnToggleGroupRedpacketChange != null)
            {
                OnToggleGroupRedpacketChange(index);
            }

            _switchRedpacket.activeIndex = index;

            // Index 0 hides its sign without a report here, since top tab 2 already sends 9; index
            // 1 reports 8.
            if (_redpacketSigns[index].activeSelf)
            {
                if (index == 1)
                {
                    WareData.Instance.SetSingleData(8);
                }
                _redpacketSigns[index].SetActive(false);
                UpdateToggleGroup();
            }
        }
        
        private void OnToggleGroupToolClick(int index)
        {
            if (OnToggleGroupToolChange != null)
            {
                OnToggleGroupToolChange(index);
            }

            _switchTool.activeIndex = index;
        }
    }
}
