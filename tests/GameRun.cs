using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using GameServer;

namespace Tests
{
    /// <summary>
    /// Starts the game as README's start command does (the web server stand-in as its proxy, its
    /// own data folder) and feeds it an input script; returns what it printed.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        static readonly string Root = FindRoot();

        readonly ProxyServer server;
        public readonly string DataPath;
        public readonly string VersionFile;

        public GameRun(string version = "1.0.0", string forceUpdate = "-1")
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            VersionFile = Path.Combine(DataPath, "version.json");
            SetVersion(version, forceUpdate);
            server = new ProxyServer(0, VersionFile);
        }

        static string FindRoot()
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                if (File.Exists(Path.Combine(d.FullName, "Game.csproj")))
                {
                    return d.FullName;
                }
            }
            throw new InvalidOperationException("project folder not found");
        }

        /// <summary>
        /// The input that reaches the start menu's buttons: the splash screens, then TouchBtn.
        /// </summary>
        public const string ToMenu = "wait 20\nclick TouchBtn\nwait 1.2\n";

        /// <summary>
        /// What each `screen` command printed, in order (index 0 is the first).
        /// </summary>
        public static string[] Screens(string output)
        {
            var list = new System.Collections.Generic.List<string>();
            int i = 0;
            while ((i = output.IndexOf("=== screen", i)) >= 0)
            {
                int end = output.IndexOf("\n> ", i);
                list.Add(end < 0 ? output.Substring(i) : output.Substring(i, end - i));
                i += 10;
            }
            return list.ToArray();
        }

        /// <summary>
        /// Writes saved progress with the game's own save code, as playing up to that level would.
        /// </summary>
        public void SaveProgress(int chapter, int level)
        {
            lock (Root)
            {
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
                SaveDataHelper.Clear();
                SaveDataHelper.SetBool("IsContinueGame", true);
                SaveDataHelper.SetInt("CurrentChapter", chapter);
                SaveDataHelper.SetInt("CurrentLevel", level);
                SaveDataHelper.Save();
            }
        }

        public ProxyServer Server
        {
            get { return server; }
        }

        public void SetVersion(string version, string forceUpdate, string code = "100")
        {
            File.WriteAllText(VersionFile, "{\"code\":\"" + code + "\",\"result\":{\"msg\":\"new\",\"download_url\":\"http://huodong3.3839.com/download/latest.apk\",\"tiptxt\":\"\",\"force_update\":\"" + forceUpdate + "\",\"last_client_version\":\"" + version + "\"}}");
        }

        /// <summary>
        /// Runs the start with the script on standard input and returns its standard output.
        /// </summary>
        public string Play(string script)
        {
            var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                StandardOutputEncoding = Encoding.UTF8,
            };
            psi.Environment["UNITY_PROJECT_PATH"] = Root;
            psi.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
            psi.Environment["http_proxy"] = server.ProxyUrl;
            psi.Environment["https_proxy"] = server.ProxyUrl;
            psi.Environment["no_proxy"] = "";
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                p.StandardInput.Write(script.Replace("\r", ""));
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output + err.Result;
            }
        }

        public void Dispose()
        {
            server.Dispose();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
