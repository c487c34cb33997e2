using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // One start of the game, as the player program does it, against the server stand-in in this process.
    // Each start loads the game in its own load context, so it begins from a fresh process's state.
    public sealed class GameSession : IDisposable
    {
        /// <summary>
        /// Shared by every session and test class that passes no server, so its Requests keep
        /// growing; tests count them first and look only past that count.
        /// </summary>
        static GameServer.Server shared;
        public static GameServer.Server SharedServer
        {
            get
            {
                if (shared == null) { shared = new GameServer.Server(); shared.Start(0); }
                return shared;
            }
        }

        /// <summary>A server stand-in whose sample player is changed first.</summary>
        public static GameServer.Server ServerWith(Action<JObject> change)
        {
            // A private copy of the data files, so the change never reaches the shared server's
            // sample.
            string dir = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var f in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(GameSession).Assembly.Location), "data")))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            var p = JObject.Parse(File.ReadAllText(Path.Combine(dir, "player.json")));
            change(p);
            File.WriteAllText(Path.Combine(dir, "player.json"), p.ToString());
            var s = new GameServer.Server(dir);
            s.Start(0);
            return s;
        }

        /// <summary>An HTTP listener started on a free loopback port; url is its address, ending with "/".</summary>
        public static HttpListener Listen(out string url)
        {
            // HttpListener needs a port written in its prefix; a TcpListener on port 0 gets one
            // from the system, then frees it for the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            return listener;
        }

        readonly AssemblyLoadContext context;
        readonly MethodInfo execute, find;
        public readonly GameServer.Server Server;
        public readonly string DataDir;
        public readonly StringBuilder Log = new StringBuilder();

        public GameSession(bool inputUid = true, string dataDir = null, GameServer.Server server = null)
        {
            Server = server ?? SharedServer;
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            // Each session gets a new collectible context, so the game's statics start empty and
            // Dispose can unload them.
            context = new GameContext();
            var player = context.LoadFromAssemblyName(new AssemblyName("Player"));
            var gamePlayer = player.GetType("Player.GamePlayer");
            var settings = Activator.CreateInstance(player.GetType("Player.Settings"));
            // Set by reflection because the Settings type is the copy loaded in the session's
            // context; all three fields are set before Start is given the object.
            settings.GetType().GetField("ServerUrl").SetValue(settings, Server.Url);
            settings.GetType().GetField("DataDir").SetValue(settings, DataDir);
            settings.GetType().GetField("InputUID").SetValue(settings, inputUid);
            execute = gamePlayer.GetMethod("Execute");
            find = gamePlayer.GetMethod("Find");
            gamePlayer.GetMethod("Start").Invoke(null, new[] { settings });
        }

        /// <summary>Runs the commands one after another; returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            var sb = new StringBuilder();
            foreach (var c in commands)
            {
                var output = (string)execute.Invoke(null, new object[] { c });
                sb.Append(output);
                // Log keeps every command with its output across calls, each as a "> command"
                // line.
                Log.Append("> ").Append(c).Append('\n').Append(output);
            }
            return sb.ToString();
        }

        public string Screen() { return Run("screen"); }

        /// <summary>Whether an active object ends with PATH, as click finds it (screen leaves out images with blank sprites).</summary>
        public bool Shown(string path) { return find.Invoke(null, new object[] { path }) != null; }

        /// <summary>Calls the game's code in the game's own context as a caller in the game would, then runs one frame.
        /// path: a type of the game or of the Unity stand-in, then members ("FrameCore.instance.openView&lt;View_MazeInfo&gt;");
        /// the last gets args (a field or property given one is set); a string given for a JsonData is parsed.</summary>
        public object Call(string path, params object[] args) { return CallOn(null, path, args); }

        public object CallOn(object target, string path, params object[] args)
        {
            var names = path.Split('.');
            int i = 0;
            Type type = target?.GetType();
            // The shortest leading run of names that is a game type starts the walk:
            // "FrameCore.instance" starts at FrameCore, "wage.FrameCore.instance" at
            // wage.FrameCore. A path with no type in it runs the index past the end and throws.
            for (; type == null; i++) type = GameType(string.Join(".", names, 0, i + 1)) ?? (i == 0 ? GameType(names[0]) : null);
            object value = target;
            for (; i < names.Length; i++, type = value?.GetType())
            {
                // Only the last member gets the arguments; the ones before it are read or called
                // with none.
                var a = i == names.Length - 1 ? args : new object[0];
                string name = names[i].Split('<')[0];
                var flags = BindingFlags.Public | (value == null ? BindingFlags.Static : BindingFlags.Instance) | BindingFlags.FlattenHierarchy;
                var member = type.GetMember(name, flags).FirstOrDefault();
                // With one argument a field or property is set, and value stays the object that
                // holds it.
                if (member is FieldInfo f) { if (a.Length == 1) f.SetValue(value, a[0]); else value = f.GetValue(value); continue; }
                if (member is PropertyInfo p) { if (a.Length == 1) p.SetValue(value, a[0]); else value = p.GetValue(value); continue; }
                // Matched by name, argument count and whether the path gives a type argument; null
                // fits any parameter and a string fits a JsonData one. First throws when nothing
                // fits.
                var m = type.GetMethods(flags).Where(x => x.Name == name && x.GetParameters().Length == a.Length && x.IsGenericMethod == names[i].Contains('<'))
                    .Select(x => names[i].Contains('<') ? x.MakeGenericMethod(GameType(names[i].Split('<', '>')[1])) : x)
                    .First(x => x.GetParameters().Select((q, k) => a[k] == null || q.ParameterType.IsInstanceOfType(a[k])
                        || a[k] is string && q.ParameterType.Name == "JsonData").All(ok => ok));
                var ps = m.GetParameters();
                // JsonMapper is taken from the game's assemblies so the JsonData it builds is the
                // type the parameter expects.
                a = a.Select((x, k) => x is string s && ps[k].ParameterType.Name == "JsonData"
                    ? GameType("LitJson.JsonMapper").GetMethods().First(x => x.Name == "ToObject" && !x.IsGenericMethod).Invoke(null, new object[] { s }) : x).ToArray();
                // Rethrows the game's own exception so a test sees it instead of the reflection
                // wrapper.
                try { value = m.Invoke(value, a); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }
            Run("wait 0");
            return value;
        }

        Type GameType(string name)
        {
            // Matches a full or a short name; with two types of the same short name, the first
            // loaded wins.
            return context.Assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.FullName == name || t.Name == name);
        }

        /// <summary>Logs in with a new uid through the Login screen and creates a role; ends on the Main screen.</summary>
        public string LoginNew(string uid = null, string roleName = null)
        {
            // Example: uid "u1234abcd56" gives the role name 勇者1234.
            uid = uid ?? "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            return Run("wait 3", "type serverURL " + Server.Url + "Service/main.ashx", "click toggle", "type username " + uid,
                "click LoginBut", "wait 4", "type userName " + (roleName ?? "勇者" + uid.Substring(1, 4)), "click CreatePlayer", "wait 6");
        }

        /// <summary>Logs in through the Login screen as a returning player (role made, tutorial done); ends on the home page.</summary>
        public string LoginReturning(string uid = null, string userName = "老玩家")
        {
            uid = uid ?? "r" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // Registered on the server before the login, so the login finds a role with the
            // tutorial done.
            Server.AddReturningPlayer(uid, userName);
            return Run("wait 3", "type serverURL " + Server.Url + "Service/main.ashx", "click toggle", "type username " + uid,
                "click LoginBut", "wait 8");
        }

        public void Dispose()
        {
            context.Unload();
        }

        sealed class GameContext : AssemblyLoadContext
        {
            static readonly string dir = Path.GetDirectoryName(typeof(GameSession).Assembly.Location);
            public GameContext() : base(true) { }
            protected override Assembly Load(AssemblyName name)
            {
                // Only these three are loaded per session; returning null leaves every other
                // assembly to the default context, shared with the test process.
                if (new[] { "Game", "Stubs", "Player" }.Contains(name.Name))
                    return LoadFromAssemblyPath(Path.Combine(dir, name.Name + ".dll"));
                return null;
            }
        }
    }
}
