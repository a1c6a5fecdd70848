// Stand-in for the game server: `dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080`.
using GameServer;

GameServerHost.Build(args).Run();
