using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine.StandIn;

namespace Shield.Tests
{
    /// <summary>
    /// Runs the game from its start as the host does, against the game server stand-in started in
    /// this process on a free port (a copy of the Resources points the game's settings at it).
    /// </summary>
    public static class Play
    {
        static bool started;

        /// <summary>The in-process server: a test may act on it as another player would.</summary>
        public static GameServer.Game Server;

        /// <summary>The three taps that take a new player from the title to the created account.</summary>
        public static readonly string[] NewAccount = { "DialogConfirm.No", "Title.OnTouchToPlay", "DialogPolicy.yes", "DialogAccount.GoNew:Tester" };

        /// <summary>Lobby -> story tab -> part 1, chapter 1, episode 1, Normal -> the first companion -> the deck step's start.</summary>
        public static readonly string[] ToMission = { "MainLobby.OnGo", "SelectStory.StoryAwake", "SelectStory.SelectPart:StoryPartTemplate(Clone)",
            "SelectStory.SelectChapter:chapterTemplate(Clone)", "ItemChapter.SelectEpisode:episodeTemplate(Clone)",
            "SelectStory.SelectMission:episodeTemplate(Clone)/itemMission/normal", "SelectMission.OnSelectFriend:rowTemplate(Clone)", "SelectMission.OnSelectDeck:startButton" };

        static bool companion;

        /// <summary>The companion list shows other players: one more account on the server gives it a row.</summary>
        public static void Companion()
        {
            if (!companion) Run(NewAccount, l => l.Contains("Loading complete"));
            companion = true;
        }

        public static void StartServer()
        {
            if (started) return;
            started = true;
            int port = FreePort();
            string dir = Path.Combine(Path.GetTempPath(), "shield-tests-" + port);
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(dir, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "Resources"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
            string settings = Path.Combine(dir, "settings.json");
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("127.0.0.1:18080", "127.0.0.1:" + port));
            Runner.ResourcesPath = dir;
            Server = Serve(port, settings, out _);
        }

        /// <summary>A port no one on this machine listens on.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>A server stand-in on the port, answering on a thread of this process until its listener is closed.</summary>
        public static GameServer.Game Serve(int port, string settings, out HttpListener listener)
        {
            HttpListener l = listener = GameServer.Program.Start(port, settings);
            var game = new GameServer.Game();
            new Thread(() => GameServer.Program.Loop(l, game)) { IsBackground = true }.Start();
            return game;
        }

        /// <summary>
        /// Starts the game on a fresh engine (keeping the PlayerPrefs on a relaunch) and sends the
        /// taps; runs until `until` holds or the frame limit. Returns the game's log and the
        /// in-process server's request lines.
        /// </summary>
        public static string Run(IEnumerable<string> taps, Func<string, bool> until = null, int frames = 6000, bool skipTutorial = true, bool relaunch = false)
        {
            StartServer();
            GameServer.Game.SkipTutorial = skipTutorial;
            var log = new StringWriter();
            TextWriter stdout = Console.Out;
            // The server's thread logs too: the log is read under the writer's own lock.
            TextWriter sync = TextWriter.Synchronized(log);
            Console.SetOut(sync);
            try
            {
                Runner.Reset(relaunch);
                // A run is a launch of the app: its plain singletons (GameData, AccountManager,
                // StoryLinkManager...) start over as the engine's objects do.
                foreach (Type t in typeof(GameData).Assembly.GetTypes())
                    if (!typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.ContainsGenericParameters)
                        foreach (var f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                            if (f.FieldType == t && !f.IsInitOnly && !f.IsLiteral) f.SetValue(null, null);
                Host.Program.RegisterScenes();
                Host.Program.Run(taps.ToList(), frames, 300, until == null ? null : (Func<bool>)(() => { lock (sync) return until(log.ToString()); }));
            }
            finally
            {
                Console.SetOut(stdout);
            }
            return log.ToString();
        }
    }
}
