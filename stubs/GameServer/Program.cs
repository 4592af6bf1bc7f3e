// Stand-in for the game's server: answers the client's /plugin/logicServer/<group>/<action> posts on 127.0.0.1 from an in-memory store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using LitJson;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string settingsPath = null;
            int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
                else if (args[i] == "--skip-tutorial") Game.SkipTutorial = true;
                else if (!args[i].StartsWith("--")) settingsPath = args[i];
            }
            string env = Environment.GetEnvironmentVariable("GAMESERVER_PORT");
            if (port == 0 && !string.IsNullOrEmpty(env)) port = int.Parse(env);
            if (settingsPath == null) settingsPath = FindSettings();
            if (port == 0) port = PortFromSettings(settingsPath);
            HttpListener listener = Start(port, settingsPath);
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/ (settings: " + (settingsPath ?? "none") + ", characters " + string.Join(",", Game.CharacterTemplates) + ")");
            Loop(listener, new Game());
            return 0;
        }

        /// <summary>Loads the tables and starts listening on 127.0.0.1:port.</summary>
        public static HttpListener Start(int port, string settingsPath)
        {
            Game.ResourcesDir = settingsPath != null ? Path.GetDirectoryName(Path.GetFullPath(settingsPath)) : null;
            Game.LoadTables();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            return listener;
        }

        /// <summary>Answers requests until the listener is closed.</summary>
        public static void Loop(HttpListener listener, Game game)
        {
            foreach (string prefix in listener.Prefixes) game.Origin = prefix.TrimEnd('/');
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { break; }
                try { Serve(game, ctx); }
                catch (ObjectDisposedException) { Console.WriteLine("  -> answered by HttpListener (e.g. 411 for a POST without a length)"); }
                catch (Exception e) { Console.WriteLine("error: " + e); }
                finally { try { ctx.Response.Close(); } catch (Exception) { } }
            }
        }

        static string FindSettings()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string p = Path.Combine(dir.FullName, "src", "Resources", "settings.json");
                    if (File.Exists(p)) return p;
                }
            }
            return null;
        }

        static int PortFromSettings(string path)
        {
            if (path == null) return 18080;
            JsonData s = JsonMapper.ToObject(File.ReadAllText(path));
            return new Uri((string)s["MainServerURL"]).Port;
        }

        static void Serve(Game game, HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            Console.WriteLine(ctx.Request.HttpMethod + " " + path);
            string reply;
            string type = "application/json";
            if (!path.StartsWith("/plugin/logicServer/"))
            {
                type = "text/html";
                reply = "<html><body><h1>Notice</h1><p>" + WebUtility.HtmlEncode(path) + "</p></body></html>";
            }
            else
            {
                var form = ParseForm(body);
                reply = game.Handle(path, form, body, ctx.Request.Headers["signature"]);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.ContentType = type + "; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq);
                string v = eq < 0 ? "" : pair.Substring(eq + 1);
                form[Decode(k)] = Decode(v);
            }
            return form;
        }

        static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        /// <summary>The client's signature: HMAC-SHA1 of the URL-unescaped body keyed with the user ID, lowercase hex.</summary>
        public static string Sign(string userId, string body)
        {
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(userId)))
            {
                byte[] h = hmac.ComputeHash(Encoding.UTF8.GetBytes(Uri.UnescapeDataString(body)));
                return BitConverter.ToString(h).Replace("-", string.Empty).ToLower();
            }
        }
    }
}
