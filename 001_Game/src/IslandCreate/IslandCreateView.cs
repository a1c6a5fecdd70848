/*
 * Builds the room setup dialog from its prefab hierarchy, keeps its widget state, and forwards
 * clicks to an IIslandCreatePresenter. The solo and multiplayer layouts share one cost field and
 * one map toggle group, but each keeps its own cost, step, minimum and map index. Whether the solo
 * node is active decides which set every callback and getter uses. ShowSingle and ShowMultiple
 * swap the nodes and write the stored values back into the shared widgets. SetModel instantiates a
 * preview prefab for the selected model, and ModelPlayer switches that preview to its idle
 * animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Framework.Core;
using Framework.Core.UI;
using Game.Common;
using Game.Common.UI;

namespace Game.IslandCreate
{
    public class IslandCreateView : UIView
    {
        /// <summary>
        /// Set by SetPresenter after construction; the button handlers check it for null before
        /// calling it.
        /// </summary>
        private IIslandCreatePresenter _presenter;

        /// <summary>
        /// Multiplayer map toggle index, starting at 0.
        /// </summary>
        int _mapIndex;

        InputField _editCost;
        /// <summary>
        /// Multiplayer cost, step and minimum; the cost starts at 1000 and moves in steps of 1000.
        /// </summary>
        int _count = 1000;
        int _stepCount = 1000;
        int _minCount = 1000;

        /// <summary>
        /// Solo counterparts: the cost starts at 100, with a step and minimum of 100.
        /// </summary>
        int _singleCount = 100;
        int _singleStepCount = 100;
        int _singleMinCount = 100;

        /// <summary>
        /// Solo map index, starting on toggle 1, the only map toggle the presenter shows in solo
        /// mode.
        /// </summary>
        int _singleMapIndex = 1;

        UIToggleGroup _toggleGroupMap;
        /// <summary>
        /// Images of the map toggles in child order; SetMapChooseEnable turns their raycastTarget
        /// flags on or off to control clicking.
        /// </summary>
        List<Image> _mapToggles = new List<Image>();


        UIToggleGroup _toggleGroupModel;
        /// <summary>
        /// One Sprite image per model toggle, indexed like ModelListConfig.Models in the presenter;
        /// the color marks a model as free or taken.
        /// </summary>
        List<Image> _nodeToggleSprites = new List<Image>();

        Toggle _togglePublic;

        Transform _nodeModel;
        Transform _nodeModelRoot;
        Transform _nodeChooseRoot;

        Button _btnRight;
        Button _btnLeft;
        Button _btnAdd;
        Button _btnDel;
        Button _btnMode;

        Transform _nodeSingle;
        Transform _nodeMultiple;

        UISwitchLayout _switchMode;

        /// <summary>
        /// Index of the model now previewed; -1 means none yet, so the first SetModel call always
        /// builds a preview.
        /// </summary>
        int _model = -1;

        public IslandCreateView(RectTransform transform) : base(transform)
        {
            Button buttonClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            buttonClose.onClick.AddListener(delegate ()
            {
                if (_presenter != null)
                {
                    _presenter.OnCloseClick();
                }

            });

            // Create sits under NodeMultiple and Start under NodeSingle, so only the button in the
            // visible layout can be clicked.
            Button buttonCreate = this.transform.Find("Content/NodeMultiple/BtnCreate").GetComponent<Button>();
            buttonCreate.onClick.AddListener(delegate ()
            {
                if (_presenter != null)
                {
                    _presenter.OnCreateClick();
                }

            });

            Button buttonSingle = this.transform.Find("Content/NodeSingle/BtnStart").GetComponent<Button>();
            buttonSingle.onClick.AddListener(delegate ()
            {
                if (_presenter != null)
                {
                    _presenter.OnSingleStartClick();
                }

            });

            _btnMode = this.transform.Find("Content/BtnMode").GetComponent<Button>();
            _btnMode.onClick.AddListener(delegate ()
            {
                if (_presenter != null)
                {
                    _presenter.OnModeChangeClick();
                }

            });

            // The mode button also carries a UISwitchLayout; ShowSingle sets its activeIndex to 0
            // and ShowMultiple to 1.
            _switchMode = transform.Find("Content/BtnMode").GetComponent<UISwitchLayout>();

            _btnAdd = this.transform.Find("Content/LabelValue/BtnAdd").GetComponent<Button>();
            _btnDel = this.transform.Find("Content/LabelValue/BtnDel").GetComponent<Button>();

            // Add and Del are wired through UIPressButton click events rather than Button.onClick.
            UIPressButton uipressAdd = new UIPressButton(_btnAdd.transform);
            uipressAdd.SetClickEvent(OnAddClick);

            UIPressButton uipressDel = new UIPressButton(_btnDel.transform);
            uipressDel.SetClickEvent(OnDelClick);

            _editCost = this.transform.Find("Content/LabelValue").GetComponent<InputField>();
            // Typed values are checked only when editing ends, in onCountEditEnd.
            _editCost.onEndEdit.AddListener((value) =>
            {
                onCountEditEnd();
            });
            // The field first shows the multiplayer cost, until ShowSingle or ShowMultiple
            // rewrites it.
            _editCost.text = _count.ToString();


            _toggleGroupMap = this.transform.Find("Content/ToggleGroup").GetComponent<UIToggleGroup>();
            for (int i = 0; i < _toggleGroupMap.transform.childCount; i++)
            {
                Transform nodeTog = _toggleGroupMap.transform.GetChild(i);
                Image togSprite = nodeTog.GetComponent<Image>();

                _mapToggles.Add(togSprite);
            }



            _toggleGroupModel = transform.Find("Content/ToggleGroupHead").GetComponent<UIToggleGroup>();
            for (int i = 0; i < _toggleGroupModel.transform.childCount; i++)
            {
                Transform togModel = _toggleGroupModel.transform.GetChild(i);
                Image nodeToggleSprite = togModel.Find("Sprite").GetComponent<Image>();

                _nodeToggleSprites.Add(nodeToggleSprite);

            }

            _togglePublic = transform.Find("Content/NodeMultiple/TogglePublic").GetComponent<Toggle>();



            // Model toggle changes go to the presenter, which may pick a different model; map
            // toggle changes are only stored here.
            _toggleGroupModel.OnValueChange = OnToggleGroupModelChange;
            _toggleGroupMap.OnValueChange = OnToggleGroupMapChange;



            _nodeChooseRoot = transform.Find("Content/ChooseRoot");
            _nodeModelRoot = transform.Find("Content/ModelRoot");

            _nodeSingle = transform.Find("Content/NodeSingle");
            _nodeMultiple = transform.Find("Content/NodeMultiple");

        }


        public void SetPresenter(IIslandCreatePresenter presenter)
        {
            _presenter = presenter;
        }

        public void ShowSingle()
        {
            // Activating the solo node is what switches GetCost, the cost callbacks and map
            // tracking over to the solo values.
            _nodeSingle.gameObject.SetActive(true);
            _nodeMultiple.gameObject.SetActive(false);
            _switchMode.activeIndex = 0;
            _editCost.text = _singleCount.ToString();

            _toggleGroupMap.SetToggleActive(_singleMapIndex);
        }

        public void ShowMultiple()
        {
            _nodeSingle.gameObject.SetActive(false);
            _nodeMultiple.gameObject.SetActive(true);
            _switchMode.activeIndex = 1;
            _editCost.text = _count.ToString();

            _toggleGroupMap.SetToggleActive(_mapIndex);
        }

        public void SetBtnModeEnable(bool enable)
        {
            _btnMode.interactable = enable;
        }

        /// <summary>
        /// Hides or shows a map toggle by child index; the index must be below the group's child
        /// count.
        /// </summary>
        public void SetMapActive(int index, bool active)
        {
            Transform nodeTog = _toggleGroupMap.transform.GetChild(index);

            if (nodeTog != null)
            {
                nodeTog.gameObject.SetActive(active);
            }
        }


        /// <summary>
        /// Turns off raycast hits on the toggle images so they stay visible but cannot be clicked;
        /// the presenter uses this to lock the map when joining.
        /// </summary>
        public void SetMapChooseEnable(bool enable)
        {
            for (int i=0;i< _mapToggles.Count; i++)
            {
                _mapToggles[i].raycastTarget = enable;
            }
        }

        /// <summary>
        /// Disabling the InputField component blocks typing, and the plus and minus buttons are
        /// hidden.
        /// </summary>
        public void SetCostChooseEnable(bool enable)
        {
            _editCost.enabled = enable;
            _btnAdd.gameObject.SetActive(enable);
            _btnDel.gameObject.SetActive(enable);

        }

        public void SetPublicChecked(bool isChecked)
        {
            _togglePublic.isOn = isChecked;
        }

        public bool GetPublicChecked()
        {
            return _togglePublic.isOn;
        }


        public void SetPublicSetEnable(bool enable)
        {
            _togglePublic.enabled = enable;
        }

        /// <summary>
        /// Returns the zero-based active index of the toggle group; the presenter adds one to get
        /// the MapID.
        /// </summary>
        public int GetMapIndex()
        {
            return _toggleGroupMap.GetActiveToggleIndex();
        }

        public void SetMapIndex(int index)
        {            
            _toggleGroupMap.SetToggleActive(index);
        }

        /// <summary>
        /// The toggle is set on every call, but the preview is rebuilt only when the index changes.
        /// Example: SetModel(2) destroys the old preview and instantiates PrefabsPlayer/Player2
        /// under ModelRoot at 3x scale; a second SetModel(2) only sets the toggle again.
        /// </summary>
        public void SetModel(int modelIndex)
        {
            _toggleGroupModel.SetToggleActive(modelIndex);
            

            if (_model == modelIndex)
            { return; }

            _model = modelIndex;

            // Unity's overloaded bool check skips the destroy when no preview exists yet or the
            // old one is already destroyed.
            if (_nodeModel)
            {
                UnityEngine.Object.Destroy(_nodeModel.gameObject);
            }

            string path = string.Format("PrefabsPlayer/Player{0}", modelIndex);
            GameObject prefab = Manager<ResManager>.Instance.Load<GameObject>(path);
            Transform nodeModel = GameObject.Instantiate(prefab).transform;
            nodeModel.SetParent(_nodeModelRoot);
            nodeModel.localPosition = Vector2.zero;
            // localPosition receives a Vector2, which converts to a Vector3 with z = 0.
            nodeModel.localScale = 3 * Vector3.one;
            _nodeModel = nodeModel;
            // The ModelPlayer is not kept; its constructor only switches the preview to the idle
            // animation.
            ModelPlayer modelPlayer = new ModelPlayer(nodeModel);




        }

     

        /// <summary>
        /// Greys out the indices in the list and resets all others to white; a null list resets
        /// every model to white.
        /// </summary>
        public void SetModelDisable(List<int> disableIndexs)
        {
            for (int i = 0; i < _nodeToggleSprites.Count; i++)
            {
                Image toggleSprite = _nodeToggleSprites[i];
                if (disableIndexs!=null&& disableIndexs.Contains(i))
                {          
                    toggleSprite.color = Color.gray;
                }
                else
                {
                    toggleSprite.color = Color.white;
                }

            }
        }

        /// <summary>
        /// Only the color changes; a grey model can still be clicked, and when joining
        /// OnModelSelectClick then skips past it.
        /// </summary>
        public void SetModelEnable(int index, bool enable)
        {
            Image toggleSprite = _nodeToggleSprites[index];
            if (!enable)
            {
                toggleSprite.color = Color.gray;
            }
            else
            {
                toggleSprite.color = Color.white;
            }
        }

        #region callbacks

        void OnToggleGroupModelChange(int index)
        {
            _presenter.OnModelSelectClick(index);
        }

        /// <summary>
        /// Stores the chosen map for whichever layout is visible, so each layout keeps its own
        /// selection.
        /// </summary>
        void OnToggleGroupMapChange(int index)
        {
            if (_nodeSingle.gameObject.activeSelf)
            {
                _singleMapIndex = index;
            }
            else
            {
                _mapIndex = index;
            }
        }




        /// <summary>
        /// Parses, clamps and rounds the typed cost for the visible layout. Text that fails to
        /// parse becomes the minimum, values below the minimum are raised to it, and the rest are
        /// rounded down to a whole step. Example in multiplayer: "2550" gives 2550 / 1000 = 2, so
        /// 2000. In solo, "250" gives 200 and "abc" gives 100.
        /// </summary>
        void onCountEditEnd()
        {
            if (_nodeSingle.gameObject.activeSelf)
            {
                int newCount = _singleMinCount;
                try
                {
                    newCount = int.Parse(_editCost.text);
                }
                catch
                {
                    newCount = _singleMinCount;
                }

                if (newCount < _singleMinCount)
                {
                    newCount = _singleMinCount;

                }

                // The division is on ints, so the rounding down has already happened before
                // FloorToInt.
                _singleCount = Mathf.FloorToInt(newCount / _singleStepCount) * _singleStepCount;
                _editCost.text = _singleCount.ToString();
            }
            else
            {
                int newCount = _minCount;
                try
                {
                    newCount = int.Parse(_editCost.text);
                }
                catch
                {
                    newCount = _minCount;
                }

                if (newCount < _minCount)
                {
                    newCount = _minCount;

                }

                _count = Mathf.FloorToInt(newCount / _stepCount) * _stepCount;
                _editCost.text = _count.ToString();

            }

        }


        /// <summary>
        /// Raises the visible layout's cost by one step; nothing here sets an upper limit.
        /// </summary>
        void OnAddClick()
        {
            if (_nodeSingle.gameObject.activeSelf)
            {
                _singleCount += _singleStepCount;
                _editCost.text = _singleCount.ToString();
            }
            else
            {
                _count += _stepCount;
                _editCost.text = _count.ToString();
            }

        }

        /// <summary>
        /// Lowers the cost by one step, but returns without a change once the cost equals the
        /// minimum.
        /// </summary>
        void OnDelClick()
        {
            if (_nodeSingle.gameObject.activeSelf)
            {
                if (_singleCount == _singleMinCount)
                {
                    return;
                }

                _singleCount -= _singleStepCount;
                _editCost.text = _singleCount.ToString();
            }
            else
            {
                if (_count == _minCount)
                {
                    return;
                }

                _count -= _stepCount;
                _editCost.text = _count.ToString();
            }
        }

        /// <summary>
        /// Returns the stored count, not the field text, so an unfinished edit is not counted until
        /// onCountEditEnd runs.
        /// </summary>
        public int GetCost()
        {
            if (_nodeSingle.gameObject.activeSelf)
            {
                return _singleCount;
            }
            else
            {
                return _count;
            }
        }

        /// <summary>
        /// Sets only the multiplayer cost and field, with no rounding and no minimum; the presenter
        /// uses it to show a joined room's BaseCoin.
        /// </summary>
        public void SetCost(int coin)
        {
            _count = coin;
            _editCost.text = coin.ToString();

        }

        #endregion
    }

    /// <summary>
    /// Wraps a preview instance that has Idle, Walk, Hurt and Attack children; all four are hidden,
    /// then Idle alone is shown again.
    /// </summary>
    public class ModelPlayer
    {
        public Transform transform;


        public Spine.Unity.SkeletonAnimation spineWalk;
        public Spine.Unity.SkeletonGraphic spineIdle;
        public Spine.Unity.SkeletonAnimation spineHurt;
        public Spine.Unity.SkeletonAnimation spineAttack;

        public ModelPlayer(Transform nodeEntity)
        {
            transform = nodeEntity;
            // Idle is a SkeletonGraphic and the other three are SkeletonAnimation; a missing child
            // makes Find return null and the constructor throw.
            spineIdle = transform.Find("Idle").GetComponent<Spine.Unity.SkeletonGraphic>();
            spineWalk = transform.Find("Walk").GetComponent<Spine.Unity.SkeletonAnimation>();
            spineHurt = transform.Find("Hurt").GetComponent<Spine.Unity.SkeletonAnimation>();
            spineAttack = transform.Find("Attack").GetComponent<Spine.Unity.SkeletonAnimation>();
          

            spineIdle.transform.gameObject.SetActive(false);
            spineWalk.transform.gameObject.SetActive(false);
            spineHurt.transform.gameObject.SetActive(false);
            spineAttack.transform.gameObject.SetActive(false);

            spineIdle.transform.gameObject.SetActive(true);


        }
    }
}
