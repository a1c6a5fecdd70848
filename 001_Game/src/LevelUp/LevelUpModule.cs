/*
 * Shows the level-up panel with the player's current level. The view is built once on load, and
 * each open reads Player.Level from the cache, so it shows the level at the moment of opening. The
 * close button closes the module, whose OnClose hides the view.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;

namespace Game.LevelUp
{
    /// <summary>
    /// 显示等级提升成功的界面
    /// </summary>
    public class LevelUpModule : Module
    {
        private LevelUpView _view;

        public LevelUpModule()
        {
        }

        public override void OnLoad(Bundle bundle)
        {
            RectTransform transform = Manager<ViewManager>.Instance.LoadViewEntity("LevelUpView");
            _view = new LevelUpView(transform);
            _view.OnCloseClick = OnCloseClick;
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("LevelUpView");
        }

        public override void OnOpen(Bundle bundle)
        {
            _view.Show();
            Player player = CacheManager.GetData<Player>();
            _view.SetLevel(player.Level);
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }

        public void OnCloseClick()
        {
            Module.CloseModule(ModuleConfig.LevelUp);
        }
    }
}
