using System;
using System.Threading.Tasks;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The framework and the game in this process: the first scene starts the hot-update assembly
    /// against the server stand-in, then modules are opened by name and by event.
    /// </summary>
    public class ModuleTests
    {
        [Fact]
        public void ModulesOpenByNameAndByEventAndAPressAndHoldPopupShowsWhileHeld()
        {
            Assert.NotNull(typeof(Game.Main).Assembly);
            var server = GameServerHost.Start();
            try
            {
                Environment.SetEnvironmentVariable("FARM_SERVER", GameServerHost.UrlOf(server));
                Environment.SetEnvironmentVariable("FARM_DATA", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "farm-test-" + Guid.NewGuid().ToString("N")));
                new GameObject("FrameworkEngine").AddComponent<FrameworkEngine>();
                Engine.Run(3);
                Assert.True(ModuleManager.Instance.IsModuleOpen("Hall"));

                ModuleManager.Instance.OpenModule("Setting", null);
                Engine.Run(1);
                Assert.True(ModuleManager.Instance.IsModuleOpen("Setting"));
                Assert.True(FrameworkEngine.Instance.UIRoot.Find("SettingView").gameObject.activeSelf);

                EventManager.Post("Toast", new Bundle { StringValue = "种子不足" });
                Engine.Run(1);
                Assert.Contains("ToastView/Content/Label text=\"种子不足\"", Engine.Show("FrameworkEngine/UIRoot/ToastView", "FrameworkEngine/UIRoot"));
                Engine.Run(3);
                Assert.False(FrameworkEngine.Instance.UIRoot.Find("ToastView").gameObject.activeSelf);

                // A press-and-hold popup is seen only while the finger is down, which the Player's
                // commands can't show: the warehouse dog's detail opens on pointer down, closes on up.
                Module.OpenModule("Warehouse", new Bundle { StringValue = "dog" });
                Engine.Run(1);
                var dog = FrameworkEngine.Instance.UIRoot.Find("WarehouseView/Content/ViewRoot/ViewCrop/ScrollViewDog/Viewport/Content/2/Content/Bg").GetComponent<PointerDownUpAdapter>();
                dog.OnPointerDown(null);
                Engine.Run(0.5f);
                Assert.Contains("DetailDogView/Content/Item/LabelName text=\"藏獒\"", Engine.Show("FrameworkEngine/UIRoot/DetailDogView", "FrameworkEngine/UIRoot"));
                dog.OnPointerUp(null);
                Engine.Run(0.5f);
                Assert.False(FrameworkEngine.Instance.UIRoot.Find("DetailDogView").gameObject.activeSelf);
            }
            finally
            {
                // Off this thread: the frame loop's SynchronizationContext is installed here and runs only in Step.
                Task.Run(() => server.StopAsync()).Wait();
            }
        }
    }
}
