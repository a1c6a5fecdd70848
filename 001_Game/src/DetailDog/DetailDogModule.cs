/*
 * Module that drives the dog detail popup. OnLoad loads the DetailDogView prefab and builds the
 * view, OnOpen reads the dog's data from the bundle and shows it, OnClose hides it, and OnUnload
 * releases the prefab.
 */
using Framework.Core;
using UnityEngine;
namespace Game.DetailDog
{
    public class DetailDogModule : Module
    {
        DetailDogView _view;
        public DetailDogModule()
        {
        }

        public override void OnLoad(Bundle bundle)
        {
            var prefab = Manager<ViewManager>.Instance.LoadViewEntity("DetailDogView");
            _view = new DetailDogView(prefab);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("DetailDogView");
        }

        public override void OnOpen(Bundle bundle)
        {
            // Dog, DogExpried and Used are read with direct casts, so the bundle must carry all
            // three with exactly these types. IsSelf is optional and defaults to true.
            var dog = (int)bundle.objectDict["Dog"];
            var dogExpried = (System.DateTime)bundle.objectDict["DogExpried"];
            var used = (bool)bundle.objectDict["Used"];
            bool isSelf;
            if (bundle.objectDict.ContainsKey("IsSelf"))
            {
                isSelf = (bool)bundle.objectDict["IsSelf"];
            }
            else
            {
                isSelf = true;
            }
            _view.ShowAsNoMask();
            _view.SetData(used, dog, dogExpried, isSelf);
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }
    }
}
