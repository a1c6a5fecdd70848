// Stand-in for the game server: the transport rules (PUT JSON, X-Session, ErrorCode, 402) and the route table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    /// <summary>
    /// One request: the state, the caller's player (null only for Login) and the JSON body.
    /// </summary>
    public class Call
    {
        public ServerState State;
        public PlayerState Me;
        public JsonObject Req;
        public HttpContext Http;

        public int Int(string name)
        {
            JsonNode node = Req[name];
            return node != null && node.GetValueKind() == JsonValueKind.Number ? node.GetValue<int>() : 0;
        }

        public string Str(string name)
        {
            JsonNode node = Req[name];
            return node != null && node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : null;
        }

        /// <summary>
        /// This server's address as the client reached it, e.g. "http://127.0.0.1:5080".
        /// </summary>
        public string BaseUrl
        {
            get { return Api.BaseUrl(Http); }
        }
    }

    public static class Api
    {
        /// <summary>
        /// Path -> handler; a handler returns the reply's fields (ErrorCode 0 is added unless it sets one).
        /// </summary>
        public static readonly Dictionary<string, Func<Call, object>> Routes = new Dictionary<string, Func<Call, object>>();

        // Paths answered without a session.
        public static readonly HashSet<string> Open = new HashSet<string> { "/Player/Login" };

        // GET tables served from files/ under another path.
        public static readonly Dictionary<string, string> FileRoutes = new Dictionary<string, string>
        {
            ["/GameParameter/GameParameters"] = "game_parameters.json",
            ["/AdventureSingle/ModelList"] = "model_list.json",
            ["/Version/Manifest"] = "manifest.json",
        };

        static Api()
        {
            PlayerEndpoints.Map(Routes);
            FarmEndpoints.Map(Routes);
            HallEndpoints.Map(Routes);
            MailEndpoints.Map(Routes);
            QuestEndpoints.Map(Routes);
            ShopEndpoints.Map(Routes);
            AuctionEndpoints.Map(Routes);
            ProfileEndpoints.Map(Routes);
            RankEndpoints.Map(Routes);
            RanchEndpoints.Map(Routes);
            MarketEndpoints.Map(Routes);
            WarehouseEndpoints.Map(Routes);
            IslandSingleEndpoints.Map(Routes);
            ColosseumEndpoints.Map(Routes);
            IslandRoomEndpoints.Map(Routes);
        }

        public static object Error(int code, string message)
        {
            return new { ErrorCode = code, Error = message };
        }

        public static async Task Handle(HttpContext context, ServerState state)
        {
            string path = context.Request.Path.Value ?? "/";
            Func<Call, object> handler;
            bool known = Routes.TryGetValue(path, out handler);

            if (HttpMethods.IsGet(context.Request.Method) && !known)
            {
                await ServeFile(context, state, path);
                return;
            }

            JsonObject req = null;
            try
            {
                string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
                req = body.Length > 0 ? JsonNode.Parse(body) as JsonObject : null;
            }
            catch (JsonException)
            {
            }

            object result;
            lock (state)
            {
                Call call = new Call { State = state, Me = state.Find(context.Request.Headers["X-Session"]), Req = req ?? new JsonObject(), Http = context };
                if (call.Me == null && !Open.Contains(path))
                {
                    result = Error(402, "session expired");
                }
                else
                {
                    result = known ? handler(call) : new object();
                }
                // Serialized inside the lock: the reply shares lists with the state.
                result = JsonSerializer.Serialize(result, Json.Options);
            }
            await WriteJson(context, (string)result);
        }

        static async Task ServeFile(HttpContext context, ServerState state, string path)
        {
            string name = null;
            if (FileRoutes.TryGetValue(path, out name) == false && path.StartsWith("/files/", StringComparison.Ordinal))
            {
                name = Path.GetFileName(path);
            }
            string file = name != null ? Path.Combine(state.FilesDir, name) : null;
            if (file == null || File.Exists(file) == false)
            {
                await WriteJson(context, "{\"ErrorCode\":0}");
                return;
            }
            if (file.EndsWith(".json", StringComparison.Ordinal))
            {
                // "{server}" in a table (picture addresses) is this server's address.
                context.Response.ContentType = "application/json; charset=utf-8";
                await context.Response.WriteAsync(File.ReadAllText(file).Replace("{server}", BaseUrl(context)));
                return;
            }
            context.Response.ContentType = file.EndsWith(".png", StringComparison.Ordinal) ? "image/png" : "application/octet-stream";
            await context.Response.SendFileAsync(file);
        }

        public static string BaseUrl(HttpContext context)
        {
            return context.Request.Scheme + "://" + context.Request.Host;
        }

        static async Task WriteJson(HttpContext context, string json)
        {
            // Every reply carries ErrorCode; 0 when the handler set none.
            if (json.StartsWith("{\"ErrorCode\":", StringComparison.Ordinal) == false)
            {
                json = json == "{}" ? "{\"ErrorCode\":0}" : "{\"ErrorCode\":0," + json.Substring(1);
            }
            context.Response.StatusCode = 200;
            context.Response.ContentType = "application/json; charset=utf-8";
            await context.Response.WriteAsync(json);
        }
    }
}
