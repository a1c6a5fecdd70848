/*
 * Shows the crop panel. It lists the player's crops in a grid list through CropListAdapter, shows
 * a food count, and offers make, sell and close buttons. The view and its adapter share one
 * presenter. Clicks on make, sell and crop rows go to that presenter and do nothing until
 * SetPresenter has been called.
 */
using System.Collections.Generic;
using Game.Common;
using Game.Common.FarmConfigData;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Ranch
{
    public class CropAddView : UIView
    {
        private IRanchPresenter _presenter;

        private Button _btnMake;
        private Button _btnClose;
        private Text _textFoodCount;
        private Button _btnSell;

        private CropListAdapter _cropListAdapter;
        private UIGridListView2 _cropListView;
        private GameObject _objNoCrops;
        
        /// <summary>
        /// Wires the controls through fixed child paths under Content, so the panel prefab must
        /// contain them.
        /// </summary>
        public CropAddView(RectTransform rectTranform) : base(rectTranform)
        {
            _btnMake = transform.Find("Content/BtnMake").GetComponent<Button>();
            _btnMake.onClick.AddListener(OnMakeClick);
            
            _btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(()=>
            {
                Hide();
            });
            
            _btnSell = transform.Find("Content/BtnSell").GetComponent<Button>();
            _btnSell.onClick.AddListener(OnFoodSellClick);
            
            _textFoodCount = transform.Find("Content/FoodCount/LabelValue").GetComponent<Text>();
            
            _cropListView = new UIGridListView2();
            // The scroll view must already carry a MonoBehaviourAdapter, because GetComponent does
            // not add one.
            MonoBehaviourAdapter monoAdapter = transform.Find("Content/ScrollView").GetComponent<MonoBehaviourAdapter>();
            _cropListView.InitMonoAdapter(monoAdapter);
            _cropListAdapter = new CropListAdapter();
            _cropListView.SetListAdapter(_cropListAdapter);
            
            _objNoCrops = transform.Find("Content/LabelNoCrops").gameObject;
        }
        
        public void SetPresenter(IRanchPresenter presenter)
        {
            _presenter = presenter;
            // The adapter needs the same presenter, because crop row clicks go through it and not
            // through this view.
            _cropListAdapter.SetPresenter(_presenter);
        }
        
        /// <summary>
        /// Replaces the adapter's list and refreshes at once, so the grid never renders stale rows.
        /// </summary>
        public void SetCrops(List<Item> items)
        {
            _cropListAdapter.SetData(items);
            _cropListView.Refresh();
        }
        
        public void SetNoCrops(bool active)
        {
            _objNoCrops.SetActive(active);
        }

        public void RefreshCropList()
        {
            _cropListView.Refresh();
        }

        public void SetFoodCount(int foodCount)
        {
            _textFoodCount.text = foodCount.ToString();
        }
        
        private void OnMakeClick()
        {
            if (_presenter != null)
            {
                _presenter.OnFoodMake();
            }
        }

        private void OnFoodSellClick()
        {
            if (_presenter != null)
            {
                _presenter.OnFoodSell();
            }
        }
    }
}
