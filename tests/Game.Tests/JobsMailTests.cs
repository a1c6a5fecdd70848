using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// J44-J58: mail, the 7-day check-in, daily tasks, the new player's treasure tasks and invites, played from the Hall.
    /// </summary>
    public class JobsMailTests
    {
        const string Email = "click HallView/Map/Content/BtnEmail";
        const string Mails = "EmailView/Content/ScrollView/Viewport/Content/";

        [Fact]
        public void J44ReadsAMailWithoutAttachments()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Email, "wait 2", "click " + Mails + "3", "wait 1", "show EmailView");

                Assert.Contains(Mails + "3/Content/SpriteOpened", output);
                Assert.Contains("EmailView/Content/NodeDetail/LabelTitle text=\"停机维护通知\"", output);
                Assert.Contains("EmailView/Content/NodeDetail/BtnDel [button]", output);
                lock (session.State)
                {
                    var mails = session.State.Players.Values.Single().Mails;
                    Assert.Equal(1, mails.Single(x => x.MailID == 4).MailState);
                    Assert.Equal(0, mails.Single(x => x.MailID == 1).MailState);
                }
            }
        }
    }
}
