using System;
using System.Threading.Tasks;
using Framework.Core;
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
        public void ModulesOpenByNameAndToastShowsOnItsEventThenHides()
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
            }
            finally
            {
                // Off this thread: the frame loop's SynchronizationContext is installed here and runs only in Step.
                Task.Run(() => server.StopAsync()).Wait();
            }
        }
    }
}
