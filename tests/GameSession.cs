using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // One start of the game, as the player program does it, against the server stand-in in this process.
    // Each start loads the game in its own load context, so it begins from a fresh process's state.
    public sealed class GameSession : IDisposable
    {
        static GameServer.Server shared;
        public static GameServer.Server SharedServer
        {
            get
            {
                if (shared == null) { shared = new GameServer.Server(); shared.Start(0); }
                return shared;
            }
        }

        readonly AssemblyLoadContext context;
        readonly MethodInfo execute;
        public readonly GameServer.Server Server;
        public readonly string DataDir;
        public readonly StringBuilder Log = new StringBuilder();

        public GameSession(bool inputUid = true, string dataDir = null, GameServer.Server server = null)
        {
            Server = server ?? SharedServer;
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            context = new GameContext();
            var player = context.LoadFromAssemblyName(new AssemblyName("Player"));
            var gamePlayer = player.GetType("Player.GamePlayer");
            var settings = Activator.CreateInstance(player.GetType("Player.Settings"));
            settings.GetType().GetField("ServerUrl").SetValue(settings, Server.Url);
            settings.GetType().GetField("DataDir").SetValue(settings, DataDir);
            settings.GetType().GetField("InputUID").SetValue(settings, inputUid);
            execute = gamePlayer.GetMethod("Execute");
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
                Log.Append("> ").Append(c).Append('\n').Append(output);
            }
            return sb.ToString();
        }

        public string Screen() { return Run("screen"); }

        /// <summary>Logs in with a new uid through the Login screen and creates a role; ends on the Main screen.</summary>
        public string LoginNew(string uid = null, string roleName = null)
        {
            uid = uid ?? "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            return Run("wait 3", "type serverURL " + Server.Url + "Service/main.ashx", "click toggle", "type username " + uid,
                "click LoginBut", "wait 4", "type userName " + (roleName ?? "勇者" + uid.Substring(1, 4)), "click CreatePlayer", "wait 6");
        }

        /// <summary>Logs in through the Login screen as a returning player (role made, tutorial done); ends on the home page.</summary>
        public string LoginReturning(string uid = null, string userName = "老玩家")
        {
            uid = uid ?? "r" + Guid.NewGuid().ToString("N").Substring(0, 10);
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
                if (new[] { "Game", "Stubs", "Player" }.Contains(name.Name))
                    return LoadFromAssemblyPath(Path.Combine(dir, name.Name + ".dll"));
                return null;
            }
        }
    }
}
