/*
 * Drives a game session with text commands ("wait", "show", "click") and asserts on the view dump
 * they produce. One test starts with the server running; the other starts without it, waits for
 * the error dialog, then starts the server and retries.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLogsInAsGuestAndOpensTheHallWithThePlayersData()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", "show HallInfoView");

                Assert.Contains("HallInfoView/Content/UserInfo/Head/TextName text=\"农场主\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"5000\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/RedStone/TextValue text=\"100\"", output);
                // Exactly one player must exist, so logging in as guest creates a single record.
                Assert.Single(session.State.Players);
            }
        }

        [Fact]
        public void ServerDownShowsTheErrorDialogAndRetryStartsOnceItIsUp()
        {
            using (var session = new GameSession(startServer: false))
            {
                // Send returns no output; WaitFor reports whether the retry label appeared.
                session.Send("wait 2", "show DialogView");
                Assert.True(session.WaitFor("DialogView/Content/BtnGroup/BtnOk/Label text=\"重试\""));

                // The server comes up only after the dialog is shown, so the OK click is what
                // retries.
                session.StartServer();
                string output = session.Play("click DialogView/Content/BtnGroup/BtnOk", "wait 5", "show HallInfoView");

                Assert.Contains("HallInfoView/Content/UserInfo/Head/TextName text=\"农场主\"", output);
            }
        }
    }
}
