/*
 * Drives the game through a GameSession, which runs typed player commands ("click", "drag",
 * "wait", "type"), dumps the screen as text, and records every request the test server receives.
 * The scenario tests check the home page, its menus, the message centre and the new-player guide
 * against both the screen dump and the server's stored player. The rules tests at the end call the
 * home page's own handlers directly. They share one cached home page and the game's model, so each
 * of them sets the model fields it reads before calling a handler.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using wage;
using Xunit;

namespace Tests
{
    // Issue 6: the home page, its menus, the messages and the tutorial, run with the player's commands; then their rules.
    public class Issue6HomeTests
    {
        /// <summary>
        /// Counts the recorded requests whose code T equals t; tests take this count before and
        /// after an action to learn how many requests that action sent.
        /// </summary>
        static int Count(GameSession g, string t) { return g.Server.Requests.Count(r => r.T == t); }
        /// <summary>
        /// Enumerable.Last throws when no request with this code was recorded, so an action that
        /// never sent the request fails the test here.
        /// </summary>
        static GameServer.Received Last(GameSession g, string t) { return g.Server.Requests.Last(r => r.T == t); }
        /// <summary>
        /// Takes one screen dump, asserts that every fragment is in it, and returns it so that the
        /// caller can make negative checks on the same snapshot.
        /// </summary>
        static string Sees(GameSession g, params string[] parts) { var s = g.Screen(); foreach (var p in parts) Assert.Contains(p, s); return s; }

        [Fact]
        public void TopMenuShowsTheCountersAndCapacityTipAndCountsTheCollectedGold()
        {
            using (var game = new GameSession())
            {
                // A fresh uid of "r" plus ten hex digits keeps this player apart from other runs,
                // so PlayerOf(uid) reads only this test's record.
                string uid = "r" + Guid.NewGuid().ToString("N").Substring(0, 10);
                game.LoginReturning(uid);
                var u = game.Server.PlayerOf(uid)["User"];
                // The dump writes a text value in double quotes after the node path, so each
                // counter must equal the server's user field exactly.
                Sees(game, "View_MenuTop(Clone)/Text_gold \"" + u["Gold"] + "\"", "Text_cap \"" + u["Capacity"] + "\"", "Text_diam \"" + u["Diam"] + "\"",
                    "Text_version \"" + Common.LocalVersion + "\"");
                game.Run("click Button_CapacityTip");
                // The expected count truncates twice. With Capacity 3, 3 * 1.6 is 4.8, which is
                // cut to 4, and 4 * 1000 gives "4000".
                Sees(game, "Alert_CapacityTip(Clone)/Text_count1 \"" + (int)((int)u["Capacity"] * 1.6) * 1000 + "\"", "Text_count2 \"" + u["PerMinuteDrop"] + "\"");
                // The three-second wait gives the collect request and its answer time to finish
                // before the server record is read again.
                game.Run("click close", "click Button_gold", "wait 3");
                // The user is read again after the collect, so the next checks use the server's
                // values from after it.
                u = game.Server.PlayerOf(uid)["User"];
                Assert.True((int)u["getGold"] > 0);
                Sees(game, "View_MenuTop(Clone)/Text_gold \"" + u["Gold"] + "\"");
            }
        }

        [Fact]
        public void BottomButtonsSlideToEachPageAndOpenIt()
        {
            using (var game = new GameSession())
            {
                game.LoginReturning();
                var codes = new[] { "4001", "3001", "9002", "5003" };
                // Each of the four codes must be sent exactly once more by the page switches, so
                // the expected value is the count before the switch plus one.
                var opens = codes.Select(t => Count(game, t) + 1).ToArray();
                game.Run("click Button_1");
                // Right after the click, both the old and the new page are in the dump, which
                // shows that the pages slide rather than swap.
                Sees(game, "/view_pub(Clone)/", "/view_home(Clone)/");
                game.Run("wait 1");
                // After a one-second wait the slide has ended and the home page has left the tree.
                Assert.DoesNotContain("/view_home(Clone)/", Sees(game, "view_hero(Clone)/Image_group/NodeList/heronode(Clone)[1]/Text_name \"老玩家\""));
                game.Run("click Button_2", "wait 1");
                Sees(game, "/view_pub(Clone)/Button_Search");
                game.Run("click Button_4", "wait 1");
                Sees(game, "/view_train(Clone)/");
                game.Run("click Button_5", "wait 1");
                Sees(game, "/view_market(Clone)/Image_group/NodeList/marketnode(Clone)[1]/HeroNode/Text_price");
                game.Run("click Button_3", "wait 1");
                Assert.DoesNotContain("/view_market(Clone)/", Sees(game, "/view_home(Clone)/Button_gold"));
                // The counts are compared in the same order as the codes, so a page opened twice,
                // or not opened at all, changes one entry.
                Assert.Equal(opens, codes.Select(t => Count(game, t)));
            }
        }

        [Fact]
        public void HomePurseFillsEveryFiveSecondsAndCollectEmptiesIt()
        {
            using (var game = new GameSession())
            {
                string uid = "r" + Guid.NewGuid().ToString("N").Substring(0, 10);
                game.LoginReturning(uid);
                game.Run("wait 1");
                Sees(game, "view_home(Clone)/Text_Gold \"" + game.Server.PlayerOf(uid)["User"]["Wallet"] + "\"");
                // The baseline count of 1002 requests is taken after the first second, so the
                // later count only holds what was sent during the ten-second wait.
                int polls = Count(game, "1002");
                game.Run("wait 10", "click Button_gold");
                // Exactly two more 1002 requests in ten seconds means one every five seconds.
                Assert.Equal(polls + 2, Count(game, "1002"));
                string shown = "";
                // The shown purse eases down instead of jumping, so the loop polls up to 20 times
                // at 0.1 s (two seconds at most) and stops as soon as "0" is shown.
                for (int i = 0; i < 20 && !shown.Contains("Text_Gold \"0\""); i++) shown = game.Run("wait 0.1", "screen");
                Assert.Contains("view_home(Clone)/Text_Gold \"0\"", shown);
                // The server's wallet must also be empty, not just the text on screen.
                Assert.Equal(0, (int)game.Server.PlayerOf(uid)["User"]["Wallet"]);
            }
        }

        [Fact]
        public void HomeEventStripCountsDownAsksAgainOpensEventsAndShowsTheAdventureBanner()
        {
            // the sample player with five events, the next one 3 s away
            var server = GameSession.ServerWith(p => { p["Events"] = new JArray(p["Events"].Take(5)); p["EventTime"] = 3; });
            // The session uses the server built above rather than a default one, so the five
            // events and the three-second timer apply.
            using (var game = new GameSession(server: server))
            {
                game.LoginReturning();
                var screen = Sees(game, "dungeoneventnode(Clone)[5]/Image_icon [sprite event_100005]", "view_home(Clone)/Text_AreaName \"废弃矿坑\"");
                // A sixth node would mean that more event nodes were drawn than the player has
                // events.
                Assert.DoesNotContain("dungeoneventnode(Clone)[6]/Image_icon", screen);
                // The timer starts at 3 s, and some of it may already have passed before the dump,
                // so any value from 00:00 to 00:03 is accepted.
                Assert.Matches("view_home\\(Clone\\)/Text_time \"00:0[0-3]\"", screen);
                int asked = Count(game, "9002");
                game.Run("wait 4", "click dungeoneventnode(Clone)[1]/Image_icon", "wait 1");
                // After four seconds the countdown has passed zero, and the page must have sent
                // 9002 again.
                Assert.True(Count(game, "9002") > asked);
                Sees(game, "DungeonEvent_ShangRen(Clone)/Title \"流浪商人\"");
                game.Run("click dungeoneventnode(Clone)[3]/Image_icon", "wait 1");
                Sees(game, "DungeonEvent_BaoXiang(Clone)/titles \"神秘宝箱\"");

                // The steps close the event, open the maze, pick the fifth area and press go; the
                // short waits let each view appear before the next click.
                game.Run("click close", "click Button_MaoXian", "wait 1", "click mazenode(Clone)[5]", "wait 0.5", "click Button_go", "wait 0.2");
                Assert.Equal("1", Last(game, "9007")["id"]);
                Sees(game, "view_home(Clone)/Image_Exchange/Text_BeginMaoXian \"幽暗森林冒险开始\"", "view_home(Clone)/Text_AreaName \"幽暗森林\"");
                game.Run("wait 1");
                // One second later the start banner must be gone.
                Assert.DoesNotContain("冒险开始", game.Screen());
            }
            // This test built the server with ServerWith and stops it itself, after the session
            // has been disposed.
            server.Stop();
        }

        [Fact]
        public void HomeButtonsOpenTheirScreens()
        {
            using (var game = new GameSession())
            {
                game.LoginReturning();
                // Each entry holds the button suffix and the view name, separated by a space.
                foreach (var b in new[] { "friend Friend", "Warehouse Warehouse", "smith SMithHome", "MesCenter MsgCenter", "MaoXian Maze", "keji Tech" })
                {
                    game.Run("click Button_" + b.Split(' ')[0], "wait 1");
                    Sees(game, "/View_" + b.Split(' ')[1] + "(Clone)/");
                }
            }
        }

        [Fact]
        public void MessagesPageByThirtyThenFiveAndAnswerFriendAndTeamRequestsAndRewards()
        {
            using (var game = new GameSession())
            {
                game.LoginReturning();
                game.Run("click Button_MesCenter", "wait 1");
                // The first load of the message centre asks for 30 messages from the start.
                Assert.Equal(new[] { "0", "30" }, new[] { Last(game, "2003")["skip"], Last(game, "2003")["take"] });
                Assert.DoesNotContain("Button_TongYi1", Sees(game, "Msg_ShouYi/Text_Name4 \"巴德邀请你的冒险者阿尔文担任了老师\"", "Msg_ShouLi/Text_count6 \"x500\""));
                // The three drags scroll the list down to its end, which must trigger the next
                // page.
                game.Run("drag msgcenternode(Clone)[6] msgcenternode(Clone)[1]", "drag msgcenternode(Clone)[1] msgcenternode(Clone)[5]",
                    "drag msgcenternode(Clone)[1] msgcenternode(Clone)[6]", "wait 1");
                // The follow-up request skips the first eight messages and asks for five.
                Assert.Equal(new[] { "8", "5" }, new[] { Last(game, "2003")["skip"], Last(game, "2003")["take"] });
                Sees(game, "Msg_TeamYQ/Text_v3_1 \"幽暗森林的冒险\"", "Msg_FriendYQ/Text_Name1 \"凯恩\"");

                // The waits after accepting and rejecting let each request finish before the next
                // click and before the panels are checked.
                game.Run("click Msg_FriendYQ/Button_TongYi1", "wait 1.5", "click Msg_TeamYQ/Button_JuJue3", "wait 0.5");
                Assert.DoesNotContain("Msg_FriendYQ", game.Screen());
                Assert.DoesNotContain("Msg_TeamYQ", game.Screen());
                game.Run("click Msg_ShouYi/Button_Gold4", "wait 0.5");
                // The checks read the ids of the latest 6002, 2006 and 1004 requests.
                Assert.Equal(new[] { "41", "42", "43" }, new[] { Last(game, "6002")["id"], Last(game, "2006")["id"], Last(game, "1004")["id"] });
                // A collected reward leaves its button disabled and its label changed.
                Sees(game, "Msg_ShouYi/Button_Gold4 [button disabled]", "Msg_ShouYi/Text_GoldTxt4 \"已领取\"");
            }
        }

        [Fact]
        public void ADragToTheBottomOfFortyMessagesLoadsFiveMoreOnly()
        {
            var server = GameSession.ServerWith(p =>
            {
                var list = (JArray)p["Messages"];
                // Each copy of the last sample message gets its own Id and a Data1 of "n0" to
                // "n31", so every row can be told apart on screen.
                for (int i = 0; i < 32; i++) { var m = (JObject)list.Last.DeepClone(); m["Id"] = 1000 + i; m["Data1"] = "n" + i; list.Add(m); }
            });
            using (var game = new GameSession(server: server))
            {
                game.LoginReturning();
                game.Run("click Button_MesCenter", "wait 1");
                // The test keeps dragging until a second 2003 request appears, but stops after 20
                // drags.
                for (int i = 0; i < 20 && Count(game, "2003") == 1; i++)
                {
                    // from the lowest row shown to the highest (newest first: row j shows "n" + (31 - j))
                    var rows = Regex.Matches(game.Screen(), "(msgcenternode\\(Clone\\)\\[\\d\\])/Msg_TongZhi/Text_Name2 \"n(\\d+)\"")
                        .OrderBy(m => int.Parse(m.Groups[2].Value)).Select(m => m.Groups[1].Value).ToList();
                    // Rows are ordered by their n number, so the first is the lowest row shown and
                    // the last the highest; dragging from the lowest to the highest scrolls toward
                    // the end of the list.
                    game.Run("drag " + rows.First() + " " + rows.Last(), "wait 0.1");
                }
                // The extra three seconds give any further load requests time to arrive.
                game.Run("wait 3");
                // Exactly two loads are expected, 0 30 and then 30 5; a third request would fail
                // the sequence check.
                Assert.Equal(new[] { "0 30", "30 5" }, server.Requests.Where(r => r.T == "2003").Select(r => r["skip"] + " " + r["take"]));
            }
            server.Stop();
        }

        [Fact]
        public void NewPlayerIsWelcomedByNameGuidedToTheAdventureWaitingForItAndTheTutorialEnds()
        {
            using (var game = new GameSession())
            {
                // A random suffix gives a new role name per run, and the welcome line must repeat
                // it.
                string name = "小红帽" + Guid.NewGuid().ToString("N").Substring(0, 4);
                game.LoginNew(roleName: name);
                // While the welcome text is still being typed, the continue button is not shown
                // yet.
                Assert.DoesNotContain("Button_but", Sees(game, "view_home(Clone)/Button_MaoXian",
                    "View_NewPlayer(Clone)/Group_txt/newplayer_txtnode(Clone)/Text_txt \"欢迎来到比特深渊，" + name + "！"));
                game.Run("wait 7");
                Sees(game, "View_NewPlayer(Clone)/Button_but/Text_butLab \"继续\"", "Text_txt \"点");
                // The guide step is reported to the server in a 1005 request.
                Assert.Equal("1002", Last(game, "1005")["value"]);
                // Assert.Contains with game.Shown as the predicate passes when at least one of the
                // two arrows is shown.
                Assert.Contains(new[] { "Arrow1", "Arrow2" }, game.Shown);

                game.Run("click Button_MaoXian");
                // Clicking the adventure button first shows the waiting view, and the maze only
                // opens later.
                Assert.DoesNotContain("View_Maze(Clone)", Sees(game, "View_WaitSend(Clone)"));
                game.Run("wait 2.5");
                Assert.DoesNotContain("View_WaitSend(Clone)", Sees(game, "View_Maze(Clone)/Button_go", "Text_txt \"选择一个区域，然后点击出发。\""));
                Assert.Equal("1003", Last(game, "1005")["value"]);
                Assert.True(game.Shown("shouzhi"));

                game.Run("click mazenode(Clone)[5]", "wait 0.5");
                Assert.DoesNotContain("View_NewPlayer(Clone)", game.Screen());
                // The uid comes from the latest "5" request, because the new player's uid is not
                // known to the test beforehand.
                Assert.Equal(99998, (int)game.Server.PlayerOf(Last(game, "5")["uid"])["User"]["NewValue"]);
            }
        }

        [Fact]
        public void ToastsRiseAndGoAndTheBattleShowsItsTexts()
        {
            using (var game = new GameSession())
            {
                game.LoginReturning();
                // Pressing ok with the name field left empty is what raises the toast.
                game.Run("click Button_friend", "wait 1", "click Button_add", "wait 0.5", "click okBut");
                Sees(game, "MsgView(Clone)/msgnode(Clone)/msg \"请输入好友名字\"");
                game.Run("wait 3");
                // After three seconds the toast has risen and gone.
                Assert.DoesNotContain("请输入好友名字", game.Screen());
                // The steps close the friend views, open the second event, prepare and start the
                // fight, then wait for the battle to run.
                game.Run("click close", "click Button_close", "click dungeoneventnode(Clone)[2]/Image_icon", "wait 1", "click Button_zhunbei", "wait 1",
                    "click Button_zhandou", "wait 3");
                Sees(game, "MsgView(Clone)/battletext(Clone)");
            }
        }

        // ---- rules, through the game's classes (the home page made as View_Main makes it; frames run by the test)

        static View_Main_Home home;
        /// <summary>
        /// The model is read from the framework's running instance each time, so every rules test
        /// sees the same shared data.
        /// </summary>
        static ModelData Model { get { return FrameCore.instance.Model.getModel<ModelData>(); } }
        /// <summary>
        /// The page is made on first use and kept in a static field, so every rules test works on
        /// the same instance.
        /// </summary>
        static View_Main_Home Home()
        {
            if (home == null)
            {
                // The animation relay is set before the first prefab is made.
                Engine.AnimationRelay = typeof(AnimationEvent);
                home = Unit.CreatePrefab<View_Main_Home>("UIRes/Home/View_Home");
            }
            return home;
        }
        // the page's own handler of an answer (other pages made by other tests stay out of it)
        static void Answer(string code)
        {
            // Calls the page's non-public instance handler callback plus the code, passing null
            // for its one argument; the tests set the model fields first and read the page
            // afterwards.
            typeof(View_Main_Home).GetMethod("callback" + code, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(Home(), new object[] { null });
        }
        /// <summary>
        /// Runs exactly one engine frame of 1/30 s, then returns the purse text and the bar width,
        /// separated by a space.
        /// </summary>
        static string Purse() { Engine.Step(1 / 30f); return Home().Text_Gold.text + " " + Home().Image_GoldBar.rectTransform.sizeDelta.x; }

        [Fact]
        public void PurseJumpsToItsFirstValueLerpsAQuarterAFrameToAnEmptyPurseAndItsBarIsCappedAtTheCapacity()
        {
            Home();
            Model.user.Capacity = 10;
            Model.user.Wallet = 8000;
            Answer("1002");
            // With Capacity 10 the full purse is 16000, so the 8000 text appears at once and the
            // bar is 8000 / 16000 * 67 = 33.5.
            Assert.Equal("8000 33.5", Purse());
            Answer("1003");
            // After 1003, each frame moves a quarter of the way toward an empty purse: 8000
            // becomes 6000, then 4500. The bar follows, since 6000 / 16000 * 67 = 25.125.
            Assert.Equal(new[] { "6000 25.125", "4500 18.84375" }, new[] { Purse(), Purse() });
            for (int i = 0; i < 40; i++) Purse();
            // After 42 frames in all, both the text and the bar must read exactly zero.
            Assert.Equal("0 0", Purse());
            Model.user.Wallet = 20000;
            Answer("1002");
            // 20000 is more than the 16000 capacity, so the bar stops at its full width of 67.
            Assert.Equal("20000 67", Purse());
        }

        [Fact]
        public void EventTimerShowsMinutesAndSecondsOrFullAndItsBarFillsAsTheTimeRunsOut()
        {
            Home();
            Model.advenEventList.Clear();
            Model.maxEventTime = 600;
            // Each case gives the seconds left, the expected text and the bar width. With a
            // maximum of 600, the bar is 123 * (600 - left) / 600, so 150 gives 92.25 and 599
            // gives 0.205, and -1 shows the full bar.
            foreach (var t in new[] { "150 02:30 92.25", "599 09:59 0.205", "-1 事件已满 123" }.Select(v => v.Split(' ')))
            {
                Model.eventTime = int.Parse(t[0]);
                Answer("9002");
                Assert.Equal(t[1], home.Text_time.text);
                // The width is compared to three decimal places.
                Assert.Equal(float.Parse(t[2]), home.Image_timebar.rectTransform.sizeDelta.x, 3);
            }
            // The event group's children must sit 56 units apart, starting at x = 0.
            Assert.Equal(new[] { 0f, 56, 112, 168, 224, 280 }, Enumerable.Range(0, home.DungeonEventGroup.transform.childCount)
                .Select(i => home.DungeonEventGroup.transform.GetChild(i).localPosition.x));
        }

        [Fact]
        public void EachMessageTypeShowsItsOwnPanelWithItsTextsIconsAndButtonLabel()
        {
            // A message node is made from its prefab with the component added by hand, so setData
            // can be called without the message centre.
            var node = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIRes/MsgCenter/MsgCenterNode"))).AddComponent<MsgCenterNode>();
            Model.user.Skin = "0";
            var panels = new[] { "Msg_FriendYQ", "Msg_TongZhi", "Msg_TeamYQ", "Msg_ShouYi", "Msg_ChuShou", "Msg_ShouLi" };
            // Looks up a node part by its public property name, so the case strings can name parts
            // as text.
            Func<string, Component> part = n => (Component)typeof(MsgCenterNode).GetProperty(n).GetValue(node);
            // Each case reads: type, Data1 to Data4, IsGet, the panel expected to be active, then
            // checks. A check of "name=value" compares a text or a sprite name, a bare name must
            // be active, and "!name" must be inactive.
            foreach (var c in new[] { "1;甲;乙;3;;0;Msg_TeamYQ;Text_Name3=甲;Text_v3_1=乙的冒险;Text_v3_2=3人",
                "2;甲;;;;0;Msg_TongZhi;Text_Name2=甲;Text_V2=<color=#60AB40>接受了你的组队邀请</color>", "3;甲;;;;0;Msg_TongZhi;Text_V2=<color=#B70302>拒绝了你的组队邀请</color>",
                "4;甲;;;;0;Msg_TongZhi;Text_V2=<color=#B70302>队长解散了队伍</color>", "5;甲;;;;0;Msg_FriendYQ;Text_Name1=甲",
                "6;甲;;;;0;Msg_TongZhi;Text_V2=<color=#60AB40>同意了你的好友申请</color>", "7;甲;;;;0;Msg_TongZhi;Text_V2=<color=#B70302>拒绝了你的好友申请</color>",
                "8;甲;乙;1;300;0;Msg_ShouYi;Text_Name4=甲邀请你的冒险者乙担任了老师;Text_price4=300;Text_GoldTxt4=收益;Image_XueZuan4;!Image_JinBi4",
                "8;甲;乙;2;300;1;Msg_ShouYi;Text_GoldTxt4=已领取;Image_JinBi4;!Image_XueZuan4",
                "9;甲;2;20;1;0;Msg_ChuShou;Text_v5=<color=#047ECE>甲</color>购买了你的装备;Text_price5=20;Text_GoldTxt5=交易费;Image_JinBi5",
                "9;甲;1;20;0;0;Msg_ChuShou;Text_GoldTxt5=转会费;Image_XueZuan5;!Image_JinBi5", "9;甲;1;20;0;1;Msg_ChuShou;Text_GoldTxt5=已领取",
                "10;甲;0;3;;0;Msg_ShouLi;Text_Name6=甲;Text_count6=x3;Image_Icon6=1000001;Text_GoldTxt6=收下",
                "10;甲;700001;3;;1;Msg_ShouLi;Image_Icon6=700001;Text_GoldTxt6=已领取", "11;甲;2|700002|4;;;0;Msg_ShouLi;Text_count6=x4;Image_Icon6=700002" })
            {
                var f = c.Split(';');
                // The JSON is built with Newtonsoft and parsed with LitJson, because createVO
                // takes a LitJson object; all four Data fields are passed as strings.
                node.setData(MsgCenterVO.createVO(JsonMapper.ToObject(new JObject { ["Id"] = 1, ["Type"] = int.Parse(f[0]), ["Data1"] = f[1],
                    ["Data2"] = f[2], ["Data3"] = f[3], ["Data4"] = f[4], ["IsGet"] = int.Parse(f[5]), ["Skin"] = "0" }.ToString())), true);
                // Exactly one of the six panels may be active, and it must be the one named in the
                // case.
                Assert.Equal(new[] { f[6] }, panels.Where(n => part(n).gameObject.activeSelf));
                foreach (var want in f.Skip(7).Select(w => w.Split(new[] { '=' }, 2)))
                {
                    var shown = part(want[0].TrimStart('!'));
                    if (want.Length == 1) Assert.Equal(!want[0].StartsWith("!"), shown.gameObject.activeSelf);
                    else Assert.Equal(want[1], shown is Text t ? t.text : ((Image)shown).sprite.name);
                }
            }
        }

        [Fact]
        public void TypedTextAddsACharacterEveryFourFramesColoursItsRangesAndStopCompletesIt()
        {
            var label = new GameObject("Text_txt").AddComponent<Text>();
            label.gameObject.AddComponent<ContentSizeFitter>();
            var typed = new printTxt { go = new GameObject("node"), txtBack = new GameObject("back").AddComponent<Image>(), label = label };
            typed.print("abcn|1,2");
            // Each advanceTime(33) is one frame of 33 ms. The filter keeps frames 4, 8, 12 and 16,
            // after each of which one more character has been added.
            var seen = Enumerable.Range(1, 16).Select(i => { typed.advanceTime(33); return label.text; }).Where((t, i) => i % 4 == 3);
            // "|1,2" colours the characters at indices 1 and 2 (b and c), and the n at the end
            // comes out as a line break.
            Assert.Equal(new[] { "a", "a<color=#ff0000>b</color>", "a<color=#ff0000>b</color><color=#ff0000>c</color>",
                "a<color=#ff0000>b</color><color=#ff0000>c</color>\n" }, seen);
            Assert.True(typed.IsComplete());

            typed.print("欢迎你，username");
            typed.advanceTime(33);
            Assert.False(typed.IsComplete());
            typed.stop();
            // stop completes the text at once. The expected string holds the escape \n, so the n
            // of "username" comes out as a line break, just like the n in the first text.
            Assert.Equal("欢迎你，user\name", label.text);
            Assert.True(typed.IsComplete());
        }
    }
}
