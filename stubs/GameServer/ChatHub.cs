// Stand-in for the game server: the SignalR hub at /chathub (multiplayer island).
using System;
using System.Collections.Concurrent;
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
        // Open connections, so that the server can drop one (the client then reconnects).
        static readonly ConcurrentDictionary<string, HubCallerContext> Connections = new ConcurrentDictionary<string, HubCallerContext>();

        public override Task OnConnectedAsync()
        {
            Connections[Context.ConnectionId] = Context;
            return base.OnConnectedAsync();
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            Connections.TryRemove(Context.ConnectionId, out _);
            return base.OnDisconnectedAsync(exception);
        }

        public static void Drop(string connectionId)
        {
            HubCallerContext context;
            if (Connections.TryGetValue(connectionId, out context))
            {
                context.Abort();
            }
        }

        public static Task Push(IHubContext<ChatHub> hub, string connectionId, string method, object data)
        {
            string text = JsonSerializer.Serialize(new { Method = method, Data = data ?? new object() }, Json.Options);
            return hub.Clients.Client(connectionId).SendAsync("Send", text);
        }
    }
}
