/*
 * Covers views and helpers that the main flows don't open: reward, unlocked-skill, retirement and
 * friend-purchase popups, tips, dialogs, sound, bundle downloads, a socket and debug views. Most
 * tests start a GameSession on the home page and run semicolon-separated commands through Screen,
 * which asserts parts of the resulting dump. Others reach into the running game by name with Call
 * and CallOn, as a caller in the game would. The download and socket tests start their own HTTP
 * file server or TCP listener and stop it after the session is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Tests
{
    // The parts no screen of the first commit opens: those the answers now open (reward, unlocked skills, retirement,
    // a friend's hero bought, tips), and the others called in the running game as a caller would.
    public class Issue13OtherPartsTests
    {
        static GameSession Home() { var g = new GameSession(); g.LoginReturning(); return g; }

        // the screen after the commands, holding each of the parts
        static string Screen(GameSession g, string cmds, params string[] parts)
        {
            // Commands are split on semicolons and trimmed; an empty string becomes one empty
            // command, which the tests use just to read the screen.
            g.Run(cmds.Split(';').Select(c => c.Trim()).ToArray());
            string s = g.Screen();
            foreach (var p in parts) Assert.Contains(p, s);
            return s;
        }

        /// <summary>
        /// Newest request of the type; Enumerable.Last throws when none was sent.
        /// </summary>
        static GameServer.Received Last(GameSession g, string t) { return g.Server.Requests.Last(r => r.T == t); }

        [Fact]
        public void TipsOfAMaterialAndOfASkillOpenByTheTipTable()
        {
            using (var g = Home())
            {
                Screen(g, "click Button_Warehouse; wait 1; click equipmentnode(Clone)[1]; wait 0.5",
                    "Tip_Material(Clone)/titles \"铁矿石\"", "Tip_Material(Clone)/Text_desc \"锻造武器的基础材料。\"");
                // The material tip is closed through its obstruct image and the warehouse closed
                // before the friend's hero screen is reached for a skill tip.
                Screen(g, "click Tip_Material(Clone)/ViewObstructImage; click View_Warehouse(Clone)/close; click Button_friend; wait 1;" +
                    "click friendnode(Clone)[1]/Button_heros; wait 1; click friendheronode(Clone)[2]; wait 1; click Image_skill1; wait 0.5",
                    "Tip_Skill(Clone)/titles \"连射\"", "Tip_Skill(Clone)/Text_desc \"对随机目标连续射击<color=#0080FFFF>3</color>次\"");
            }
        }

        [Fact]
        public void AnEventsRewardShowsInTheRewardPopupAndItsGoldAfterwards()
        {
            using (var g = Home())
            {
                // Half a second in, the exploring popup is still up and the reward not yet
                // granted.
                Screen(g, "click dungeoneventnode(Clone)[3]; wait 0.5", "Alert_OpenDungeonNode(Clone)/Text_title \"探索中...\"");
                var s = Screen(g, "wait 1.5; click okBut; wait 1", "Alert_Reward(Clone)/titles \"获得物品\"",
                    "rewardnode(Clone)/Image_NodeIcon [sprite 1000001]", "rewardnode(Clone)/Text_Count \"200\"", "Text_gold \"5000\"");
                Assert.Equal("63", Last(g, "9004")["id"]);
                // Gold is applied once the popup closes: 5000 + 200 = 5200.
                Screen(g, "click Alert_Reward(Clone)/close; wait 1", "Text_gold \"5200\"");
            }
        }

        [Fact]
        public void ARewardWithoutAMessageHidesThePreviousRewardsMessage()
        {
            using (var g = Home())
            {
                // A merchant deal's reward carries its message text.
                Screen(g, "click dungeoneventnode(Clone)[1]; wait 2; click TongYi; wait 1", "Alert_Reward(Clone)/titles \"获得物品\"", "Text_Msg \"你花100金币买下了3块铁矿石。\"");
                var s = Screen(g, "click Alert_Reward(Clone)/close; click ShangRen(Clone)/close; wait 1; click dungeoneventnode(Clone)[2]; wait 2; click okBut; wait 1",
                    "rewardnode(Clone)/Text_Count \"200\"");
                // The second reward has no message, so the first one's text must not stay visible
                // on the reused popup.
                Assert.DoesNotContain("买下了", s);
            }
        }

        [Fact]
        public void ALeaderSkillUnlockedByATechLevelIsShown()
        {
            using (var g = Home())
            {
                Screen(g, "click Button_keji; wait 2; click technode(Clone)[1]; wait 0.5; click okBut; wait 1",
                    "Alert_unLockSkill(Clone)/Text_value1 \"<color=#009DFF>坚守</color>解锁了，你可以在主角技能中设置\"",
                    "Alert_unLockSkill(Clone)/Text_value2 \"全体友军护甲提高15点\"");
                // The popup's ok button closes it.
                Assert.DoesNotContain("Alert_unLockSkill", Screen(g, "click Alert_unLockSkill(Clone)/okBut; wait 0.5"));
            }
        }

        [Fact]
        public void ARetiredHerosYieldIsShown()
        {
            using (var g = Home())
            {
                Screen(g, "click Button_1; wait 2; click heronode(Clone)[3]; wait 1; click Button_TY; wait 0.5; click Button_tuiyi; wait 1",
                    "Alert_TuiYiReSult(Clone)/Text_v1 \"<color=#238EBB>法师</color><color=#5A3C18>离开了你</color>\"",
                    "Alert_TuiYiReSult(Clone)/Text_v2 \"科研点数+1\"");
                // Retiring the third hero sends 4003 with hero id 2.
                Assert.Equal("2", Last(g, "4003")["id"]);
            }
        }

        [Fact]
        public void AFriendsHeroBoughtShowsWhatWasPaidToTheFriend()
        {
            using (var g = Home())
            {
                Screen(g, "click Button_friend; wait 1; click friendnode(Clone)[1]/Button_heros; wait 1; click friendheronode(Clone)[2]; wait 1;" +
                    "click Button_buy; wait 1", "Alert_BuyFriendHero(Clone)/Text_HeroName \"<color=#238EBB>猎人</color><color=#5A3C18>加入了你</color>\"",
                    "Text_FriendName \"<color=#5A3C18>你向</color><color=#238EBB>艾琳</color><color=#5A3C18>支付了</color>\"",
                    "Alert_BuyFriendHero(Clone)/Text_Price \"600\"");
                // The popup's price, 600, matches the price on the friend's list; the purchase
                // goes as 5004 with id 4.
                Assert.Equal("4", Last(g, "5004")["id"]);
            }
        }

        [Fact]
        public void InviteByNameSends2002()
        {
            using (var g = Home())
            {
                g.Call("FrameCore.instance.openView<Alert_YaoQing>");
                // An empty name shows a prompt instead of sending.
                Screen(g, "click Alert_YaoQing(Clone)/okBut", "\"请输入好友名\"");
                Screen(g, "type friendName 艾琳; click Alert_YaoQing(Clone)/okBut; wait 0.5");
                Assert.Equal("艾琳", Last(g, "2002")["name"]);
            }
        }

        [Fact]
        public void DialogsCalledByTheirHelpers()
        {
            using (var g = Home())
            {
                bool paid = false;
                // Arguments: title, message, 1, a price of 100 and the callback run on
                // confirmation.
                g.Call("Alert.Exchange", "交易", "用100血钻换取金币", 1, 100, (Action)(() => paid = true));
                Screen(g, "", "Alert_Exchange(Clone)/titles \"交易\"", "Alert_Exchange(Clone)/message \"用100血钻换取金币\"", "okBut/Text \"100\"");
                g.Run("click Alert_Exchange(Clone)/okBut");
                // The ok button runs the callback given to the helper.
                Assert.True(paid);

                // The skill VO is built from the raw pair exactly as the game would parse it.
                g.Call("Alert.ChangeLeaderSkill", g.Call("ScienceSkillVO.createVO", "[203,2]"));
                Screen(g, "", "Alert_SelectLeaderSkill(Clone)/titles \"坚守\"", "Alert_SelectLeaderSkill(Clone)/okBut/Text \"设置主角技\"");
                Assert.DoesNotContain("Alert_SelectLeaderSkill", Screen(g, "click Alert_SelectLeaderSkill(Clone)/okBut"));

                g.Call("FrameCore.instance.openView<Alert_QuitGame>");
                g.Run("click Alert_QuitGame(Clone)/okBut");
                // Quitting is recorded in the session rather than ending the process.
                Assert.Equal(true, g.Call("Application.quitRequested"));
            }
        }

        [Fact]
        public void MazeInfoShowsTheAreaAskedWith9003AndGoesThere()
        {
            using (var g = Home())
            {
                // A 9003 call for area 1 with no callbacks, so the view opened next has its area
                // data to show.
                g.Call("FrameCore.instance.call", "9003", new Dictionary<string, string> { { "id", "1" } }, null, null);
                g.Call("FrameCore.instance.openView<View_MazeInfo>");
                Screen(g, "", "View_MazeInfo(Clone)/Text_title \"幽暗森林\"");
                Screen(g, "click View_MazeInfo(Clone)/Button_go; wait 1");
                Assert.Equal("1", Last(g, "9007")["id"]);
            }
        }

        [Fact]
        public void DecomposeScreenItemInfoEquipsTheItemAndIsClosed()
        {
            using (var g = Home())
            {
                // Opens the third hero's first equipment slot and picks the second listed item,
                // which the info view then shows.
                g.Run("click Button_1", "wait 2", "click heronode(Clone)[3]", "wait 1", "click Images_bt0", "wait 1", "click equipmentnode2(Clone)[2]", "wait 0.5");
                g.Call("FrameCore.instance.openView<View_EesolveEquipInfo>");
                Screen(g, "", "View_EesolveEquipInfo(Clone)/Text_EquipName \"战斧\"", "View_EesolveEquipInfo(Clone)/Text_BarValue \"耐久度 20/50\"",
                    "View_EesolveEquipInfo(Clone)/Button_ZB/Text \"装备\"");
                var s = Screen(g, "click View_EesolveEquipInfo(Clone)/Button_ZB; wait 1", "\"操作成功\"");
                Assert.DoesNotContain("View_EesolveEquipInfo", s);
                // Equipping sends 8002 with the hero id, shows a success message and closes the
                // view.
                Assert.Equal("2", Last(g, "8002")["hid"]);
            }
        }

        [Fact]
        public void HomeBackOpensOnTheSceneBackLayer()
        {
            using (var g = Home())
            {
                g.Call("FrameCore.instance.openView<View_HomeBack>");
                Assert.Equal("Canvas10", g.CallOn(g.Call("GameObject.Find", "View_HomeBack(Clone)"), "transform.parent.name"));
            }
        }

        [Fact]
        public void SoundsOfTheSoundTablePlayAndTheMusicFadesIn()
        {
            using (var g = Home())
            {
                g.Call("SoundManager.instance.playEffect", 2);
                // Effect 2 of the sound table plays the clip named click.
                Assert.Equal("click", g.CallOn(g.Call("GameObject.Find", "Effect_click"), "GetComponent<AudioSource>.clip.name"));
                g.Call("SoundManager.instance.PlayBgm", 1);
                g.Run("wait 2");
                var bgm = g.CallOn(g.Call("GameObject.Find", "Bgmbgm_main"), "GetComponent<AudioSource>");
                // Two seconds is enough for the music to fade in to full volume.
                Assert.Equal(1f, g.CallOn(bgm, "volume"));
                Assert.Equal(true, g.CallOn(bgm, "isPlaying"));
            }
        }

        [Fact]
        public void ServerBundlesNewerThanTheShippedListAreSavedAndPrefabsLoad()
        {
            using (var g = Home())
            {
                // No trailing slash on the base URL, and no progress callback.
                g.Call("UIRoot.instance.StartCoroutine", g.Call("ResourceManager.loadServerConfig", g.Server.Url.TrimEnd('/'), null));
                g.Run("wait 1");
                Assert.True(File.Exists(Path.Combine(g.DataDir, "uires_hero")) && File.Exists(Path.Combine(g.DataDir, "uires_menu")));
                // Only bundles newer than the shipped list are downloaded, so the icon bundle is
                // not saved.
                Assert.False(File.Exists(Path.Combine(g.DataDir, "uires_icon")));
                // The saved list is the server's, at version 1.0.1.
                Assert.Contains("\"version\":\"1.0.1\"", File.ReadAllText(Path.Combine(g.DataDir, "assetbundleconfig")));
                // A prefab is loaded by its asset path through the saved bundles.
                Assert.Equal("heronode", g.CallOn(g.Call("ResourceManager.load", "Assets/Resources/UIRes/Hero/HeroNode.prefab"), "name"));
            }
        }

        [Fact]
        public void AFailedConfigOrBundleDownloadIsReportedAndSavesNothing()
        {
            // a file server that has the server's bundle list and none of its bundles
            var files = GameSession.Listen(out string url);
            // The served list is the test data file parsed and written back out with JObject.
            byte[] list = Encoding.UTF8.GetBytes(Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(GameSession).Assembly.Location), "data", "assetbundleconfig.txt"))).ToString());
            new System.Threading.Thread(() =>
            {
                try
                {
                    // Only the list path is served; every bundle gets a 404.
                    while (true)
                    {
                        var c = files.GetContext();
                        if (c.Request.Url.AbsolutePath == "/assetbundleconfig.txt") c.Response.OutputStream.Write(list, 0, list.Length);
                        else c.Response.StatusCode = 404;
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            using (var g = Home())
            {
                var finished = new List<bool>();
                // Only the final report, at progress 100, is recorded, with its success flag.
                Action<bool, int> finish = (done, progress) => { if (progress == 100) finished.Add(done); };
                // The list path is missing, so the download fails at once and reports false.
                g.Call("UIRoot.instance.StartCoroutine", g.Call("ResourceManager.loadServerConfig", url + "missing", finish));
                g.Run("wait 1");
                Assert.Equal(new[] { false }, finished);
                // Now the list downloads but its bundles don't, so a second false is reported.
                g.Call("UIRoot.instance.StartCoroutine", g.Call("ResourceManager.loadServerConfig", url.TrimEnd('/'), finish));
                g.Run("wait 1");
                Assert.Equal(new[] { false, false }, finished);
                Assert.False(File.Exists(Path.Combine(g.DataDir, "uires_hero")));
                // Even the list is not saved, because its bundles failed.
                Assert.False(File.Exists(Path.Combine(g.DataDir, "assetbundleconfig")));
            }
            files.Stop();
        }

        [Fact]
        public void SocketSendsANodeToTheListenerAndReadsOneBack()
        {
            // Port 0 lets the system pick a free port, read back below.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (var g = Home())
            {
                g.Call("SocketManager.ip", "127.0.0.1");
                // Address and port are set before the component is added and connects.
                g.Call("SocketManager.port", ((IPEndPoint)listener.LocalEndpoint).Port);
                var socket = g.Call("UIRoot.instance.gameObject.AddComponent<SocketManager>");
                g.CallOn(socket, "ConnectSocket");
                // Accepts the connection ConnectSocket opened; it blocks until the game connects.
                using (var client = listener.AcceptSocket())
                {
                    g.CallOn(socket, "Send", "勇者");
                    var buffer = new byte[1024];
                    int n = client.Receive(buffer);
                    // The text arrives UTF-8 encoded inside what the socket sends.
                    Assert.Contains("勇者", Encoding.UTF8.GetString(buffer, 0, n));
                    // The same bytes are sent back for the game's socket to read.
                    client.Send(buffer, n, SocketFlags.None);
                }
            }
            listener.Stop();
        }

        [Fact]
        public void DebugViewsHttpTestSkillListAndBloodBars()
        {
            using (var g = Home())
            {
                g.Call("FrameCore.instance.openView<View_HttpTest>");
                g.Run("type View_HttpTest(Clone)/Text_value abc");
                // The first httptest event keeps the typed text; a second one clears the field.
                g.Call("FrameCore.instance.dispatchEvent", "httptest", null);
                Screen(g, "", "Text_value [input \"abc\"]");
                g.Call("FrameCore.instance.dispatchEvent", "httptest", null);
                Screen(g, "", "Text_value [input \"\"]");

                g.Call("FrameCore.instance.openView<TestSkill>");
                Screen(g, "wait 0.5", "testskillnode(Clone)[2]/Button_Name/Text \"盾墙\"", "TestSkill(Clone)/Text_page \"1/1\"");
                g.Run("click testskillnode(Clone)[2]/Button_Name", "wait 0.5");
                // Tapping the second skill sends 1201 with skill id 102.
                Assert.Equal("102", Last(g, "1201")["id"]);

                var test = g.Call("Unit.CreateSimplePrefab<test2>", "UIRes/Battle/test2");
                // Sets a total of 40 with change 100 and formats it, then adds a change of 10 to
                // the right-hand side.
                g.Run("type right_InputField_totle 40", "type right_InputField_change 100", "click right_format",
                    "type right_InputField_change 10", "click right_addNum", "wait 1");
                // After those inputs the second bar's blood fill is 0.1, compared to three decimal
                // places.
                Assert.Equal(0.1f, (float)g.CallOn(test, "Canvas_BloodBar2.GetComponent<View_BloodBar>.Image_blood2.fillAmount"), 3);
            }
        }
    }
}
