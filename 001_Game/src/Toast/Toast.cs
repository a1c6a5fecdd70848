/*
 * Shows short text notices. Loading registers a handler for the "Toast" event and creates the
 * view, and both that event and opening the module pass a bundle to one router. The router shows
 * the bundle's string with a scale-in animation and hides the view three seconds later.
 */
using Framework.Core;
using System.Collections.Generic;
using UnityEngine;
using Game.Common.UI;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using Game.Common;

namespace Game.Toast
{
    public class Toast : Module {

        ToastView _view;
        public Toast()
        {

        }

        public override void OnLoad(Bundle bundle)
        {
            EventManager.Register("Toast", OnToastRouter);
            RectTransform rectTransform = Manager<ViewManager>.Instance.LoadViewEntity("ToastView");
            _view = new ToastView(rectTransform);
            
        }

        public override void OnUnload(Bundle bundle)
        {
            EventManager.UnRegister("Toast", null);
            Manager<ViewManager>.Instance.UnloadViewEntity("ToastView");
        }

        public override void OnOpen(Bundle bundle)
        {
            OnToastRouter(bundle);
        }

        public override void OnClose(Bundle bundle)
        {
            
        }

        void OnToastRouter(Bundle bundle)
        {
            if (_view == null)
            {
                // Before the view exists, the request is turned into an open of this module
                // instead of being shown.
                OpenModule("Toast", bundle);
                return;
            }

            // A null bundle shows nothing.
            if (bundle != null)
            {
               
                _view.Show(AnimationShowType.SCALE,0.35f,Ease.OutBack,0f);
                _view.SetLabel(bundle.StringValue);
                // Each toast starts its own three-second timer, and earlier timers keep running.
                StartCoroutine(WaitToClose(3f));
            }
        }

        IEnumerator WaitToClose(float deltaTime)
        {
            yield return new WaitForSeconds(deltaTime);
            _view.Hide();                       
        }      
    }
}
