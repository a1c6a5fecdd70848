/*
 * Runs the settings panel as a module. OnLoad builds the SettingView, wires its callbacks to this
 * class and pushes the stored volumes into the sliders. OnOpen plays the slide-in animation,
 * refreshes the sliders and picks a layout from the bundle's string. Volume changes go to both
 * audio managers and are saved in SettingInfo, so later loads and opens restore them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Framework.Core;
using Framework.Native.WeChat;
using Game.Common;
using Game.Common.FarmData;
using Game.Service;

namespace Game.Setting
{
    public class Setting :Module
    {
        private SettingView _settingView;
        public override void OnLoad(Bundle bundle)
        {
            RectTransform viewT = Manager<ViewManager>.Instance.LoadViewEntity("SettingView");
            _settingView = new SettingView(viewT);
            _settingView.onBgmValueChange = OnBgmValueChange;
            _settingView.onSfxValueChange = OnSfxValueChange;
            _settingView.OnCloseClick = OnCloseClick;
            _settingView.OnQuitClick = OnQuitClick;
            _settingView.OnShareClick = OnShareClick;

            // The callbacks are assigned first. If setting a slider changes its value, Unity's
            // onValueChanged fires and the stored volume is applied to the audio managers right
            // away.
            _settingView.SetBgm(SettingInfo.Instance.bgmValue.Value);
            _settingView.SetSfx(SettingInfo.Instance.sfxValue.Value);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("SettingView");
        }

        public override void OnOpen(Bundle bundle)
        {
            _settingView.Show(AnimationShowType.TranslateFromBottomToTop, 0.35f, Ease.OutBack);
            _settingView.SetBgm(SettingInfo.Instance.bgmValue.Value);
            _settingView.SetSfx(SettingInfo.Instance.sfxValue.Value);
            // "game" and "singleGame" both use the in-game layout and load the auto flags;
            // "singleGame" also hides the auto-ore toggle. A null bundle or any other string gives
            // the out-of-game layout, and the auto flags are not touched.
            if (bundle != null && bundle.StringValue == "game")
            {
                _settingView.SetIsInGame(true, false);
                PlayerInfo playerInfo = PlayerInfo.Instance;
                _settingView.SetAutoOre(playerInfo.AutoOre.Value);
                _settingView.SetAutoDice(playerInfo.AutoDice.Value);
            }
            else if (bundle != null && bundle.StringValue == "singleGame")
            {
                _settingView.SetIsInGame(true, true);
                PlayerInfo playerInfo = PlayerInfo.Instance;
                _settingView.SetAutoOre(playerInfo.AutoOre.Value);
                _settingView.SetAutoDice(playerInfo.AutoDice.Value);
            }
            else
            {
                _settingView.SetIsInGame(false, false);
            }
        }

        public override void OnClose(Bundle bundle)
        {
            _settingView.Hide();
        }

        public void OnCloseClick()
        {
            // The module is closed by name only after the hide animation completes, inside its
            // callback.
            _settingView.Hide(AnimationHideType.TranslateFromTopToBottom, 0.35f, Ease.InBack, 0, () =>
            {
                Module.CloseModule("Setting");
            });
        }

        public void OnQuitClick()
        {
            // The player is logged out first, then the game quits.
            FarmTool.Logout();
            FarmTool.QuitGame();
        }

        public void OnBgmValueChange(float value)
        {
            // ---------这里要注意，不同项目的AudioManager是不一样个，修改的时候 注意一下 其他项目AudioManager的创建方式
            // 不要引用到其他项目 的AudioManager  要不然会报错
            Manager<AudioManager>.Instance.SetBgmValue(value);
            // Both managers receive the same value so their volume levels stay in step with the
            // slider.
            MonoAdapterManager<AudioPlusManager>.Instance.SetBgmValue(value);
            SettingInfo.Instance.bgmValue.Value = value;
        }

        public void OnSfxValueChange(float value)
        {
            Manager<AudioManager>.Instance.SetSfxValue(value);
            MonoAdapterManager<AudioPlusManager>.Instance.SetSfxValue(value);
            // The value is saved after the managers are updated, so the next OnLoad or OnOpen
            // pushes it back into the slider.
            SettingInfo.Instance.sfxValue.Value = value;
        }

        public void OnShareClick()
        {
            string title = "【新阳光农场】";
            Player player = CacheManager.GetData<Player>();
            string url = "www.farm-share.example";
            string content = "体验最真实的田园生活！种植、收获、生产，饲养可爱的宠物来照料你的牧场,宠物还可以参加斗兽节比赛获取红包奖励哦!";
            WeChatMgr.Instance.ShareUrl(title,url, content, 0);
        }
      
    }
}
