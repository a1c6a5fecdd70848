/*
 * Unity view for the room list. It finds its widgets by child path and forwards button clicks to
 * the presenter. Most forwards check first that a presenter has been set. The grid of rows is
 * driven by `RoomListAdapter`, which reads the same list object the presenter fills. Each row is a
 * `RoomList` element that shows either a room or an empty placeholder. The min and max coin fields
 * share one popup of three preset values, and `_showType` records which field the popup is
 * serving. Picking a preset that changes a field asks the presenter to refetch from page 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common.UI;
using UnityEngine.UI;
using Framework.Core;
using DG.Tweening.Core;
using UnityEngine.Networking;
using Game.Common;
using DG.Tweening;
using UnityEngine.Events;
using Game.Common.FarmData;

namespace Game.IslandRoomList
{
    public class IslandRoomListView : UIView
    {
        private IIslandRoomListPresenter _presenter;

        private Button _btnLeft;
        private Button _btnRight;

        private UIGridListView<RoomList> _listWidgetList;
        private RoomListAdapter _roomListAdapter;
        private InputField _editRoomId;

        private InputField _editMin;
        private InputField _editMax;

        /// <summary>
        /// The min field starts at the first entry, 1000. The popup's button i shows and applies
        /// entry i.
        /// </summary>
        private List<int> _minValues = new List<int>
        {
            1000,
            10000,
            100000
        };
        /// <summary>
        /// The max field starts at the last entry, 1000000. The popup's button i shows and applies
        /// entry i.
        /// </summary>
        private List<int> _maxValues = new List<int>
        {
            10000,
            100000,
            1000000
        };
        /// <summary>
        /// Holds "min" or "max" once the popup has been opened. Any other value, including null,
        /// makes a popup pick apply to the max field.
        /// </summary>
        private string _showType;

        private Transform _nodeCostList;
        /// <summary>
        /// Three popup buttons and their labels, kept at the same indices as the preset lists.
        /// </summary>
        private List<Button> _listCostBtns = new List<Button>();
        private List<Text> _listCostLabels = new List<Text>();
        /// <summary>
        /// The constructor expects the prefab to contain every child path it looks up. It has to
        /// run before `SetPresenter`, and the click handlers only reach the presenter after
        /// `SetPresenter` has been called.
        /// </summary>
        public IslandRoomListView(RectTransform transform) : base(transform)
        {
            var btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnCloseClick();
                }
            });
            _btnLeft = transform.Find("Content/ScrollView/BtnLeft").GetComponent<Button>();
            _btnLeft.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnPageLeftClick();
                }
            });
            _btnRight = transform.Find("Content/ScrollView/BtnRight").GetComponent<Button>();
            _btnRight.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnPageRightClick();
                }
            });

            var btnFind = transform.Find("Content/BtnFind").GetComponent<Button>();
            btnFind.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnSearchClick();
                }
            });
            

            var scrollAdapter = transform.Find("Content/ScrollView").GetComponent<MonoBehaviourAdapter>();
            _listWidgetList = new UIGridListView<RoomList>();
            _listWidgetList.InitMonoAdapter(scrollAdapter);

            _roomListAdapter = new RoomListAdapter();
            _listWidgetList.SetListAdapter(_roomListAdapter);

            _editRoomId = transform.Find("Content/LabelValue").GetComponent<InputField>();
            _editRoomId.onEndEdit.AddListener(OnRoomEditEnd);


            var btnCostMin = transform.Find("Content/LabelMin/More").GetComponent<Button>();
            btnCostMin.onClick.AddListener(() =>
            {
                OnMinMoreClick();
            });
            var btnCostMax = transform.Find("Content/LabelMax/More").GetComponent<Button>();
            btnCostMax.onClick.AddListener(() =>
            {
                OnMaxMoreClick();
            });

            _editMin = transform.Find("Content/LabelMin").GetComponent<InputField>();
            _editMin.onEndEdit.AddListener(onMinEditEnd);
            _editMin.text = _minValues[0].ToString();

            _editMax = transform.Find("Content/LabelMax").GetComponent<InputField>();
            _editMax.onEndEdit.AddListener(onMaxEditEnd);
            _editMax.text = _maxValues[_maxValues.Count - 1].ToString();

            _nodeCostList = transform.Find("Content/ChooseRect");

            // The prefab's first child under ChooseRect is used as button 0. Two clones of it are
            // made as buttons 1 and 2. Clones are added after it, so `GetChild(0)` returns the
            // original on every pass.
            for (int i = 0; i < 3; i++)
            {
                var nodeCost = _nodeCostList.GetChild(0);
                Transform costNode;
                if (i == 0)
                    costNode = nodeCost;
                else
                {
                    // Each clone is given the template's parent, scale and local position, so all
                    // three start on the same spot.
                    costNode = GameObject.Instantiate(nodeCost);
                    costNode.SetParent(nodeCost.parent);
                    costNode.localScale = nodeCost.localScale;
                    costNode.localPosition = nodeCost.localPosition;
                }
                _listCostLabels.Add(costNode.GetComponent<Text>());

                _listCostBtns.Add(costNode.GetComponent<Button>());
                // The loop index is copied so each listener captures its own value of 0, 1 or 2.
                // Capturing `i` would give 3 to every listener once the loop ends.
                var index = i;
                _listCostBtns[i].onClick.AddListener(() =>
                {
                    onCostListClick(index);
                });
            }
            _editRoomId.text = string.Empty;
        }
        public void SetPresenter(IIslandRoomListPresenter presenter)
        {
            _presenter = presenter;
            _roomListAdapter.SetPresenter(presenter);
        }
        /// <summary>
        /// Stores the list by reference in the adapter, then redraws. Later in-place changes only
        /// need `RefreshList`.
        /// </summary>
        public void SetRoomList(List<AdventureRoom> data)
        {
            _roomListAdapter.SetData(data);
            _listWidgetList.Refresh();
        }

        public void RefreshList()
        {
            _listWidgetList.Refresh();
        }
        public string GetRoomId()
        {
            return _editRoomId.text;
        }

        /// <summary>
        /// Empty or non-numeric text falls back to the starting value of that field, which is
        /// written back into it.
        /// </summary>
        public int GetMinCoin()
        {
            int value;
            if (!int.TryParse(_editMin.text, out value))
            {
                value = _minValues[0];
                _editMin.text = value.ToString();
            }
            return value;
        }
        /// <summary>
        /// Empty or non-numeric text falls back to the last max preset, 1000000, and writes it back
        /// into the field.
        /// </summary>
        public int GetMaxCoin()
        {
            int value;
            if (!int.TryParse(_editMax.text, out value))
            {
                value = _maxValues[_maxValues.Count - 1];
                _editMax.text = value.ToString();
            }
            return value;
        }
        /// <summary>
        /// The presenter is notified only if the text actually changes. With min showing "1000",
        /// picking index 0 just closes the popup and sends no request.
        /// </summary>
        private void onCostListClick(int index)
        {
            bool bShow = false;
            if (_showType == "min")
            {
                var value = _minValues[index];
                if (value.ToString() != _editMin.text)
                {
                    _editMin.text = value.ToString();
                    bShow = true;
                }
            }
            else
            {
                var value = _maxValues[index];
                if (value.ToString() != _editMax.text)
                {
                    _editMax.text = value.ToString();
                    bShow = true;
                }
            }
            _nodeCostList.gameObject.SetActive(false);
            if (bShow)
            {
                _presenter.OnMinOrMaxCoinChange();
            }
        }
        /// <summary>
        /// Called on each open, so the popup does not reappear from a previous session.
        /// </summary>
        public void HideCostList() 
        {
            _nodeCostList.gameObject.SetActive(false);
        }
        private void onMinEditEnd(string value)
        {
        }
        private void onMaxEditEnd(string value)
        {

        }
        /// <summary>
        /// Toggles the popup for the min field. If the popup is already open for min, it closes. If
        /// it is open for max, it moves above the min field and relists the min presets. If it is
        /// closed, it opens for min. The popup is placed 25 units above the field's local position.
        /// </summary>
        private void OnMinMoreClick()
        {
            if (_nodeCostList.gameObject.activeSelf)
            {
                if (_showType == "min")
                {
                    _nodeCostList.gameObject.SetActive(false);
                }
                else
                {
                    _showType = "min";
                    _nodeCostList.localPosition = new Vector2(_editMin.transform.localPosition.x, _editMin.transform.localPosition.y + 25);
                    ShowMin();
                }
            }
            else
            {
                _nodeCostList.gameObject.SetActive(true);
                _showType = "min";
                _nodeCostList.localPosition = new Vector2(_editMin.transform.localPosition.x, _editMin.transform.localPosition.y + 25);
                ShowMin();
            }
        }
        /// <summary>
        /// The same toggle logic for the max field, using the max presets.
        /// </summary>
        private void OnMaxMoreClick()
        {
            if (_nodeCostList.gameObject.activeSelf)
            {
                if (_showType == "max")
                {
                    _nodeCostList.gameObject.SetActive(false);
                }
                else
                {
                    _showType = "max";
                    _nodeCostList.localPosition = new Vector2(_editMax.transform.localPosition.x, _editMax.transform.localPosition.y + 25);
                    ShowMax();
                }
            }
            else
            {
                _nodeCostList.gameObject.SetActive(true);
                _showType = "max";
                _nodeCostList.localPosition = new Vector2(_editMax.transform.localPosition.x, _editMax.transform.localPosition.y + 25);
                ShowMax();
            }
        }
        private void ShowMin()
        {
            ShowCostList(_minValues);
        }
        private void ShowMax()
        {
            ShowCostList(_maxValues);
        }
        /// <summary>
        /// Writes `listData[i]` into label i for each label. The preset lists need at least as many
        /// entries as the three labels built in the constructor.
        /// </summary>
        private void ShowCostList(List<int> listData)
        {
            for (int i = 0; i < _listCostLabels.Count; i++)
            {
                var value = listData[i];
                var btn = _listCostLabels[i];
                btn.text = value.ToString();
            }
        }
        /// <summary>
        /// The typed text is ignored here. The presenter reads the field itself through
        /// `GetRoomId`.
        /// </summary>
        private void OnRoomEditEnd( string value )
        {
            _presenter.OnRoomEditEnd();
        }
        public void SetBtnLeftActive(bool active)
        {
            _btnLeft.gameObject.SetActive(active);
        }
        public void SetBtnRightActive(bool active)
        {
            _btnRight.gameObject.SetActive(active);
        }
    }
    /// <summary>
    /// Adapter between the room slots and the grid widget. The element count is the slot count, or
    /// 0 before data is set. Each row is bound to the slot at its index.
    /// </summary>
    public class RoomListAdapter: IUIListAdapter<RoomList>
    {
        private  IIslandRoomListPresenter _presenter;
        private List<AdventureRoom> _rooms;
        public RoomListAdapter()
        {

        }
        /// <summary>
        /// Keeps the caller's list object, not a copy. The presenter's in-place slot changes
        /// therefore show up on the next refresh.
        /// </summary>
        public void SetData(List<AdventureRoom> rooms)
        {
            _rooms = rooms;
        }
        public void SetPresenter(IIslandRoomListPresenter presenter)
        {
            _presenter = presenter;
        }
        public int GetElementCount()
        {
            if (_rooms != null)
            {
                return _rooms.Count;
            }
            return 0;
        }

        /// <summary>
        /// The join listener reads `roomList.index` when clicked, not when bound. A reused element
        /// therefore joins whichever room it currently shows.
        /// </summary>
        public RoomList OnElementBind(RectTransform transform)
        {
            var roomList = new RoomList();
            roomList.Init(transform);
            roomList.btnJoin.onClick.AddListener(() =>
            {
                var index = roomList.index;
                var adventureRoom = _rooms[index];
                if (_presenter != null)
                {
                    _presenter.OnJoinClick(adventureRoom);
                }
            });
            return roomList;
        }

        public void OnElementRepaint(int index, RoomList element)
        {
            
        }

        /// <summary>
        /// Null slots are passed through. `UpdateData` turns them into the empty placeholder.
        /// </summary>
        public void OnElementUpdate(int index, RoomList element)
        {
            element.UpdateData(_rooms[index]);
        }
    }
    /// <summary>
    /// One row of the room list. It has a Normal node with the room details and join button, and an
    /// Empty node shown for null slots.
    /// </summary>
    public class RoomList : UIListElement
    {
        public Button btnJoin;
        private Text _labelRoomId;
        private Text _labelCost;
        private Text _labelState;
        private Text _labelPlayerCount;
        private Image _spriteMap;
        private AdventureRoom _data;

        private Transform _nodeNormal;
        private Transform _nodeEmpty;
        public RoomList() :base()
        {
            
        }
        /// <summary>
        /// Shows Normal or Empty depending on whether `data` is null. The join button is inside
        /// Normal, so it is hidden for empty slots.
        /// </summary>
        public void UpdateData(AdventureRoom data)
        {
            _data = data;
            if (data != null)
            {
                _nodeNormal.gameObject.SetActive(true);
                _nodeEmpty.gameObject.SetActive(false);

                _labelRoomId.text = String.Format("房间号：{0}",data.RoomID);
                _labelCost.text = String.Format("门票：{0}", data.BaseCoin);
                // Any status other than Ready or Game is shown as the finished label.
                if (data.Status == (int)RoomStatu.Ready)
                {
                    _labelState.text = "等待中";
                }
                else if(data.Status == (int)RoomStatu.Game)
                {
                    _labelState.text = "游戏中";
                }
                else
                {
                    _labelState.text = "已结束";
                }
                // A null `Players` list counts as 0, shown as "0/3".
                _labelPlayerCount.text = String.Format("{0}/3", data.Players != null ? data.Players.Count : 0);
                // The map icon is loaded from Resources-style path Textures/IconMap/{MapID} each
                // time a row is updated.
                var imageFile = String.Format("Textures/IconMap/{0}", data.MapID);
                var imageSprite = Manager<ResManager>.Instance.Load<Sprite>(imageFile);
                _spriteMap.sprite = imageSprite;
            }
            else
            {
                _nodeNormal.gameObject.SetActive(false);
                _nodeEmpty.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Finds the row's widgets under Normal. It must run before `UpdateData` or `btnJoin` is
        /// used, since both depend on these fields.
        /// </summary>
        protected override void OnBind()
        {
            _nodeNormal = transform.Find("Normal");
            _nodeEmpty = transform.Find("Empty");

            btnJoin = _nodeNormal.Find("BtnJoin").GetComponent<Button>();
            _labelRoomId = _nodeNormal.Find("LabelRoom").GetComponent<Text>();
            _labelState = _nodeNormal.Find("LabelState").GetComponent<Text>();
            _labelCost = _nodeNormal.Find("LabelCost").GetComponent<Text>();
            _spriteMap = _nodeNormal.Find("Sprite").GetComponent<Image>();
            _labelPlayerCount = _nodeNormal.Find("LabelCount").GetComponent<Text>();
        }
    }
}
