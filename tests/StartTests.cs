/*
 * Runs the game's start from logo through loading, login and character creation to the main screen
 * with GameSession commands, and checks the screen dump and server requests. Most sessions type a
 * random uid, so each run makes a new player on the shared server. One test reuses a stored uid
 * across two sessions in the same data directory. The failure cases point the resource address at
 * a path with no files, or restart the server so the session it issued is lost.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    // The start: Logo → Loading → Login → Create → Main, run with the player's commands.
    public class StartTests
    {
        /// <summary>
        /// Counts code "4" requests on the shared server. Comparing the count before and after the
        /// second session shows that it logged in again.
        /// </summary>
        static int game2Logins() { return GameSession.SharedServer.Requests.Count(r => r.T == "4"); }

        /// <summary>
        /// "u" plus ten hex digits, so each test's player is new on the shared server.
        /// </summary>
        static string Uid() { return "u" + Guid.NewGuid().ToString("N").Substring(0, 10); }

        [Fact]
        public void LogoWithInputUidGoesThroughLoadingToLogin()
        {
            using (var game = new GameSession())
            {
                game.Run("wait 0.3");
                var loading = game.Screen();
                // After 0.3 s the loading percentage must be between 1 and 99.
                Assert.Matches(@"Loading/jindu ""([1-9]\d?)%""", loading);
                game.Run("wait 2");
                Assert.Contains("Login/LoginBut [button]", game.Screen());
            }
        }

        [Fact]
        public void LogoWithoutInputUidLogsInTheStoredUidAndASecondStartGoesToMain()
        {
            // A unique directory means the stored uid belongs to this test alone and carries over
            // to the second session.
            string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            using (var game = new GameSession(inputUid: false, dataDir: dir))
            {
                game.Run("wait 3");
                Assert.Contains("Create/CreatePlayer [button]", game.Screen());
                game.Run("type userName 第二次", "click CreatePlayer", "wait 8");
                Assert.Contains("View_MenuTop(Clone)/Text_gold", game.Screen());
            }
            int logins = game2Logins();
            // The second start with the same directory skips creation. The last "5" request still
            // holds the name typed in the first session.
            using (var game = new GameSession(inputUid: false, dataDir: dir))
            {
                game.Run("wait 8");
                var screen = game.Screen();
                Assert.Contains("View_MenuTop(Clone)/Text_gold", screen);
                Assert.DoesNotContain("CreatePlayer", screen);
                Assert.Equal("第二次", GameSession.SharedServer.Requests.Last(r => r.T == "5")["username"]);
                Assert.True(game2Logins() > logins);
            }
        }

        [Fact]
        public void LoginChecksTheUidAndShowsTheServersRefusal()
        {
            using (var game = new GameSession())
            {
                game.Run("wait 3", "type serverURL " + game.Server.Url + "Service/main.ashx", "click toggle", "click LoginBut");
                // An empty username is refused locally, and the message starts with '*'.
                Assert.Contains("Login/error \"*请输入用户名\"", game.Screen());
                game.Run("type username \"two words\"", "click LoginBut", "wait 0.2");
                var refused = game.Screen();
                // A uid with a space passes the local check and is refused by the server. Its
                // message does not start with '*', which tells it apart from local errors.
                Assert.Matches("Login/error \"[^*][^\"]+\"", refused);
                Assert.Contains("LoginBut", refused);
            }
        }

        [Fact]
        public void CreateChangesTheLookAndSendsTheNameAndSkin()
        {
            using (var game = new GameSession())
            {
                string uid = Uid();
                game.Run("wait 3", "type serverURL " + game.Server.Url + "Service/main.ashx", "click toggle",
                    "type username " + uid, "click LoginBut", "wait 4");
                var screen = game.Screen();
                Assert.Contains("Text_SlotName \"头\"", screen);
                // The look is the first line that holds an armature, so any skin or slot change
                // alters it.
                Func<string> look = () => game.Screen().Split('\n').First(l => l.Contains("[armature"));
                string before = look();
                game.Run("click Button_RightSkin");
                Assert.NotEqual(before, look());
                game.Run("click Button_RightSlot");
                Assert.Contains("Text_SlotName \"脸\"", game.Screen());
                game.Run("click Toggle_nv");
                string female = look();
                // a random look may come out the same: a few tries
                for (int i = 0; i < 5 && look() == female; i++) game.Run("click RandomSkin");
                // Switching to female and randomising must leave a different look than the one
                // right after switching.
                Assert.NotEqual(female, look());
                string name = game.Screen().Split('\n').First(l => l.Contains("/userName ["));
                game.Run("click RandomName");
                Assert.NotEqual(name, game.Screen().Split('\n').First(l => l.Contains("/userName [")));

                // An empty character name is refused locally before any request.
                game.Run("type userName \"\"", "click CreatePlayer", "wait 0.2");
                Assert.Contains("errorText \"*请输入角色名\"", game.Screen());

                string chosen = look();
                // Part of the uid is added to the name so it differs between runs. The create
                // request must carry it, gender 2 from Toggle_nv, and the head from the chosen
                // look's Slot1.
                game.Run("type userName 小明" + uid.Substring(1, 3), "click CreatePlayer", "wait 8");
                var create = game.Server.Requests.Last(r => r.T == "5");
                Assert.Equal("小明" + uid.Substring(1, 3), create["username"]);
                Assert.Equal("2", create["gender"]);
                Assert.Contains("Slot1=" + create["head"] + " ", chosen);
                Assert.Equal("小明" + uid.Substring(1, 3), (string)game.Server.PlayerOf(create["uid"])["User"]["UserName"]);
                Assert.Contains("View_MenuTop(Clone)/Text_gold", game.Screen());
            }
        }

        [Fact]
        public void CreateWaitsWhenItsSkeletonFailsToDownload()
        {
            using (var game = new GameSession())
            {
                game.Run("wait 3");
                // The resource address is changed after the logo, so login still works but the
                // skeleton download fails. Creation then waits, shows Text_wait and draws no
                // armature.
                game.Call("Common.resUrl", game.Server.Url + "missing/");
                game.Run("type serverURL " + game.Server.Url + "Service/main.ashx", "click toggle",
                    "type username " + Uid(), "click LoginBut", "wait 4");
                var screen = game.Screen();
                Assert.Contains("Create/CreatePlayer [button]", screen);
                Assert.True(game.Shown("Text_wait"));
                Assert.DoesNotContain("[armature", screen);
            }
        }

        [Fact]
        public void MainLoadsTheSkeletonsAndShowsTheMenus()
        {
            using (var game = new GameSession())
            {
                int before = game.Server.Requests.Count;
                game.Run("wait 3", "type serverURL " + game.Server.Url + "Service/main.ashx", "click toggle",
                    "type username " + Uid(), "click LoginBut", "wait 4", "type userName 主城测试", "click CreatePlayer");
                string loading = "";
                // Polls every 0.1 s, up to 60 times, and joins the dumps so the short-lived
                // loading text is caught before the gold counter appears.
                for (int i = 0; i < 60 && !loading.Contains("Text_gold"); i++) loading += game.Run("wait 0.1", "screen");
                Assert.Matches(@"Text_jindu ""加载配置文件中\.\.\.\d+(\.\d+)?%""", loading);
                game.Run("wait 3");
                var codes = game.Server.Requests.Skip(before).Select(r => r.T).ToList();
                // Code 100000002 must be sent before 9999, and 1001 must also be sent before the
                // menus show.
                Assert.True(codes.IndexOf("100000002") < codes.IndexOf("9999"));
                Assert.Contains("1001", codes);
                var screen = game.Screen();
                var user = game.Server.PlayerOf(game.Server.Requests.Last(r => r.T == "5")["uid"])["User"];
                Assert.Equal("主城测试", (string)user["UserName"]);
                Assert.Contains("View_MenuTop(Clone)/Text_gold \"" + (int)user["Gold"] + "\"", screen);
                Assert.Contains("View_MenuBottom(Clone)", screen);
            }
        }

        [Fact]
        public void MainStopsLoadingWhenASkeletonFailsToDownload()
        {
            using (var game = new GameSession())
            {
                // the skeletons are asked for at an address that has none, once the session is checked
                var core = game.Call("FrameCore.instance");
                // Common lives in the game's assembly, so its resUrl field is reached by
                // reflection.
                var resUrl = core.GetType().Assembly.GetType("Common").GetField("resUrl");
                Action<object> missing = e => resUrl.SetValue(null, game.Server.Url + "missing/");
                // Action<object> is bound as an Action<FrameEvent>, which CreateDelegate allows
                // for a reference-type parameter. The handler changes the address only once
                // request 9999 is answered.
                game.CallOn(core, "addEvent", "ServerData_9999",
                    Delegate.CreateDelegate(typeof(Action<>).MakeGenericType(core.GetType().Assembly.GetType("FrameEvent")), missing.Target, missing.Method));
                game.LoginNew();
                var screen = game.Run("wait 3", "screen");
                // Loading stops at the config text, and the bottom menu never appears.
                Assert.Contains("Canvas_LoadBone/Text_jindu \"加载配置文件中...", screen);
                Assert.DoesNotContain("View_MenuBottom(Clone)", screen);
            }
        }

        [Fact]
        public void MainShowsTheRefusalOfASessionTheServerDidNotIssue()
        {
            // Port 0 takes any free port. The second server reuses that port so the client's
            // address still reaches it.
            var first = new GameServer.Server();
            first.Start(0);
            using (var game = new GameSession(server: first))
            {
                game.Run("wait 3", "type serverURL " + first.Url + "Service/main.ashx", "click toggle",
                    "type username " + Uid(), "click LoginBut", "wait 4", "type userName 过期", "click CreatePlayer", "wait 0.1");
                // the server restarts: the session it issued is gone
                first.Stop();
                var second = new GameServer.Server();
                second.Start(first.Port);
                string shown = "";
                for (int i = 0; i < 30; i++) shown += game.Run("wait 0.1", "screen");
                Assert.Contains("\"登录已失效，请重新登录\"", shown);
                // The new server sees the session check first. Because it never issued that
                // session it refuses it, and 1001 is never sent.
                Assert.Equal(new[] { "100000002", "9999" }, second.Requests.Select(r => r.T).Take(2));
                Assert.DoesNotContain(second.Requests, r => r.T == "1001");
                second.Stop();
            }
        }
    }
}
