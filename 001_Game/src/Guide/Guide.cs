/*
 * Runs the guide overlay as a module. OnLoad builds one GuideView and binds this object as its
 * presenter. OnOpen picks a mode from bundle.StringValue and shows the view around the Transform
 * passed in bundle.ObjectValue. OnClose hides the view and undoes that mode. In Plant mode the
 * bundle's callback is stored and run on close, and a click on the plant highlight requests
 * closing the module.
 */
using Framework.Core;
using UnityEngine;

namespace Game.Guide
{
    public class Guide : Module, IGuidePresenter
    {
        private GuideView _view;
        private string _guideType;

        private System.Action _callback;

        public Guide()
        {
        }

        /// <summary>
        /// OnLoad must run before OnOpen or OnClose, because both use _view without a null check.
        /// </summary>
        public override void OnLoad(Bundle bundle)
        {
            RectTransform view = Manager<ViewManager>.Instance.LoadViewEntity("GuideView", null);
            _view = new GuideView(view);
            _view.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
        }

        public override void OnOpen(Bundle bundle)
        {
            // A type other than Hand or Plant shows the view with neither overlay.
            _view.ShowAsNoMask();
            // 弹窗类型
            this._guideType = bundle.StringValue;
            // 手的类型
             if (_guideType == "Hand")
             {
                 // 手
                 Transform parent = bundle.ObjectValue as Transform;
                 _view.ShowHand(parent);
             }
             else if (_guideType == "Plant")
            {
                _callback = bundle.Callback;
                // 显示框框
                Transform parent = bundle.ObjectValue as Transform;
                _view.ShowPlant(parent);
            }
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
            // The _guideType left by the last OnOpen decides which overlay is undone.
            if (_guideType == "Hand")
            {
                _view.HideHand();
            }
            else if (_guideType == "Plant")
            {
                _view.HidePlant();
                if (_callback != null)
                {
                    _callback();
                }
            }
        }

        public void OnCloseClick()
        {
            CloseModule("Guide", null);
        }
        
    }
}
