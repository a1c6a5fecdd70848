/*
 * Module that drives the glove detail popup. It loads and builds DetailGloveView on load, shows
 * the view and passes it the bundle's card on open, hides it on close, and releases the prefab on
 * unload.
 */
using Framework.Core;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;
namespace Game.DetailGlove
{
    public class DetailGlove : Module
    {
        DetailGloveView _view;
        public DetailGlove()
        {
        }

        public override void OnLoad(Bundle bundle)
        {
            var prefab = Manager<ViewManager>.Instance.LoadViewEntity("DetailGloveView");
            _view = new DetailGloveView(prefab);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("DetailGloveView");
        }

        public override void OnOpen(Bundle bundle)
        {
            // The as cast gives null when ObjectValue is not a PlayerItemCard, and that null is
            // passed on to SetData unchanged.
            var card = bundle.ObjectValue as PlayerItemCard;
            _view.ShowAsNoMask();
            _view.SetData(card);
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }
    }
}
