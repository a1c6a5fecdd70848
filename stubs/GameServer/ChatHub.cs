// Stand-in for the game server: the SignalR hub at /chathub (multiplayer island).
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

namespace GameServer
{
    /// <summary>
    /// The client calls no hub method; the server pushes "Send" with one string
    /// {"Method":..,"Data":{..}}. Methods: ConnectionPlayer, SetModel, StartGame, ExitRoom,
    /// ReceivePlayer, Mining, CancelAuto, Settlement, LeaveGame.
    /// </summary>
    public class ChatHub : Hub
    {
        public static Task Push(IHubContext<ChatHub> hub, string connectionId, string method, object data)
        {
            string text = JsonSerializer.Serialize(new { Method = method, Data = data ?? new object() }, Json.Options);
            return hub.Clients.Client(connectionId).SendAsync("Send", text);
        }
    }
}
