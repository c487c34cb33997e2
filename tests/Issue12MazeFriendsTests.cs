/*
 * Drives the maze, dungeon events and friends screens end to end through GameSession, then calls
 * the game's own views and model directly. A session logs in a returning player, runs scripted
 * clicks, types and waits, and records every request its server receives, so each flow test checks
 * screen text and the last request of a type. The direct tests rely on the constructor, which
 * xUnit runs before each test: it builds the UI root, loads data/config.json, registers a
 * one-animation bone asset and points Common.serviceUrl at the shared server. Dispose then
 * restores the URL and empties the config tables.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DragonBones;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using wage;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // The maze, its events and friends through the player's commands; then their rules through the game's classes.
    public class Issue12MazeFriendsTests : IDisposable
    {
        /// <summary>
        /// Shared framework model; the direct tests clear the lists they read before filling them,
        /// so leftovers from an earlier test don't change their counts.
        /// </summary>
        readonly ModelData model = FrameCore.instance.Model.getModel<ModelData>();
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the URL from before
        /// the constructor redirects it, and Dispose puts it back.
        /// </summary>
        readonly string url = Common.serviceUrl;

        // a returning player's home page, then (node > 0) an event node tapped and its "探索中..." run
        static GameSession Home(int node = 0)
        {
            var game = new GameSession();
            game.LoginReturning();
            // With the default 0 the player stays on the home page; otherwise the bracket index
            // picks the clone as the screen dump names it, and two seconds lets the exploring
            // popup give way to the event's view.
            if (node > 0) game.Run("click dungeoneventnode(Clone)[" + node + "]", "wait 2");
            return game;
        }

        // the screen shows every part (' for ")
        static string Shows(GameSession game, params string[] parts)
        {
            var screen = game.Screen();
            // The screen dump quotes text with double quotes, so the expected parts are written
            // with apostrophes and converted here; returning the same snapshot lets callers run
            // DoesNotContain on exactly what was checked.
            foreach (var p in parts) Assert.Contains(p.Replace('\'', '"'), screen);
            return screen;
        }

        /// <summary>
        /// Reads a field, "id" by default, of the newest request whose type is t; Enumerable.Last
        /// throws when none was sent, which fails the test.
        /// </summary>
        static string Sent(GameSession game, string t, string key = "id") { return game.Server.Requests.Last(r => r.T == t)[key]; }

        [Fact]
        public void MazeListsTheAreasShowsOneAndGoMakesItTheCurrentArea()
        {
            using var game = Home();
            Shows(game, "Canvas_node0/Text_Name '幽暗森林   x2'");
            game.Run("click Button_MaoXian", "wait 1");
            Shows(game, "mazenode(Clone)[4]/Image_mxz/Text '废弃矿坑'");
            // Tapping a maze node asks the server for that area with 9003, and the area's id is
            // sent even when the area is still locked.
            game.Run("click mazenode(Clone)[3]", "wait 1");
            Assert.Equal("3", Sent(game, "9003"));
            // The third area is shown locked: its tip names the area whose three wins are missing,
            // and the go button is disabled.
            Shows(game, "Text_title1 '熔岩洞窟'", "Image_Tip/Text '你必须在<color=#ff0000>废弃矿坑</color>击败三组敌人，才能在此冒险'", "Button_go [button disabled]");
            game.Run("click mazenode(Clone)[5]", "wait 1");
            Shows(game, "Text_value1 '800'", "Image_k2 [sprite 700003]");
            // Go sends 9007, and a start banner appears at once before the map opens.
            game.Run("click Button_go", "wait 0.2");
            Assert.Equal("1", Sent(game, "9007"));
            Shows(game, "Text_BeginMaoXian '幽暗森林冒险开始'");
            // After two seconds the area map replaces both the maze view and the home canvas, so
            // neither name may remain in the dump.
            game.Run("wait 2");
            var screen = Shows(game, "Text_AreaName '幽暗森林'");
            Assert.DoesNotContain("View_Maze", screen);
            Assert.DoesNotContain("Canvas_node0", screen);
        }

        [Fact]
        public void AChestOpensAndCloses()
        {
            using var game = Home(3);
            Shows(game, "DungeonEvent_BaoXiang(Clone)/okBut/Text '打开'");
            game.Run("click okBut", "wait 1");
            // Opening the chest sends accept request 9004 with event id 63, and the node on the
            // home strip switches to the opened-chest sprite while the chest view closes.
            Assert.Equal("63", Sent(game, "9004"));
            Assert.DoesNotContain("BaoXiang", Shows(game, "dungeoneventnode(Clone)[3]/Image_icon [sprite event_100004]"));
        }

        [Fact]
        public void AnOrePileShowsTheShovelsAndIsDugOrGivenUp()
        {
            using (var game = Home(4))
            {
                // The shovel count is shown as owned over needed, with the owned part green, here
                // 1 of 1.
                Shows(game, "KuangShiDui(Clone)/Text_v '<color=#00FF00>1</color>/1'");
                game.Run("click WaJue", "wait 1");
                Assert.Equal("64", Sent(game, "9004"));
                Assert.DoesNotContain("KuangShiDui", game.Screen());
            }
            // A fresh session per branch, because digging removes the event the give-up branch
            // needs.
            using (var game = Home(4))
            {
                game.Run("click FangQi", "wait 1");
                // Giving up sends 9005 rather than 9004, with the same event id, and the node
                // takes its given-up sprite.
                Assert.Equal("64", Sent(game, "9005"));
                Assert.DoesNotContain("KuangShiDui", Shows(game, "dungeoneventnode(Clone)[4]/Image_icon [sprite event_100005]"));
            }
        }

        [Fact]
        public void AMerchantsDealIsTakenWithItsMessageOrGivenUp()
        {
            using (var game = Home(1))
            {
                game.Run("click TongYi", "wait 1");
                Assert.Equal("61", Sent(game, "9004"));
                // The deal's message is shown on the merchant view itself, and the accept button
                // is gone after buying.
                Assert.DoesNotContain("TongYi", Shows(game, "ShangRen(Clone)/TextBar/Text_txt '你花100金币买下了3块铁矿石。'"));
            }
            using (var game = Home(1))
            {
                Shows(game, "ShangRen(Clone)/TongYi/Text '购买'");
                game.Run("click FangQi", "wait 1");
                Assert.Equal("61", Sent(game, "9005"));
                Assert.DoesNotContain("ShangRen", game.Screen());
            }
        }

        [Fact]
        public void GivingUpAnEventOfAFullStripStartsItsTimerAgain()
        {
            using var game = Home(1);
            // With every event slot taken, the home timer shows the full-strip text instead of a
            // countdown.
            Shows(game, "view_home(Clone)/Text_time '事件已满'");
            // Two events are given up in turn; the second is reopened by tapping node 3 after the
            // first is gone.
            game.Run("click FangQi", "wait 1", "click dungeoneventnode(Clone)[3]", "wait 2", "click FangQi", "wait 1");
            Assert.Equal("64", Sent(game, "9005"));
            // The pattern accepts 04:xx or 05:xx, so the check holds for a few seconds of elapsed
            // play after the timer restarts.
            Assert.Matches("view_home\\(Clone\\)/Text_time \"0[45]:[0-5][0-9]\"", game.Screen());
        }

        [Fact]
        public void AnAdventurerShowsTheHeroAndPriceAndIsRecruitedOrLeft()
        {
            using (var game = Home(6))
            {
                // Merely opening an adventurer node sends 9006 for its detail, before the player
                // chooses anything.
                Assert.Equal("66", Sent(game, "9006"));
                Shows(game, "MaoXianZhe(Clone)/Info/v2 '44'", "Info/Image_1/Text_price '1000'");
                game.Run("click Hero", "wait 1");
                Shows(game, "MaoXianZhe_Info(Clone)/Text_name '刺客'");
                game.Run("click Button_buy", "wait 1");
                Assert.Equal("66", Sent(game, "9004"));
                Assert.DoesNotContain("MaoXianZhe", game.Screen());
                // The recruited hero is checked on the server's copy of the player, found through
                // the uid of the last login-type request "4"; its name differs from the class
                // shown on the info view.
                Assert.Contains(game.Server.PlayerOf(Sent(game, "4", "uid"))["Heroes"], h => (string)h["Name"] == "夜枭");
            }
            using (var game = Home(6))
            {
                game.Run("click FangQi", "wait 1");
                Assert.Equal("66", Sent(game, "9005"));
                Assert.DoesNotContain("MaoXianZhe", game.Screen());
            }
            // an adventurer who has left: his message, and no hero to look at
            var server = GameSession.ServerWith(p => p["Events"][5]["_Detail"] = new JObject { ["Msg"] = "冒险者已经走了。" });
            using (var game = new GameSession(server: server))
            {
                game.LoginReturning();
                game.Run("click dungeoneventnode(Clone)[6]", "wait 2", "click Hero", "wait 1");
                // With no hero in the detail, tapping Hero must not open the hero info view.
                Assert.DoesNotContain("MaoXianZhe_Info", game.Screen());
            }
            server.Stop();
        }

        [Fact]
        public void AStrangerIsGreetedAskedToBeAFriendGivenAGiftOrDeclinedAndLeft()
        {
            using (var game = Home(5))
            {
                Shows(game, "MoShengRen(Clone)/Title '你遇到了<color=#0066CF>吟游诗人</color>'");
                game.Run("click DaZhaoHU", "wait 1");
                // Each stranger action goes as 9004 with an operation code: 1 for greeting, 4 for
                // the friend request, 2 for an accepted gift and 3 for a declined one.
                Assert.Equal("1", Sent(game, "9004", "operation"));
                Shows(game, "TextBar/Text_txt '<color=#0066CF>吟游诗人</color>送给你50个金币'");
                game.Run("click ShenQIng", "wait 1");
                Assert.Equal("4", Sent(game, "9004", "operation"));
                Shows(game, "TextBar/Text_txt '好友申请已发送'");
                game.Run("click ZengYU", "wait 1");
                Shows(game, "ZengYu(Clone)/HaoA/Text '好啊!'");
                game.Run("click HaoA", "wait 1");
                Assert.Equal("2", Sent(game, "9004", "operation"));
                // The accepted gift shows the amount and affection gained, and the stranger view's
                // value rises to 15.
                Shows(game, "ZengYuComplete(Clone)/Title '你向对方赠送了金币x100'", "ZengYuComplete(Clone)/Love '好感度提高10'", "MoShengRen(Clone)/v2 '15'");
                // The completion popup is closed through its obstruct image first, as it covers
                // the stranger view's leave button.
                game.Run("click DungeonEvent_MoShengRen_ZengYuComplete(Clone)/ViewObstructImage", "click DungeonEvent_MoShengRen(Clone)/LiKai", "wait 1");
                // Leaving sends 9005 for event 65 and removes the stranger view.
                Assert.Equal("65", Sent(game, "9005"));
                Assert.DoesNotContain("MoShengRen", game.Screen());
            }
            using (var game = Home(5))
            {
                game.Run("click ZengYU", "wait 1", "click DungeonEvent_MoShengRen_ZengYu(Clone)/LiKai", "wait 1");
                Assert.Equal("3", Sent(game, "9004", "operation"));
                // After declining, the gift popup is closed and the stranger's gift button stays
                // disabled.
                Assert.DoesNotContain("ZengYu(", Shows(game, "MoShengRen(Clone)/ZengYU [button disabled]"));
            }
        }

        [Fact]
        public void FriendsAreListedAndOneIsAskedForByName()
        {
            using var game = Home();
            game.Run("click Button_friend", "wait 1");
            // The friend list is asked for with skip 0, the first page.
            Assert.Equal("0", Sent(game, "6003", "skip"));
            Shows(game, "friendnode(Clone)[1]/Text_Name '艾琳'", "friendnode(Clone)[2]/Text_v2 '80'");
            // Confirming with an empty name shows a prompt and leaves the dialog open.
            game.Run("click Button_add", "click okBut");
            Shows(game, "msg '请输入好友名字'");
            game.Run("type InputField_Name 新朋友", "click okBut", "wait 1");
            Assert.Equal("新朋友", Sent(game, "6001", "name"));
            // A sent request shows a message and closes the add-friend dialog.
            Assert.DoesNotContain("Alert_AddFriend", Shows(game, "msg '请求已发出'"));
        }

        [Fact]
        public void AFriendsHeroesAreListedAndOneOnSaleIsBought()
        {
            using var game = Home();
            game.Run("click Button_friend", "wait 1", "click friendnode(Clone)[1]/Button_heros", "wait 1");
            // Opening a friend's heroes sends 4001 with the friend's id, 31 here.
            Assert.Equal("31", Sent(game, "4001"));
            Shows(game, "View_FriendHeroList(Clone)/Text_Title '艾琳的冒险者'", "friendheronode(Clone)[2]/Text_price '600'");
            game.Run("click friendheronode(Clone)[2]", "wait 1");
            Shows(game, "View_MarketInfo(Clone)/Text_name '猎人'");
            game.Run("click Button_buy", "wait 1");
            // Buying sends 5004 with the hero's id, and the bought hero's node leaves the list.
            Assert.Equal("4", Sent(game, "5004"));
            Assert.DoesNotContain("friendheronode(Clone)[2]", game.Screen());
        }

        // the rules: the game's classes here with the sample config; what they send reaches the server stand-in, which refuses it (no session)
        public Issue12MazeFriendsTests()
        {
            // UIRoot persists across test instances, so it is built only once.
            if (UIRoot.instance == null) UIRoot.initRoot(new GameObject("Main"));
            FrameCore.instance.openView<View_Message>();
            string config = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "config.json"));
            // Substring from the first brace skips anything in the file before the JSON object.
            Config.instance.decode(JsonMapper.ToObject(config.Substring(config.IndexOf('{'))));
            // A minimal skeleton named Role with one Normal animation and a 1x1 texture, enough
            // for views that build hero figures; apostrophes become quotes as in Shows.
            UnityFactory.factory.setBoneAssets(new MyTextAssets { myText = "{'name':'Role','armature':[{'name':'Role','animation':[{'name':'Normal'}]}]}".Replace('\'', '"') }, "", new Texture2D(1, 1), "Role");
            // Requests sent by the game's classes now go to the shared server, where Count can see
            // them.
            Common.serviceUrl = GameSession.SharedServer.Url + "Service/main.ashx";
            model.user.NewValue = 0;
        }

        public void Dispose()
        {
            // Half a second of engine time lets work queued by the test run while the test's
            // server URL is still set.
            Engine.Run(0.5f);
            Common.serviceUrl = url;
            // Empty tables, so the next test starts only from the config its constructor loads.
            Config.instance.decode(JsonMapper.ToObject(@"{""Tables"":[]}"));
        }

        /// <summary>
        /// activeSelf is the object's own flag, so a child counts as shown even under an inactive
        /// parent.
        /// </summary>
        static bool Active(Component c) { return c.gameObject.activeSelf; }
        /// <summary>
        /// Only looks a view up; the result is null when it was never opened.
        /// </summary>
        static ViewBase V<T>() where T : ViewBase { return FrameCore.instance.View.getView<T>(); }
        static T View<T>() where T : ViewBase, new() { FrameCore.instance.openView<T>(); return FrameCore.instance.View.getView<T>(); }
        static JsonData Json(string s) { return JsonMapper.ToObject(s.Replace('\'', '"')); }
        /// <summary>
        /// The shared server's requests pile up over all tests, so callers compare a count before
        /// and after.
        /// </summary>
        static int Count(string t) { return GameSession.SharedServer.Requests.Count(r => r.T == t); }

        [Fact]
        public void MazeStarSlotsFollowClearedAreasAndAnAreaOpensWhenVisitedOrThePreviousIsCleared()
        {
            // Areas 1 to 3 get 3, 2 and 0 wins; the view lists a fourth area with no entry.
            model.advenList.Clear();
            foreach (int cid in new[] { 1, 2, 3 })
                model.advenList.Add(new AdvenVO { Id = cid, CId = cid, WinCount = new[] { 3, 2, 0 }[cid - 1] });
            model.user.AdvenId = 0;
            var maze = View<View_Maze>();
            // The view redraws only on the 9001 data event, so it is dispatched by hand.
            FrameCore.instance.dispatchEvent("ServerData_9001");
            // Only nodes bound to an area, ordered by area id, so the arrays below line up with
            // areas 1 to 4.
            var nodes = maze.NodeList.GetComponentsInChildren<View_MazeNode>().Where(n => n.api != null).OrderBy(n => n.api.ID).ToList();
            // The star slots show for areas 1 and 2 only, while area 3 with 0 wins and area 4 with
            // no entry stay hidden.
            Assert.Equal(new[] { true, true, false, false }, nodes.Select(n => Active(n.Image_xxb1)));
            // Lit stars equal the win count, 3, 2 and 0, and the unlisted area 4 has none.
            Assert.Equal(new[] { 3, 2, 0, 0 }, nodes.Select(n => new[] { n.Image_xx1, n.Image_xx2, n.Image_xx3 }.Count(Active)));

            // Loads area info for an id as a 9003 answer would, then reads whether go is enabled
            // and the tip text if the tip is shown.
            Func<int, string> info = id =>
            {
                model.advenInfo = AdvenInfoVO.createVO(Json("{'AdvenId':" + id + ",'MaterialList':[700001]}"));
                FrameCore.instance.dispatchEvent("ServerData_9003");
                return (maze.Button_go.enabled ? "go " : "") + (Active(maze.Image_Tip) ? maze.Image_Tip.GetComponentInChildren<Text>().text : "");
            };
            Assert.Equal("go ", info(2));
            // Area 3 has an entry, so it opens although area 2 has only 2 wins, and shows the
            // new-area tip.
            Assert.Equal("go 当你进入一个新的区域时，会快速的找到新事件。", info(3));
            // Area 4 has no entry and area 3 has 0 of the 3 wins needed, so it is locked and its
            // tip names area 3.
            Assert.Equal("你必须在<color=#ff0000>熔岩洞窟</color>击败三组敌人，才能在此冒险", info(4));
            model.advenList[2].WinCount = 3;
            // Raising area 3 to 3 wins opens area 4 with no tip.
            Assert.Equal("go ", info(4));
            maze.closeView();
        }

        [Fact]
        public void AGiftIsAllowedWhenThePlayerHasAtLeastWhatTheStrangerAsksFor()
        {
            model.advenVO = new AdvenEventVO { Id = 65, CId = 100005 };
            var gift = View<DungeonEvent_MoShengRen_ZengYu>();
            Func<int, int, string> offer = (mine, asked) =>
            {
                gift.setData(Json("{'Skin2':'200001|Slot1_tou001','Name':'n','GiveId':700001,'MyCount':" + mine + ",'GiveCount':" + asked + "}"));
                // The label and its enabled state together show the verdict: 5 owned against 5
                // asked is allowed, 4 against 5 is not.
                return gift.HaoA.GetComponentInChildren<Text>().text + (gift.HaoA.enabled ? " on" : " off");
            };
            Assert.Equal("好啊! on", offer(5, 5));
            Assert.Equal("数量不足 off", offer(4, 5));
            gift.closeView();
        }

        [Fact]
        public void TheHirePriceIsCheckedAgainstDiamondsOrGoldByItsType()
        {
            model.advenVO = new AdvenEventVO { Id = 66, CId = 100006 };
            // 50 diamonds and 500 gold, the limits the three prices are tested against.
            model.user.Diam = 50;
            model.user.Gold = 500;
            var info = View<DungeonEvent_MaoXianZhe_Info>();
            // Requests already sent, so only the purchase made here is counted.
            int sent = Count("9004");
            Func<int, int, string> price = (type, value) =>
            {
                info.setData(Json("{'PriceType':" + type + ",'PriceValue':" + value + ",'Hero':{'Id':1,'CId':100001,'Skin':'200001|Slot1_tou001','Skill':'[]','Character':'[]'}}"));
                string shown = (Active(info.Text_ljzm) ? "ljzm " : "") + (Active(info.Text_xzbz) ? "xzbz " : "");
                info.Button_buy.onClick.Invoke();
                var alert = FrameCore.instance.View.getView<Alert_showTxt>();
                // No alert after clicking buy means the price passed the check and a purchase
                // request was queued.
                if (alert == null || !alert.isShow) return shown;
                alert.closeView();
                return shown + alert.message.text;
            };
            // Type 1 is checked against diamonds: 51 exceeds 50, the diamond label shows and the
            // alert reports too few.
            Assert.Equal("xzbz 你的血钻不足", price(1, 51));
            Assert.Equal("你的金币不足", price(2, 501));
            // Type 2 at exactly 500 gold passes, shows the gold label and sends the one 9004
            // counted after the engine runs.
            Assert.Equal("ljzm ", price(2, 500));
            Engine.Run(0.2f);
            Assert.Equal(sent + 1, Count("9004"));
        }

        [Fact]
        public void AHomeEventNodeOpensTheViewOfItsKind()
        {
            var go = UnityEngine.Object.Instantiate(Resources.Load("UIRes/Main/view_home")) as GameObject;
            // Kept inactive until the component and the animation handler are added, so activation
            // finds both in place.
            go.SetActive(false);
            var home = go.AddComponent<View_Main_Home>();
            go.transform.Find("Image_Exchange").gameObject.AddComponent<global::AnimationEvent>();
            go.SetActive(true);
            // The click handler is private, so it is reached by reflection.
            var click = typeof(View_Main_Home).GetMethod("eventNodeClick", BindingFlags.NonPublic | BindingFlags.Instance);
            // Each of the 16 event kinds from 100001 up is sent through the handler in turn.
            var routes = Enumerable.Range(100001, 16).Select(cid =>
            {
                click.Invoke(home, new object[] { new AdvenEventVO { Id = 1, CId = cid, AdvenId = 1 } });
                var shown = new[] { V<DungeonEvent_ShangRen>(), V<View_Formmation>(), V<DungeonEvent_BaoXiang>(), V<DungeonEvent_KuangShiDui>(),
                    V<DungeonEvent_MoShengRen>(), V<DungeonEvent_MaoXianZhe>() }.Single(v => v != null && v.isShow);
                shown.closeView();
                // The type name's last underscore part, e.g. View_Formmation gives Formmation.
                return shown.GetType().Name.Split('_').Last();
            });
            Assert.Equal(("ShangRen Formmation BaoXiang KuangShiDui MoShengRen MaoXianZhe Formmation BaoXiang BaoXiang BaoXiang "
                + "ShangRen ShangRen ShangRen KuangShiDui KuangShiDui BaoXiang").Split(' '), routes);
            UnityEngine.Object.Destroy(go);
        }

        [Fact]
        public void TimeRunCountsDownEventTimeFightCooldownsAndClearedAreasAndAsksForTheAreasAtZero()
        {
            model.user.AdvenId = 2;
            model.eventTime = 2;
            model.advenEventList.Clear();
            // Three events ready to fight again in 5.
            foreach (int cid in new[] { 100002, 100007, 100003 })
                model.advenEventList.Add(new AdvenEventVO { CId = cid, BattleTime = 5 });
            model.advenList.Clear();
            foreach (int cid in new[] { 1, 2, 3 })
                model.advenList.Add(new AdvenVO { CId = cid, WinCount = cid == 3 ? 2 : 3, EventTime = 0.6f });
            int before = Count("9001");
            model.timeRun();
            // One call takes 0.5 from area 1's time, 0.6 to 0.1.
            Assert.Equal(0.1f, model.advenList[0].EventTime, 3);
            model.timeRun();
            model.timeRun();
            Assert.Equal(0, model.eventTime);
            Assert.Equal(new[] { 2, 2, 5 }, model.advenEventList.Select(e => e.BattleTime));
            // After three calls area 1 is at 0.6 - 1.5 = -0.9, and the other two areas are
            // untouched; the first two events went from 5 to 2 and the third stayed at 5.
            Assert.Equal(new[] { -0.9f, 0.6f, 0.6f }, model.advenList.Select(a => a.EventTime));
            Engine.Run(0.2f);
            // Event time reaching 0 queues exactly one 9001 request for the areas, sent once the
            // engine runs.
            Assert.Equal(before + 1, Count("9001"));
        }
    }
}
