/*
 * Module that owns the introduction popup. OnLoad loads the view entity and wires its close button
 * to OnCloseClick; OnOpen and OnClose show and hide the view, and OnUnload releases the entity.
 * Closing plays a scale-out and passes the module unload to Hide as its action.
 */
using System;
using Framework.Core;
using DG.Tweening;

namespace Game.Introdution
{
    public class Introdution : Module
    {
        private IntrodutionView _view;

        public Introdution()
        {
        }

        public override void OnLoad(Bundle bundle)
        {
            var rect = ViewManager.Instance.LoadViewEntity("IntrodutionView", null);
            _view = new IntrodutionView(rect);
            _view.OnCloseClick = OnCloseClick;
        }

        public override void OnUnload(Bundle bundle)
        {
            ViewManager.Instance.UnloadViewEntity("IntrodutionView", null);
        }

        public override void OnOpen(Bundle bundle)
        {
            _view.Show(AnimationShowType.Scale, 0.35f, Ease.OutBack, 0f);
            _view.Show();
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }

        /// <summary>
        /// The unload is handed to Hide as its action argument rather than called directly, so the
        /// 0.35 s InBack scale-out is started first.
        /// </summary>
        public void OnCloseClick()
        {
            Action action = () =>
            {
                UnLoadModule("Introdution", null);
            };
            _view.Hide(AnimationHideType.Scale, 0.35f, Ease.InBack, 0, action);
        }
    }
}
