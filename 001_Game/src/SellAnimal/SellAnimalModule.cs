/*
 * Runs the sell-animal popup. OnLoad creates the SellAnimalView and binds this module as
 * presenter. OnOpen looks up the AnimalConfig entry for the LiveStock passed in, shows the view,
 * then hands it the bundle's confirm callback and the data.
 */
using Game.Common;
using Framework.Core;
using UnityEngine;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;

namespace Game.SellAnimal
{
    public class SellAnimalModule : Module, ISellAnimalPresenter
    {
        private SellAnimalView _view;

        public SellAnimalModule()
        {
        }

        public override void OnLoad(Bundle bundle)
        {
            RectTransform entity = Manager<ViewManager>.Instance.LoadViewEntity("SellAnimalView", null);
            _view = new SellAnimalView(entity);
            _view.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("SellAnimalView", null);
        }

        public override void OnOpen(Bundle bundle)
        {
            var confirmCallback = bundle.Callback;

            var data = bundle.ObjectValue as LiveStock;
            var animalConfigCache = CacheManager.GetData<AnimalConfig>();
            var animalItem = animalConfigCache.data.Find(x => x.AnimalNo == data.AnimalNo);

            _view.Show();
            // Set after Show; the view's own parameterless Hide and its close handler clear this
            // callback.
            _view.SetConfirmCallback(confirmCallback);
            _view.SetData(data, animalItem);
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }

        public void OnCloseClick()
        {
            // The module is closed only once the hide completes.
            _view.Hide(onComplete: () =>
            {
                CloseModule("SellAnimal", null);
            });
        }
    }
}
