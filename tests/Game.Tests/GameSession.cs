using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using Microsoft.AspNetCore.Builder;

namespace Game.Tests
{
    /// <summary>
    /// Runs the game as a player does: the server stand-in in-process on a free loopback port, the
    /// Player as a child process reading commands on its standard input, with fresh saved data.
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        public WebApplication Server;
        public ServerState State;
        public readonly string Url = "http://127.0.0.1:" + FreePort();
        readonly string _dataDir = Path.Combine(Path.GetTempPath(), "farm-test-" + Guid.NewGuid().ToString("N"));
        readonly StringBuilder _output = new StringBuilder();
        string _filesDir;
        Process _player;

        public GameSession(bool startServer = true)
        {
            if (startServer)
            {
                StartServer();
            }
        }

        /// <summary>
        /// The server starts on a copy of its files: seed edits files/seed.json, files may change the other tables.
        /// </summary>
        public GameSession(Action<JsonNode> seed, Action<string> files = null)
        {
            _filesDir = Path.Combine(Path.GetTempPath(), "farm-files-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_filesDir);
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "files")))
            {
                File.Copy(file, Path.Combine(_filesDir, Path.GetFileName(file)));
            }
            string seedFile = Path.Combine(_filesDir, "seed.json");
            JsonNode node = JsonNode.Parse(File.ReadAllText(seedFile));
            seed(node);
            File.WriteAllText(seedFile, node.ToJsonString());
            files?.Invoke(_filesDir);
            StartServer();
        }

        public void StartServer()
        {
            Server = GameServerHost.Start(Url, _filesDir);
            State = GameServerHost.StateOf(Server);
        }

        /// <summary>
        /// Starts a fresh Player process when none runs (a restart keeps the saved data) and sends it the commands (one a line).
        /// </summary>
        public void Send(params string[] commands)
        {
            if (_player == null)
            {
                var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
                info.ArgumentList.Add(PlayerDll());
                info.Environment["FARM_SERVER"] = Url;
                info.Environment["FARM_DATA"] = _dataDir;
                _player = Process.Start(info);
                _player.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
                _player.ErrorDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
                _player.BeginOutputReadLine();
                _player.BeginErrorReadLine();
            }
            foreach (string command in commands)
            {
                _player.StandardInput.WriteLine(command);
            }
            _player.StandardInput.Flush();
        }

        /// <summary>
        /// Waits until the Player has printed text; true when it did.
        /// </summary>
        public bool WaitFor(string text, int seconds = 60)
        {
            for (int i = 0; i < seconds * 10; i++)
            {
                if (Output.Contains(text))
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// Sends the commands and quit, and returns all the Player printed.
        /// </summary>
        public string Play(params string[] commands)
        {
            Send(commands);
            Send("quit");
            if (!_player.WaitForExit(180000))
            {
                _player.Kill(true);
            }
            _player.WaitForExit();
            _player = null;
            return Output;
        }

        public string Output
        {
            get { lock (_output) return _output.ToString(); }
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static string PlayerDll()
        {
            // tests/Game.Tests/bin/<Configuration>/net10.0/ -> stubs/Player/bin/<Configuration>/net10.0/Player.dll,
            // or with --artifacts-path: bin/Game.Tests/<configuration>/ -> bin/Player/<configuration>/Player.dll
            var dir = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string artifacts = Path.Combine(dir.Parent.Parent.FullName, "Player", dir.Name, "Player.dll");
            if (File.Exists(artifacts))
            {
                return artifacts;
            }
            string root = dir.Parent.Parent.Parent.Parent.Parent.FullName;
            return Path.Combine(root, "stubs", "Player", "bin", dir.Parent.Name, dir.Name, "Player.dll");
        }

        public void Dispose()
        {
            if (_player != null && !_player.HasExited)
            {
                _player.Kill(true);
            }
            Server?.StopAsync().GetAwaiter().GetResult();
            foreach (string dir in new[] { _dataDir, _filesDir })
            {
                if (dir != null && Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
