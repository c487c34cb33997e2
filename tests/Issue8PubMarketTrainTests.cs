/*
 * Plays the pub, the market and training through GameSession commands such as clicks, drags,
 * typing and waits. It then checks the rendered screen text and the requests the server recorded:
 * sort parameters, page requests, buy ids and the rewards written to the player. The later facts
 * skip the session and drive views and models directly. They fill ModelData or Model_Train and
 * dispatch the events an answer would raise. Open records where a session's requests start, so
 * Sent sees only what followed the button click, while LastSent and Count read the shared server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DragonBones;
using GameServer;
using LitJson;
using Mountain;
using UnityEngine;
using wage;
using Xunit;

namespace Tests
{
    // The pub, the market and training (bottom menu Button_2, Button_5, Button_4) with the player's commands;
    // then their rules through the game's classes, whose requests go to the server stand-in (refused: no session).
    public class Issue8PubMarketTrainTests : IDisposable
    {
        /// <summary>
        /// Request count right after login in the latest Open; Sent skips everything before it so
        /// login traffic never matches.
        /// </summary>
        static int mark;
        /// <summary>
        /// Training view built once by Train and reused by later facts; only its tutor list is
        /// rebuilt on each call.
        /// </summary>
        static View_Main_Train train;
        /// <summary>
        /// The framework's shared ModelData; facts write user gold, diamonds, pay count and hero
        /// lists here.
        /// </summary>
        readonly ModelData model = FrameCore.instance.Model.getModel<ModelData>();

        public Issue8PubMarketTrainTests()
        {
            // A fresh temp folder per test instance (GUID in "N" form), so saved data never leaks
            // between facts.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "issue8-" + Guid.NewGuid().ToString("N"));
            Common.serviceUrl = GameSession.SharedServer.Url + "Service/main.ashx";
            // Two config tables are decoded after the single quotes become double quotes. Bone row
            // 290001 maps to project I8, armature Role and action Normal, and is the skin every
            // Hero uses. Skill rows 1 to 4 carry the names the training facts expect.
            Config.instance.decode(JsonMapper.ToObject(@"{'Tables':[{'Key':'d790f0e7721581ed25c97eef3f5e9021','Id':3,'Api':'BoneAPI','Rows':[{'ID':290001,
 'ProjectName':'I8','ArmatureName':'Role','Action_Normal':'Normal'}]},{'Key':'cea1ff7dab77dc70bbb2ec695e699d29','Id':1,'Api':'SkillAPI',
 'Rows':[{'ID':1,'Name':'重击'},{'ID':2,'Name':'盾墙'},{'ID':3,'Name':'火球术'},{'ID':4,'Name':'冰霜箭'}]}]}".Replace('\'', '"')));
            // Registers a one-slot armature Role with a 24-frame Normal animation and a 1x1
            // texture under I8, enough for hero portraits (RoleSP) to be built.
            UnityFactory.factory.setBoneAssets(new MyTextAssets { myText = @"{'name':'I8','armature':[{'name':'Role','slot':[{'name':'Slot1'}],
 'skin':[{'slot':[{'name':'Slot1','display':[{'name':'a'}]}]}],'animation':[{'name':'Normal','duration':24}]}]}".Replace('\'', '"') }, "", new Texture2D(1, 1), "I8");
            // The UI root is made only by the first instance that finds none; later instances
            // reuse it.
            if (UIRoot.instance == null)
                UIRoot.initRoot(new GameObject("Main"));
        }

        public void Dispose()
        {
            // Lets pending requests and timers run out for 0.2 s before the config is emptied, so
            // the next fact starts without this one's tables.
            Engine.Run(0.2f);
            Config.instance.decode(JsonMapper.ToObject(@"{""Tables"":[]}"));
        }

        /// <summary>
        /// Wraps the given fields into a hero record with skin 290001 and no equipment, e.g.
        /// "'Id':7" parses as {"Skin":"290001","EquipmentList":[],"Id":7}.
        /// </summary>
        static HeroVO Hero(string json) { return HeroVO.createVO(JsonMapper.ToObject(("{'Skin':'290001','EquipmentList':[]," + json + "}").Replace('\'', '"'))); }

        /// <summary>
        /// Runs the engine 0.1 s first so queued requests reach the shared server, then returns the
        /// newest with command t, or null if none.
        /// </summary>
        static Received LastSent(string t) { Engine.Run(0.1f); return GameSession.SharedServer.Requests.LastOrDefault(r => r.T == t); }

        /// <summary>
        /// Counts only what has already reached the shared server; callers run the engine first
        /// when a request may still be queued.
        /// </summary>
        static int Count(string t) { return GameSession.SharedServer.Requests.Count(r => r.T == t); }

        /// <summary>
        /// Opens the view and returns the instance FrameCore holds. The sort-dialog fact keeps
        /// reading its first reference after reopening.
        /// </summary>
        static T Open<T>() where T : ViewBase, new() { FrameCore.instance.openView<T>(); return FrameCore.instance.View.getView<T>(); }

        /// <summary>
        /// Starts a session as a returning player with a random id ("p" plus ten hex digits), then
        /// clicks the bottom-menu button and waits 1 s. The caller disposes the session.
        /// </summary>
        static GameSession Open(string button, out string uid)
        {
            var game = new GameSession();
            uid = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
            game.LoginReturning(uid);
            mark = game.Server.Requests.Count;
            game.Run("click " + button, "wait 1");
            return game;
        }

        /// <summary>
        /// Only requests from this session's own server after mark, so requests from earlier logins
        /// or facts are not counted.
        /// </summary>
        static List<Received> Sent(GameSession game, string t) { return game.Server.Requests.Skip(mark).Where(r => r.T == t).ToList(); }

        /// <summary>
        /// Joins the values of the keys with spaces, e.g. keys type and sortid on a request with
        /// type 1 and sortid 2 give "1 2".
        /// </summary>
        static string Params(Received r, params string[] keys) { return string.Join(" ", keys.Select(k => r[k])); }

        // the texts of the shown parts whose path has `part` and ends with `name`, top to bottom
        static List<string> Shown(string screen, string part, string name)
        {
            // Multiline makes ^ and $ match per screen line. A line such as
            // ".../Image_group1/pubnode(Clone)[1]/Text_price \"30\"" yields 30, and matches keep
            // screen order.
            return Regex.Matches(screen, "^.*" + Regex.Escape(part) + ".*/" + name + " \"(.*)\"$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
        }

        /// <summary>
        /// Each part must appear somewhere in the screen text as a plain substring.
        /// </summary>
        static void Has(string screen, params string[] parts) { foreach (var p in parts) Assert.Contains(p, screen); }

        [Fact]
        public void PubTabsShowTheirHeroesPricesAndTheNextWave()
        {
            using (var game = Open("Button_2", out _))
            {
                var s = game.Screen();
                // The diamond tab lists three heroes; the countdown's last seconds digit is left
                // open because time passes before the screen is read.
                Assert.Equal(new[] { "30", "20", "500" }, Shown(s, "Image_group1/", "Text_price"));
                Assert.Equal(new[] { "36", "30", "30" }, Shown(s, "Image_group1/", "Text_v2"));
                Assert.Matches("Text_next .*下一波冒险者将在.*01:29:5\\d.*后刷新", s);
                game.Run("click Toggle_btn2", "wait 1");
                Assert.Equal(new[] { "1500", "9000" }, Shown(game.Screen(), "Image_group2/", "Text_price"));
                // Each tab sends its own 3001: the first page asks type 1 sortid 2, the gold page
                // type 2 sortid 1.
                Assert.Equal(new[] { "1 2", "2 1" }, Sent(game, "3001").Select(r => Params(r, "type", "sortid")));
            }
        }

        [Fact]
        public void PubSortDialogsReloadWithTheChosenParams()
        {
            using (var game = Open("Button_2", out _))
            {
                // Search choices: sort 3 with power 5 typed into InputField_2. The request carries
                // the two ticked jobs joined by a bar.
                game.Run("click Button_Search", "click Toggle_0", "click Toggle_3", "click Toggle_5", "click Button_sort3",
                    "type InputField_2 5", "click Button_cha", "wait 1");
                Assert.Equal("1 3 5 100003|100005", Params(Sent(game, "3001").Last(), "type", "sortid", "power", "job"));
                game.Run("click Toggle_btn2", "wait 1", "click Button_Search");
                // The gold page's dialog opens with its own Toggle_0 still on, so the diamond
                // page's choices do not carry over.
                Has(game.Screen(), "View_PubSort_Gold(Clone)/Toggle_0 [toggle on]");
                game.Run("click Button_sort8", "click Button_cha", "wait 1");
                Assert.Equal("2 8", Params(Sent(game, "3001").Last(), "type", "sortid"));
                Assert.Equal(2, Shown(game.Screen(), "Image_group2/", "Text_price").Count);
            }
        }

        [Fact]
        public void PubHeroInfoLooksAndBuysWithItsFourOutcomes()
        {
            using (var game = Open("Button_2", out string uid))
            {
                // Holding Button_look ("down" without "up") keeps the look open; the single 4008
                // asks t1 1 t2 1 for hero 102.
                game.Run("click pubnode(Clone)[2]", "wait 1", "down Button_look", "wait 0.5");
                var s = game.Screen();
                Has(s, "View_PubHeroInfo(Clone)/Text_btnprice \"20\"", "Canvas_otherInfo/Text_v9");
                Assert.Matches("Text_ptitle1 .*>[0-9:]+<.*后降价", s);
                Assert.Equal("1 1 102", Params(Sent(game, "4008").Single(), "t1", "t2", "id"));
                game.Run("up Button_look", "click Button_buy", "wait 1");
                // The first buy attempt fails with this title, and after okBut the bought-away
                // hero is gone: prices 30 and 500 remain.
                Has(game.Screen(), "titles \"手慢了\"");
                game.Run("click okBut", "wait 0.5");
                Assert.Equal(new[] { "30", "500" }, Shown(game.Screen(), "Image_group1/", "Text_price"));
                game.Run("click pubnode(Clone)[2]", "wait 1", "click Button_buy", "wait 1");
                Has(game.Screen(), "titles \"血钻不足!\"");
                game.Run("click okBut", "click Button_close", "click Toggle_btn2", "wait 1",
                    "click pubnode(Clone)[2]", "wait 1", "click Button_buy", "wait 1");
                Has(game.Screen(), "titles \"金币不足!\"");
                game.Run("click okBut", "click Button_close", "click Toggle_btn1", "wait 1",
                    "click pubnode(Clone)[1]", "wait 1", "click Button_buy", "wait 1");
                // Each buy sends one 3002, failures included, so four attempts give ids 102, 105,
                // 104 and 101 in click order. Only the last one adds a hero.
                Has(game.Screen(), "Alert_NewItem(Clone)/titles \"获得新英雄!\"", "Alert_NewItem(Clone)/Canvas_hero/RoleSP", "Text_diam \"70\"");
                Assert.Equal(new[] { "102", "105", "104", "101" }, Sent(game, "3002").Select(r => r["id"]));
                Assert.Contains(game.Server.PlayerOf(uid)["Heroes"], h => (string)h["Name"] == "梅林");
            }
        }

        [Fact]
        public void FreeRecruitIsOfferedAtZeroAndStartsTheWait()
        {
            using (var game = Open("Button_2", out string uid))
            {
                Has(game.Screen(), "view_pub(Clone)/Button_Free [button]");
                game.Run("click Button_Free", "click Button_zhao", "wait 1");
                var s = game.Screen();
                Assert.Single(Sent(game, "3003"));
                // After the free recruit the wait restarts near 24 hours and the button becomes
                // disabled.
                Assert.Matches("Text_Time .*23:59:5\\d.*后可招募", s);
                Has(s, "view_pub(Clone)/Button_Free [button disabled]");
                Assert.Contains(game.Server.PlayerOf(uid)["Heroes"], h => (string)h["Name"] == "新兵");
            }
        }

        [Fact]
        public void MarketPagesItsHeroesAndEquipmentAndSortsThem()
        {
            using (var game = Open("Button_5", out _))
            {
                var s = game.Screen();
                Assert.Equal(new[] { "2代", "3代", "2代" }, Shown(s, "marketnode", "Text_v7"));
                Assert.Equal(new[] { "800", "500", "600" }, Shown(s, "marketnode", "Text_price"));
                // Two drags from the third node to the first scroll far enough that the last page
                // request asks skip 3 take 5.
                game.Run("drag marketnode(Clone)[3] marketnode(Clone)[1]", "drag marketnode(Clone)[3] marketnode(Clone)[1]", "wait 1");
                Assert.Equal("0 3 5", Params(Sent(game, "5003").Last(), "ptype", "skip", "take"));
                game.Run("click Button_PaiXu", "click Toggle_0", "click Toggle_4", "click Toggle_11", "click Button_sort5", "wait 0.2", "click Button_cha", "wait 1");
                // Ticking eight jobs, sort 5 and the price toggle gives sortid 5, pricetype 2 and
                // the jobs joined by bars in toggle order.
                Assert.Equal("0 5 2 100001|100002|100003|100005|100006|100007|100008|100009",
                    Params(Sent(game, "5003").Last(), "ptype", "sortid", "pricetype", "job"));
                game.Run("click Button_weapon", "wait 1");
                Has(game.Screen(), "marketnode(Clone)[1]/EquipNode/Text_equipName \"战斧\"");
                // The weapon tab lists equipment, which shows a name but no generation label.
                Assert.Empty(Shown(game.Screen(), "marketnode", "Text_v7"));
                game.Run("click Button_PaiXu", "click Toggle_18", "type InputField_1 3", "click Toggle_22", "click Button_sort3", "wait 0.2", "click Button_cha", "wait 1");
                // The equipment dialog sends ptype 1, sort 21, level 3 from InputField_1,
                // pricetype 1 and four equipment types.
                Assert.Equal("1 21 3 1 8|9|10|11", Params(Sent(game, "5003").Last(), "ptype", "sortid", "elv", "pricetype", "etype"));
                // an empty level asks for any level and closes the dialog
                game.Run("click Button_PaiXu", "type InputField_1 \"\"", "click Button_cha", "wait 1");
                // An empty level is sent as 0.
                Assert.Equal("0", Sent(game, "5003").Last()["elv"]);
                Assert.False(game.Shown("View_EquipSort(Clone)/Button_cha"));
            }
        }

        [Fact]
        public void MarketInfoShowsLineageLooksAndBuysHeroesAndEquipment()
        {
            using (var game = Open("Button_5", out _))
            {
                game.Run("click marketnode(Clone)[1]", "wait 1", "down Button_look", "wait 0.5");
                Has(game.Screen(), "Text_sdCount \"2代\"", "MentorModel/Canvas_hero1/RoleSP", "DiscipleModel/NodeGroup/canvas_hero(Clone)/RoleSP",
                    "EquipNode1/Image_EquipIcon [sprite 400801]", "Text_btnprice \"800立即招募\"");
                // Holding look on the first market hero sends one 4008 with t1 2 and id 1.
                Assert.Equal("2 1", Params(Sent(game, "4008").Single(), "t1", "id"));
                game.Run("up Button_look", "click Button_buy", "wait 1", "click View_MarketInfo(Clone)/Button_close", "click marketnode(Clone)[1]", "wait 1");
                // Buying the 800-gold hero leaves 4200 gold, and the next hero's 500 diamond price
                // is labelled as unaffordable.
                Has(game.Screen(), "Text_gold \"4200\"", "Text_btnprice \"500血钻不足\"");
                game.Run("click View_MarketInfo(Clone)/Button_close", "click Button_weapon", "wait 1", "click marketnode(Clone)[1]", "wait 1");
                Has(game.Screen(), "View_MarketInfo_Equip(Clone)/Text_BarValue \"耐久度 40/50\"");
                game.Run("click Button_buy", "wait 1");
                // The first weapon costs 300, so gold drops from 4200 to 3900; 5004 went out for
                // listing 1, then listing 3.
                Has(game.Screen(), "Text_gold \"3900\"");
                Assert.Equal(new[] { "1", "3" }, Sent(game, "5004").Select(r => r["id"]));
            }
        }

        [Fact]
        public void MarketInfoOfAnItemAfterTheLastPurchaseOfTheDayDoesNotBuy()
        {
            using (var game = Open("Button_5", out _))
            {
                game.Run("click Button_weapon", "wait 1", "click marketnode(Clone)[1]", "wait 1", "click View_MarketInfo_Equip(Clone)/close");
                // the day's purchases are used up, as an answer's User would say
                game.Call("FrameCore.instance.Model.getModel<ModelData>.user.PayCount", 0);
                game.Run("click marketnode(Clone)[1]", "wait 1");
                Has(game.Screen(), "View_MarketInfo_Equip(Clone)/Text_btnprice \"300无法招募\"");
                game.Run("click Button_buy", "wait 1");
                Assert.Empty(Sent(game, "5004"));
            }
        }

        [Fact]
        public void TheMarketLeftForTrainingNoLongerAnswersTheTutorFilter()
        {
            using (var game = Open("Button_5", out _))
            {
                game.Run("click Button_4", "wait 1", "click Canvas_TrainHero1", "wait 1", "click Toggle_btn2", "wait 1",
                    "click Button_PaiXu", "click Toggle_12", "wait 0.2", "click Button_cha", "wait 1");
                // Training's hired-tutor tab sends 4103 on opening and again for its filter, while
                // the market's 5003 stays at the single one from opening. The market's dialog
                // handler no longer reacts.
                Assert.Equal(2, Sent(game, "4103").Count);
                Assert.Single(Sent(game, "5003"));
            }
        }

        [Fact]
        public void TrainingReopenedOnTheHiredTutorsTabAsksForTutorsWhenItHasNone()
        {
            // A separate server whose player has an empty Tutors array; it is stopped after the
            // session because it is not the shared one.
            var server = GameSession.ServerWith(p => p["Tutors"] = new Newtonsoft.Json.Linq.JArray());
            using (var game = new GameSession(server: server))
            {
                game.LoginReturning();
                game.Run("click Button_4", "wait 1", "click Canvas_TrainHero1", "wait 1", "click Toggle_btn2", "wait 1",
                    "click View_TrainHero(Clone)/Button_close", "click Canvas_TrainHero1", "wait 1");
                // The view reopened on the hired tab with no tutors asks 4103 again, so two
                // requests in all.
                Assert.Equal(2, game.Server.Requests.Count(r => r.T == "4103"));
            }
            server.Stop();
        }

        [Fact]
        public void TrainingPicksTutorsFiltersHiredOnesShowsInfoAndCooldown()
        {
            using (var game = Open("Button_4", out _))
            {
                game.Run("click Canvas_TrainHero1", "wait 1");
                var s = game.Screen();
                Has(s, "Text_Title \"选择导师（0/3）\"");
                Assert.Equal(new[] { "11", "9", "8", "7" }, Shown(s, "Image_group1/", "Text_v1"));
                // Opening the picker sends one 4001 with id -1 and matingcd 1.
                Assert.Equal("-1 1", Params(Sent(game, "4001").Single(), "id", "matingcd"));
                game.Run("click trainnode(Clone)[3]/Button_qiehuan", "wait 0.2");
                // The third hero is still cooling down, so its pick button shows a timer near 60
                // minutes instead of selecting it.
                Assert.Matches("Alert_TrainCD\\(Clone\\)/Text_time \"59:5\\d\"", game.Screen());
                game.Run("click Alert_TrainCD(Clone)/close", "click trainnode(Clone)[1]", "wait 1");
                Has(game.Screen(), "View_TrainHeroInfo(Clone)/Text_sdCount \"2代\"", "MentorModel/Canvas_hero2/RoleSP", "EquipNode0/Image_EquipIcon [sprite 400101]");
                Assert.Equal("1", Sent(game, "4005").Single()["id"]);
                game.Run("click View_TrainHeroInfo(Clone)/Button_close", "click Toggle_btn2", "wait 1", "click Button_PaiXu",
                    "click Toggle_0", "click Toggle_2", "click Toggle_12", "wait 0.2", "click Button_cha", "wait 1");
                Has(game.Screen(), "Text_miaoshu \"支付费用，挑选其他人的冒险者来进行训练\"", "Image_group2/NodeList/trainnode(Clone)[2]/Canvas_zu3/Text_price \"5\"");
                // The first 4103 (tab opening) has no job and pricetype 0. The filtered one lists
                // eight jobs and pricetype 1.
                Assert.Equal(new[] { " 0", "100001|100003|100004|100005|100006|100007|100008|100009 1" }, Sent(game, "4103").Select(r => Params(r, "job", "pricetype")));
            }
        }

        [Fact]
        public void TrainingWithThreeTutorsShowsTheCostTrainsAndPlaysTheEffect()
        {
            using (var game = Open("Button_4", out string uid))
            {
                // Picks own heroes 1 and 2, then hired listing 2; the fourth pick is refused with
                // an alert because three are already chosen.
                game.Run("click Canvas_TrainHero1", "wait 1", "click trainnode(Clone)[1]/Button_qiehuan", "click trainnode(Clone)[2]/Button_qiehuan", "click Toggle_btn2",
                    "wait 1", "click Image_group2/NodeList/trainnode(Clone)[2]/Button_qiehuan", "click Image_group2/NodeList/trainnode(Clone)[1]/Button_qiehuan");
                Has(game.Screen(), "Alert_showTxt(Clone)/message \"已经选择了三位导师\"");
                game.Run("click okBut", "click View_TrainHero(Clone)/Button_close", "wait 1");
                var s = game.Screen();
                // Own heroes go out by hero id and the hired one as minus its listing id.
                Assert.Equal("1 2 -2", Params(Sent(game, "4004").Single(), "id1", "id2", "id3"));
                Has(s, "Text_btnptext1 \"500\"", "Text_btnptext2 \"10\"", "view_train(Clone)/Text_dsfy2 \"5\"");
                game.Run("click Button_buy2");
                var shown = new List<string>();
                // Up to 80 steps of 0.2 s (16 s of game time); s is from the previous step, so the
                // loop stops once the new-hero alert has appeared.
                for (int i = 0; i < 80 && !s.Contains("Alert_NewItem"); i++)
                {
                    s = game.Run("wait 0.2", "screen");
                    var now = Shown(s, "Canvas_effect/", "Text_t1");
                    if (s.Contains("Canvas_getHero/RoleSP")) now.Add("hero");
                    // Only texts not seen before are added, so each effect is recorded once, in
                    // the order it first appeared.
                    shown.AddRange(now.Where(t => !shown.Contains(t)));
                }
                // Rich-text tags and the skill prefix are stripped before comparing.
                Assert.Equal(new[] { "力量+12", "敏捷+10", "意志+10", "重击", "盾墙", "火球术", "冰霜箭", "hero" }, shown.Select(t => Regex.Replace(t, "<.*?>|传授：", "")));
                Assert.Equal("1", Sent(game, "4002").Single()["type"]);
                Has(s, "Alert_NewItem(Clone)/titles \"获得新英雄!\"");
                // the trained hero has the first tutor's colours (the leader, heroList's first before 4002, others)
                Assert.Equal(new[] { "green", "red", "blue", "yellow" }, Regex.Matches(s, "Alert_NewItem.*Image_arrows\\d \\[sprite (\\w+)\\]").Select(m => m.Groups[1].Value));
                // The server's stored new hero has gene 5.
                Assert.Equal(5, (int)game.Server.PlayerOf(uid)["Heroes"].Last()["Gene"]);
            }
        }

        [Fact]
        public void PubSplitPutsHeroesOver48HoursAndOwnHeroesOnTheGoldPage()
        {
            // The pub page is built from its prefab and opened so it handles ServerData_3001.
            var page = Unit.CreatePrefab<View_Main_Pub>("UIRes/Pub/View_Pub");
            page.onOpen();
            model.pubHerolist.Clear();
            // Time is in seconds. 176399/3600 is 48 under integer division and stays on the
            // diamond page, while 176400 gives 49 and moves to gold. Id -3 is the player's own and
            // also goes to gold.
            model.pubHerolist.AddRange(new[] { "'Id':1,'Time':176399,'Diam':30", "'Id':2,'Time':176400", "'Id':-3,'Time':0", "'Id':4,'Time':0,'Diam':40" }.Select(Hero));
            FrameCore.instance.dispatchEvent("ServerData_3001");
            var pub = FrameCore.instance.Model.getModel<Model_Pub>();
            Assert.Equal(new[] { 1, 4 }, pub.daimList.Select(h => h.Id));
            Assert.Equal(new[] { 2, -3 }, pub.goldList.Select(h => h.Id));
            // Only active nodes count; they show the Diam values of heroes 1 and 4.
            Assert.Equal(new[] { "30", "40" }, page.scroll1.nodeList.Where(n => n.gameObject.activeSelf).Select(n => ((PubNode)n).Text_price.text));
        }

        [Fact]
        public void PriceMeterMovesOverEachPagesFortyEightHoursAndTellsTheNextDrop()
        {
            var meter = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIRes/Pub/Canvas_price"))).AddComponent<HeroPriceGroup>();
            // Cases: hero data, expected x, y and label. Zero hours sits at (-72, 24). 12 h is a
            // quarter of a 48 h span: x gains 37.5 of 150 and y loses 11.75 of 47. 72 h is 24 h
            // into the second span, half way: (3, 0.5). At 100 h, and for an own hero, the marker
            // is at (78, -23). DropTime 3661 s reads 01:01:01 and 60 s reads 01:00.
            foreach (var c in new[] { ("'Id':1,'Time':0", -72f, 24f, "不降价"), ("'Id':1,'Time':43200,'DropTime':3661", -34.5f, 12.25f, "01:01:01后降价"),
                ("'Id':1,'Time':259200,'DropTime':60", 3f, 0.5f, "01:00后降价"), ("'Id':1,'Time':360000", 78f, -23f, "不降价"), ("'Id':-2,'Time':0,'DropTime':60", 78f, -23f, "不降价") })
            {
                HeroVO vo = Hero(c.Item1 + ",'Diam':30,'Gold':300");
                meter.setData(vo, Formula.GetPrice(vo));
                meter.timeRun();
                Vector2 p = meter.Image_Ppoint.rectTransform.anchoredPosition;
                Assert.Equal((c.Item2, c.Item3, c.Item4), (p.x, p.y, Regex.Replace(meter.Text_ptitle1.text, "<.*?>", "")));
                // Past 48 whole hours, or for an own hero, the meter shows the gold price 300;
                // otherwise the diamond price 30.
                Assert.Equal(vo.Time / 3600 > 48 || vo.Id < 0 ? "300" : "30", meter.Text_Pprice.text);
            }
        }

        [Fact]
        public void SortDialogsJoinTheTickedJobsWithBarAndSetThePriceType()
        {
            var pub = FrameCore.instance.Model.getModel<Model_Pub>();
            pub.setIndexPage(1);
            pub.indexSort.job = "";
            var ps = Open<View_PubSort>();
            // An empty job on page 1 opens the dialog with Toggle_9 on.
            Assert.True(ps.Toggle_9.isOn);
            ps.Toggle_0.isOn = false;
            ps.Toggle_5.isOn = ps.Toggle_2.isOn = true;
            ps.InputField_3.text = "";
            ps.Button_cha.onClick.Invoke();
            // Toggle_2 and Toggle_5 give jobs 100002 and 100005, joined by a bar in toggle order;
            // the empty will field becomes 0.
            Assert.Equal(("100002|100005", 0), (pub.indexSort.job, pub.indexSort.will));
            Open<View_PubSort>();
            // Reopening restores the ticks from indexSort.
            Assert.Equal(new[] { false, false, true, true }, new[] { ps.Toggle_0, ps.Toggle_1, ps.Toggle_2, ps.Toggle_5 }.Select(t => t.isOn));
            ps.closeView();

            var market = FrameCore.instance.Model.getModel<Model_Market>();
            // Cases: Toggle_11, Toggle_12, expected pricetype. Both give 0, only 11 gives 2 and
            // only 12 gives 1.
            foreach (var c in new[] { (true, true, 0), (true, false, 2), (false, true, 1) })
            {
                var ms = Open<View_MarketSort>();
                ms.Toggle_11.isOn = ms.Toggle_12.isOn = false;
                // With both price toggles off, Button_cha is disabled after one tick and enabled
                // again once either is on.
                ms.advanceTime(1);
                Assert.False(ms.Button_cha.enabled);
                ms.Toggle_11.isOn = c.Item1;
                ms.Toggle_12.isOn = c.Item2;
                ms.advanceTime(1);
                Assert.True(ms.Button_cha.enabled);
                ms.Button_cha.onClick.Invoke();
                Assert.Equal(c.Item3, market.pricetype);
            }
        }

        [Fact]
        public void MarketInfoLabelsThePriceByPayCountAndPurseAndOnlyThenBuys()
        {
            model.user.Gold = 1000;
            model.user.Diam = 10;
            // Cases: pay count, type, price, status, label, with 1000 gold and 10 diamonds. Pay
            // count 0 labels the price as not recruitable and shows Image_Tip. Type 1 is paid in
            // diamonds and type 2 in gold. Status other than 2 hides the buy button.
            foreach (var c in new[] { (0, 2, 800, 2, "800无法招募"), (1, 1, 50, 2, "50血钻不足"), (1, 2, 5000, 2, "5000金币不足"), (1, 2, 800, 0, "800立即招募"), (1, 2, 800, 2, "800立即招募") })
            {
                int before = Count("5004");
                model.user.PayCount = c.Item1;
                model.MarketNodeVO = TrainHeroVO.createVO(JsonMapper.ToObject(("{'Id':9,'Type':" + c.Item2 + ",'Price':" + c.Item3 +
                    ",'PType':0,'Data':{'Id':90,'Skin':'290001','Status':" + c.Item4 + ",'EquipmentList':[]}}").Replace('\'', '"')));
                var info = Open<View_MarketInfo>();
                Assert.Equal((c.Item5, c.Item1 == 0, c.Item4 == 2), (info.Text_btnprice.text, info.Image_Tip.gameObject.activeSelf, info.Button_buy.gameObject.activeSelf));
                info.Button_buy.onClick.Invoke();
                Engine.Run(0.2f);
                // The click is invoked directly, so even the status-0 case with its button hidden
                // buys; the count follows the label alone.
                Assert.Equal(before + (c.Item5.EndsWith("立即招募") ? 1 : 0), Count("5004"));
                info.closeView();
            }
        }

        static View_Main_Train Train(params TrainHeroVO[] tutors)
        {
            // The view is created on the first call only; later calls just replace the tutors.
            train = train ?? Unit.CreatePrefab<View_Main_Train>("UIRes/Train/View_Train");
            var m = FrameCore.instance.Model.getModel<Model_Train>();
            m.tutorlist.Clear();
            foreach (var t in tutors) m.addTutor(t);
            // This event makes the view refresh its selection, fees and buttons and, with three
            // tutors, send 4004.
            FrameCore.instance.dispatchEvent("TrainHeroListUpdata");
            return train;
        }

        [Fact]
        public void TutorsGoOutAsOwnHeroIdOrMinusListingIdWithTheFeesSummedByCurrency()
        {
            HeroVO own = Hero("'Id':7");
            // Listing arguments are listing id, fee type and fee. The repeat of own hero 7 does
            // not appear in the request, and listings 3 and 4 go out as -3 and -4.
            var view = Train(TrainHeroVO.createVO(own), TrainHeroVO.createVO(Hero("'Id':301"), 3, 2, 200), TrainHeroVO.createVO(Hero("'Id':302"), 4, 1, 5), TrainHeroVO.createVO(own));
            Assert.Equal("7 -3 -4", Params(LastSent("4004"), "id1", "id2", "id3"));
            // Fee type 2 totals in Text_dsfy1 (200) and type 1 in Text_dsfy2 (5); the first buy
            // button shows while there is a fee.
            Assert.Equal(("200", "5", true), (view.Text_dsfy1.text, view.Text_dsfy2.text, view.Button_buy1.gameObject.activeSelf));
            view.Button_buy1.onClick.Invoke();
            // The first buy button trains with type 2.
            Assert.Equal("7 -3 -4 2", Params(LastSent("4002"), "id1", "id2", "id3", "type"));
            int asked = Count("4004");
            Train(TrainHeroVO.createVO(own), TrainHeroVO.createVO(Hero("'Id':301"), 3, 2, 200));
            Engine.Run(0.2f);
            Assert.Equal(("200", "0", false), (view.Text_dsfy1.text, view.Text_dsfy2.text, view.Button_buy1.gameObject.activeSelf));
            // With only two tutors no 4004 is sent, the type-1 total drops to 0 and the first buy
            // button hides.
            Assert.Equal(asked, Count("4004"));
        }

        [Fact]
        public void TrainingEffectShowsTheStatsThenEachSkillAtTheFirstTutorWhoHasIt()
        {
            var view = Train(TrainHeroVO.createVO(Hero("'Id':1,'Skill':'[1,2]'")), TrainHeroVO.createVO(Hero("'Id':2,'Skill':'[3,2]'")), TrainHeroVO.createVO(Hero("'Id':3,'Skill':'[4]'")));
            model.newTrainHero = Hero("'Id':8,'BPower':5,'BKeen':6,'BWill':7,'Skill':'[2,3,9,4,1]'");
            // The new hero is put first in heroList, where the 4002 answer would leave it.
            model.heroList.Insert(0, model.newTrainHero);
            FrameCore.instance.dispatchEvent("ServerData_4002");
            // 120 steps of 100, enough for every effect to play and the new-hero alert to open.
            for (int t = 0; t < 12000; t += 100) view.advanceTime(100);
            var shown = view.Canvas_effect.GetComponentsInChildren<TrainEffect>().Select(e => e.GetComponent<TrainEffectProperty>()?.Text_t1 ?? e.GetComponent<TrainEffectSkill>()?.Text_t1)
                .Where(t => t != null).Select(t => Regex.Replace(t.text, "<.*?>|传授：", "") + " " + t.transform.parent.GetComponent<RectTransform>().anchoredPosition.x);
            // Stats appear at x 180, then skills in the new hero's order, each over the first
            // tutor who has it (60, 180, 300 for tutors 1 to 3). Skill 2 goes to tutor 1, 3 to
            // tutor 2, 4 to tutor 3 and 1 to tutor 1. Skill 9, held by no tutor, shows nothing.
            Assert.Equal(new[] { "力量+5 180", "敏捷+6 180", "意志+7 180", "盾墙 60", "火球术 180", "冰霜箭 300", "重击 60" }, shown);
            var alert = FrameCore.instance.View.getView<Alert_NewItem>();
            Assert.True(alert.isShow);
            alert.closeView();
        }
    }
}
