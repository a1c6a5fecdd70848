/*
 * Shows a confirmation dialog on its own view entity, "DialogQuitView", driven by its own event,
 * "DialogQuit", so it works apart from the other dialog modules. Posting that event with a Bundle
 * sets the message from StringValue and renames the buttons from the stringDict entries "ok" and
 * "cancel". The click handlers hide the view, then run the callbackDict entry under the same key.
 * Loading registers the event and unloading removes it along with the view.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common.UI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Dialog
{
    public class DialogQuit : Module, IDialogPresenter
    {
        private DialogView _view;
        /// <summary>
        /// Holds the Bundle from the latest "DialogQuit" event. Only the click handlers read it.
        /// </summary>
        private Bundle _bundle;

        public DialogQuit() : base()
        {

        }

        public override void OnLoad(Bundle bundle)
        {
            var rect = ViewManager.Instance.LoadViewEntity("DialogQuitView");
            _view = new DialogView(rect);
            _view.SetPresenter(this);
            EventManager.Register("DialogQuit", OnRouter);
        }

        public override void OnUnload(Bundle bundle)
        {
            EventManager.UnRegister("DialogQuit");
            ViewManager.Instance.UnloadViewEntity("DialogQuitView");
        }

        public override void OnOpen(Bundle bundle)
        {

        }

        public override void OnClose(Bundle bundle)
        {

        }

        private void OnRouter(Bundle bundle)
        {
            if (bundle != null)
            {
                _view.Show(AnimationShowType.ShowFromBottom, 0.35f, Ease.OutBack);
                _view.SetLabel(bundle.StringValue);
                _bundle = bundle;
                if (bundle.stringDict.ContainsKey("ok"))
                {
                    var okLabel = bundle.stringDict["ok"];
                    _view.SetOkBtn(true, okLabel);
                }
                else
                {
                    // With no ok label, SetOkBtn falls back to its default text, so the OK button
                    // shows on every quit dialog.
                    _view.SetOkBtn(true);
                }
 
                if (bundle.stringDict.ContainsKey("cancel"))
                {
                    var okLabel = bundle.stringDict["cancel"];
                    _view.SetCancelBtn(true, okLabel);
                }
                else
                {
                    // Hidden unless a cancel label is given, even if a cancel callback is present.
                    _view.SetCancelBtn(false);
                }              
            }
        }


        public void OnOkClick()
        {
            _view.Hide();
            // The callback is optional. Without one, the button only hides the dialog.
            if (_bundle.callbackDict.ContainsKey("ok"))
            {
                var onOkClick = _bundle.callbackDict["ok"];
                onOkClick();
            }
        }

        public void OnCancelClick()
        {
            _view.Hide();
            if (_bundle.callbackDict.ContainsKey("cancel"))
            {
                var onCancelClick = _bundle.callbackDict["cancel"];
                onCancelClick();
            }
        }
    }
}
