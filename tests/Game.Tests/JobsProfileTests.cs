using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// J59-J71: the profile, settings and information screens, played from the Hall.
    /// </summary>
    public class JobsProfileTests
    {
        const string Head = "click HallInfoView/Content/UserInfo/Head/IconMask/ImgIcon";

        [Fact]
        public void J59EditsTheProfileMessageAndBrowsesTheVipTiersToTheRecharge()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Head, "wait 2",
                    "type UserView/Content/EditSign 今天也要好好种菜", "wait 1",
                    "click UserView/Content/Vip", "wait 2",
                    "click VipView/Content/BtnRight", "click VipView/Content/BtnRight", "wait 1", "show VipView/Content",
                    "click VipView/Content/BtnRecharge", "wait 2", "show ShopView/Content/ViewRoot/ViewRedStone");

                Assert.Contains("VipView/Content/VipTitle/LabelVip text=\"VIP2礼包\"", output);
                Assert.Contains("VipView/Content/Description3/LabelValue text=\"可解锁第<color=yellow>6</color>块土地。\"", output);
                Assert.Contains("ViewRedStone/ScrollView/Viewport/Content/0/Content/LabelName text=\"60元宝\"", output);
                lock (session.State)
                {
                    Assert.Equal("今天也要好好种菜", session.State.Players.Values.Single().Player.Intro);
                }
            }
        }

        [Fact]
        public void J60RequestsAnSmsCodeAndStartsTheCooldown()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Head, "wait 2", "click UserView/Content/BtnRealConfirm", "wait 2",
                    "type RealConfirmView/Content/NodeNotConfirm/EditTelephone 13800138000",
                    "click RealConfirmView/Content/NodeNotConfirm/BtnCode", "wait 1",
                    "show ToastView", "show RealConfirmView/Content/NodeNotConfirm");

                Assert.Contains("ToastView/Content/Label text=\"发送成功等待接收手机验证码！\"", output);
                Assert.Contains("NodeNotConfirm/LabelTime text=\"60秒后可获取\"", output);
                Assert.DoesNotContain("NodeNotConfirm/BtnCode", output.Substring(output.LastIndexOf("> show RealConfirmView")));
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal("13800138000", me.SmsMobile);
                    Assert.Equal(6, me.SmsCode.Length);
                }
            }
        }
    }
}
