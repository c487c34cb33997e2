// Stand-in for the Unity player's start: the one command that starts the game (see README).
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var s = new Settings { DataDir = Path.Combine(Path.GetTempPath(), "hero-client-data") };
            int port = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string v = args[i + 1];
                switch (args[i])
                {
                    case "--server": s.ServerUrl = v; break;
                    case "--port": port = int.Parse(v); break;
                    case "--data": s.DataDir = Path.GetFullPath(v); break;
                    case "--servertype": s.ServerType = int.Parse(v); break;
                    case "--input-uid": s.InputUID = bool.Parse(v); break;
                    default:
                        Console.Error.WriteLine("options: --server URL | --port N | --data DIR | --servertype 1|2|3 | --input-uid true|false");
                        return 2;
                }
            }
            GameServer.Server server = null;
            if (s.ServerUrl == null)
            {
                server = new GameServer.Server();
                server.Start(port);
                s.ServerUrl = server.Url;
            }
            Console.WriteLine("server: " + s.ServerUrl + "  (service URL for the Login screen: " + s.ServerUrl.TrimEnd('/') + "/Service/main.ashx)");
            Console.WriteLine("data: " + s.DataDir);
            Console.WriteLine(GamePlayer.Help);
            GamePlayer.Start(s);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var output = GamePlayer.Execute(line);
                if (output == null) break;
                Console.Write(output);
                if (UnityEngine.Application.quitRequested) break;
            }
            server?.Stop();
            return 0;
        }
    }
}
