// The host's part: starts the game server stand-in (stubs/server) on a free loopback port and points the
// client at it (Request.BASE_URL reads GAME_SERVER_URL).
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;

namespace example
{
    /// <summary>
    /// Runs the server script as a node child process; the constructor blocks until the script
    /// reports its port, and Dispose ends the process and the client.
    /// </summary>
    public sealed class ServerStandIn : IDisposable
    {
        public readonly int port;
        public readonly HttpClient http;
        private readonly Process _process;

        public ServerStandIn()
        {
            var script = Path.Combine(Root, "stubs", "server", "server.js");
            var info = new ProcessStartInfo("node", "\"" + script + "\"") {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            // The port actually used is read back from the script's output below, not taken from
            // this value.
            info.Environment["GAME_SERVER_PORT"] = "0";
            _process = Process.Start(info);
            string line;
            // Output before the line starting with "listening on " is skipped; if the stream ends
            // first, line is null and construction fails.
            while ((line = _process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on ")) { }
            if (line == null) throw new InvalidOperationException("server stand-in did not start");
            // For "listening on 51234" the port is 51234; a non-numeric rest of the line makes
            // int.Parse throw.
            port = int.Parse(line.Substring("listening on ".Length));
            // the request log goes on to our console
            new System.Threading.Thread(() => {
                // Reading the rest of the redirected output until it ends keeps the pipe drained,
                // so the child is not blocked on a full output buffer.
                string l;
                while ((l = _process.StandardOutput.ReadLine()) != null) Console.WriteLine("[server] " + l);
            }) { IsBackground = true }.Start();
            http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + port + "/") };
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
        }

        // The control API of the stand-in (see stubs/server/server.js).
        public string Get(string path) => http.GetStringAsync(path).Result;

        /// <summary>
        /// These helpers block on .Result; a non-success status throws HttpRequestException from
        /// EnsureSuccessStatusCode, while failures inside the task arrive wrapped in an
        /// AggregateException.
        /// </summary>
        public void Post(string path, string json) =>
            http.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();

        public void Delete(string path) => http.DeleteAsync(path).Result.EnsureSuccessStatusCode();

        /// <summary>
        /// Computed once when the type is initialized; if no Game.sln is found, the exception
        /// surfaces as a TypeInitializationException on first use of the class.
        /// </summary>
        public static readonly string Root = FindRoot();

        private static string FindRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return dir.FullName;
            throw new InvalidOperationException("Game.sln not found above " + AppContext.BaseDirectory);
        }

        public void Dispose()
        {
            if (!_process.HasExited) _process.Kill();
            _process.Dispose();
            http.Dispose();
        }
    }
}
