// Stand-in for the game server: builds and starts the web app (HTTP API, config tables, /chathub).
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public static class GameServerHost
    {
        /// <summary>
        /// The app, not started; args as on the command line (--urls ...). filesDir defaults to files/ beside the assembly.
        /// </summary>
        public static WebApplication Build(string[] args, string filesDir = null)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                // No file watchers for the config: tests start many servers in one process.
                Args = args.Append("--hostBuilder:reloadConfigOnChange=false").ToArray(),
                ApplicationName = typeof(GameServerHost).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory,
            });
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.AddSingleton(new ServerState(filesDir ?? Path.Combine(AppContext.BaseDirectory, "files")));
            builder.Services.AddSignalR();

            WebApplication app = builder.Build();
            ServerState state = app.Services.GetRequiredService<ServerState>();
            app.MapHub<ChatHub>("/chathub");
            app.MapFallback("{**path}", (HttpContext context) => Api.Handle(context, state));
            return app;
        }

        /// <summary>
        /// Starts in-process on url ("http://127.0.0.1:0" takes a free port); UrlOf gives the bound address.
        /// </summary>
        public static WebApplication Start(string url = "http://127.0.0.1:0", string filesDir = null)
        {
            WebApplication app = Build(new string[0], filesDir);
            app.Urls.Clear();
            app.Urls.Add(url);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        public static string UrlOf(WebApplication app)
        {
            return app.Urls.First();
        }

        public static ServerState StateOf(WebApplication app)
        {
            return app.Services.GetRequiredService<ServerState>();
        }
    }
}
