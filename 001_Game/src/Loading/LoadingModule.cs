/*
 * Shows a loading panel while scene modules load. On load it creates the view and hooks the
 * ModuleManager's load-start and load-end events, and on unload it removes the same handlers. Load
 * start shows the panel and resets its text; load end hides it.
 */
using Framework.Core;
using UnityEngine;

namespace Game.Loading
{
    /// <summary>
    /// Module：场景加载
    /// </summary>
    public class LoadingModule : Module
    {
        private LoadingView _view;

        public LoadingModule()
        {
        }

        public override void OnLoad(Bundle bundle)
        {
            // Opens this module itself as part of loading, before its view is created.
            Module.OpenModule(ModuleConfig.Loading);
            RectTransform viewEntity = Manager<ViewManager>.Instance.LoadViewEntity("LoadingView");
            _view = new LoadingView(viewEntity);
            //加载模块回调
            Manager<ModuleManager>.Instance.OnSceneModuleLoadStart += OnModuleStartLoad;
            Manager<ModuleManager>.Instance.OnSceneModuleLoadEnd += OnModuleEndLoad;
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("LoadingView");
            // The same method groups are removed as were added, so no handler outlives the unload.
            Manager<ModuleManager>.Instance.OnSceneModuleLoadStart -= OnModuleStartLoad;
            Manager<ModuleManager>.Instance.OnSceneModuleLoadEnd -= OnModuleEndLoad;
        }

        public override void OnOpen(Bundle bundle)
        {
            
        }

        public override void OnClose(Bundle bundle)
        {
        }

        private void OnModuleStartLoad()
        {
            _view.Show();
            _view.ResetProgress();
        }

        private void OnModuleLoading()
        {
        }

        private void OnModuleEndLoad()
        {
            _view.Hide();
        }

    }
}
