/*
 * Drives the tech screen through GameSession commands against a game server, then checks its rules
 * directly on prefabs. Each UI test opens the screen with OpenTech, notes the server's request
 * count, runs commands, and reads back the requests of one type with Sent and the screen as text.
 * Full is a second server, built once per process from an edited copy of the server's data folder,
 * with both research prices at 0 and six leader skills learned. The rule tests feed science
 * replies straight into ServerData through Answer, so no server is involved there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using LitJson;
using Newtonsoft.Json.Linq;
using UnityEngine;
using wage;
using Xunit;

namespace Tests
{
    // The tech screen's jobs with the player's commands; then points used, the bar's thresholds,
    // the highest level per type and the leader-skill limit and order.
    public class Issue10TechTests
    {
        /// <summary>
        /// Path prefix of every tech-screen element in the screen text.
        /// </summary>
        const string Tech = "View_Tech(Clone)/";

        public Issue10TechTests()
        {
            // Each instance gets its own persistent data folder.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "tech-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Folder with Full's edited data; the leader-skill test decodes its config.json into the
        /// client as well.
        /// </summary>
        static string fullData;
        /// <summary>
        /// Cached once started, so every test that reads Full shares one running server and
        /// whatever state earlier tests left in it.
        /// </summary>
        static GameServer.Server full;
        // the sample with the research prices at 0 (points full) and six leader skills learned, five of them set
        static GameServer.Server Full
        {
            get
            {
                if (full != null) return full;
                fullData = Path.Combine(Path.GetTempPath(), "tech-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(fullData);
                // Copies each file from the data folder beside the server's assembly, so the edits
                // below touch only the copy.
                foreach (var f in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(GameServer.Server).Assembly.Location), "data")))
                    File.Copy(f, Path.Combine(fullData, Path.GetFileName(f)));
                var player = JObject.Parse(File.ReadAllText(Path.Combine(fullData, "player.json")));
                // Both research prices at 0 are what makes the client refuse research on this
                // server.
                player["Science"]["Gold"] = player["Science"]["Iron"] = 0;
                // Six [skill, value] pairs, 201 to 206; SkillAPI gets a copy of its last row under
                // ID 206 below so the sixth skill has a config row.
                player["Science"]["LeadSkill"] = JArray.Parse("[[206,2],[201,3],[202,3],[203,3],[204,3],[205,3]]");
                File.WriteAllText(Path.Combine(fullData, "player.json"), player.ToString());
                var config = JObject.Parse(File.ReadAllText(Path.Combine(fullData, "config.json")));
                var skills = (JArray)config["Tables"].First(t => (string)t["Api"] == "SkillAPI")["Rows"];
                var skill = skills.Last.DeepClone();
                skill["ID"] = 206;
                skills.Add(skill);
                File.WriteAllText(Path.Combine(fullData, "config.json"), config.ToString());
                full = new GameServer.Server(fullData);
                full.Start(0);
                return full;
            }
        }

        /// <summary>
        /// Requests logged after index from with type t, in the order sent; callers pass a count
        /// taken before their actions so earlier traffic is left out.
        /// </summary>
        static List<GameServer.Received> Sent(GameSession game, int from, string t)
        {
            return game.Server.Requests.Skip(from).Where(r => r.T == t).ToList();
        }

        /// <summary>
        /// Logs a returning player into a new session on server, or on the session's default when
        /// none is given, and opens the tech screen with Button_keji.
        /// </summary>
        static GameSession OpenTech(GameServer.Server server = null)
        {
            var game = new GameSession(server: server);
            game.LoginReturning();
            game.Run("click Button_keji", "wait 2");
            return game;
        }

        [Fact]
        public void TechOpensOn1107WithThePointsTheNodesTheirLevelsAndThePrices()
        {
            // The count is read before the screen opens, because 1107 is sent while it opens.
            int n = GameSession.SharedServer.Requests.Count;
            using (var game = OpenTech())
            {
                Assert.Single(Sent(game, n, "1107"));
                var screen = game.Screen();
                // Each screen line is an element path and its quoted text; an index in brackets
                // picks one of several clones with the same name.
                Assert.Contains(Tech + "Text_PointNum \"2\"", screen);
                Assert.Contains("technode(Clone)[1]/Text_txt \"<color=#FFffff>1</color> / 3\"", screen);
                Assert.Contains("technode(Clone)[4]/Text_title \"护甲研究\"", screen);
                // Node 4 shows its title and no level line.
                Assert.DoesNotContain("technode(Clone)[4]/Text_txt", screen);
                Assert.Contains("Tech_SkillTreeNode7/Text_need \"18\"", screen);
                Assert.Contains("Text_usePoint \"已投资科研点数：<color=#077CFF>2</color>\"", screen);
                Assert.Contains("Text_price1 \"1000\"", screen);
                Assert.Contains("Text_price2 \"50\"", screen);
            }
        }

        [Fact]
        public void ResearchBuysAPointWithGoldOrIronAndIsRefusedWhenBothPricesAre0()
        {
            using (var game = OpenTech())
            {
                int n = game.Server.Requests.Count;
                game.Run("click Button_YanFa", "wait 0.5");
                // The gold button shows the price before the gold held: 1000 against 5000.
                Assert.Contains("Alert_TechResearch(Clone)/Button_gold/Text \"<color=#ffff00>1000</color>/5000\"", game.Screen());
                // One point is bought with gold and one with Button_xz, so 1101 goes out with type
                // 1 then type 2, points go from 2 to 4 and gold from 5000 to 4000.
                game.Run("click Button_gold", "wait 1", "click Button_YanFa", "wait 0.5", "click Button_xz", "wait 1");
                Assert.Equal(new[] { "1", "2" }, Sent(game, n, "1101").Select(r => r["type"]));
                var screen = game.Screen();
                Assert.Contains(Tech + "Text_PointNum \"4\"", screen);
                Assert.Contains("View_MenuTop(Clone)/Text_gold \"4000\"", screen);
                Assert.DoesNotContain("Alert_TechResearch", screen);
            }
            // On Full both prices are 0, so Button_YanFa shows a message instead of the alert and
            // no 1101 request is sent.
            using (var game = OpenTech(Full))
            {
                int n = game.Server.Requests.Count;
                game.Run("click Button_YanFa", "wait 0.5");
                var screen = game.Screen();
                Assert.Contains("\"科技点数已满不能继续研发\"", screen);
                Assert.DoesNotContain("Alert_TechResearch", screen);
                Assert.Empty(Sent(game, n, "1101"));
            }
        }

        [Fact]
        public void NodesLevelUpAndTreeNodesAreLearnedFor1102()
        {
            using (var game = OpenTech())
            {
                int n = game.Server.Requests.Count;
                game.Run("click Tech_SkillTreeNode1", "wait 0.5");
                Assert.Contains("Alert_TechLevel2(Clone)/okBut/Text \"学习\"", game.Screen());
                game.Run("click okBut", "wait 1", "click Tech_SkillTreeNode2", "wait 0.5");   // 3 points invested: the next one opens
                Assert.Contains("Alert_TechLevel2(Clone)/okBut/Text \"学习\"", game.Screen());
                // close leaves tree node 2 unlearned before the first research node is opened.
                game.Run("click close", "wait 0.5", "click technode(Clone)[1]", "wait 0.5");
                var alert = game.Screen();
                Assert.Contains("Alert_TechLevel(Clone)/titles \"力量研究 Lv1\"", alert);
                Assert.Contains("Alert_TechLevel(Clone)/Text_value2 \"力量+4\"", alert);
                Assert.Contains("Alert_TechLevel(Clone)/okBut/Text \"升级\"", alert);
                game.Run("click okBut", "wait 1");
                // Tree nodes are numbered from 10, so learning Tech_SkillTreeNode1 sends type 10
                // and the level-up of research node 1 sends type 1.
                Assert.Equal(new[] { "10", "1" }, Sent(game, n, "1102").Select(r => r["type"]));
                var screen = game.Screen();
                Assert.Contains("technode(Clone)[1]/Text_txt \"<color=#FFffff>2</color> / 3\"", screen);
                // Each step cost one point: 2 free and 2 invested become 0 free and 4 invested.
                Assert.Contains(Tech + "Text_PointNum \"0\"", screen);
                Assert.Contains("<color=#077CFF>4</color>", screen);
                // Learned tree node 1 is at its top level, so the button reads Max and is
                // disabled.
                game.Run("click Tech_SkillTreeNode1", "wait 0.5");
                Assert.Contains("Alert_TechLevel2(Clone)/okBut/Text \"Max\"", game.Screen());
                Assert.Contains("Alert_TechLevel2(Clone)/okBut [button disabled]", game.Screen());
            }
        }

        [Fact]
        public void ResetReturnsThePointsFor50DiamondsAndIsRefusedBelow50()
        {
            using (var game = OpenTech())
            {
                int n = game.Server.Requests.Count;
                game.Run("click Button_Reset", "wait 0.5");
                // Diamonds held, 100, in green against the cost of 50.
                Assert.Contains("Alert_TechResetPoint(Clone)/Text_point \"<color=#00FF00>100</color>/50\"", game.Screen());
                game.Run("click okBut", "wait 1");
                var screen = game.Screen();
                Assert.Contains("Text_diam \"50\"", screen);
                Assert.Contains(Tech + "Text_PointNum \"4\"", screen);
                Assert.Contains("technode(Clone)[1]/Text_txt \"<color=#FFffff>0</color> / 3\"", screen);
                // The second reset spends the other 50; the third shows 0 in yellow and is refused
                // in the client, so only two 1103 requests go out.
                game.Run("click Button_Reset", "wait 0.5", "click okBut", "wait 1", "click Button_Reset", "wait 0.5");
                Assert.Contains("Text_point \"<color=#ffFF00>0</color>/50\"", game.Screen());
                game.Run("click okBut", "wait 0.5");
                Assert.Contains("\"血钻不足\"", game.Screen());
                Assert.Equal(2, Sent(game, n, "1103").Count);
            }
        }

        [Fact]
        public void LeaderSkillsPageSends1106AndSetsSkillsWith1104()
        {
            using (var game = OpenTech())
            {
                int n = game.Server.Requests.Count;
                // Opening the leader-skill page sends 1106 once.
                game.Run("click Button_jn", "wait 1");
                Assert.Single(Sent(game, n, "1106"));
                Assert.Contains("Canvas_Page2/Skill_201 [sprite 201]", game.Screen());
                game.Run("click skillnode(Clone)[3]");
                // Skill node 3 is locked and lists the research levels it needs.
                Assert.Contains("Text_txt2 \"(需要科技研发<color=#009DFF> 力量Lv2 意志Lv1 </color>可习得)\"", game.Screen());
                game.Run("click skillnode(Clone)[2]");
                Assert.Contains("Canvas_Page2/okBut/Text \"设置主角技\"", game.Screen());
                // Adds skill 202 next to 201, then selects Skill_201 in the set row and takes it
                // out; each change sends the whole set list, '|'-joined, with 1104.
                game.Run("click okBut", "wait 1", "click Skill_201", "click okBut", "wait 1");
                Assert.Equal(new[] { "201|202", "202" }, Sent(game, n, "1104").Select(r => r["data"]));
                var screen = game.Screen();
                // Skill_202 may be named with or without a clone index, hence the optional [1].
                Assert.Matches(@"Canvas_Page2/Skill_202(\[1\])? \[sprite 202\]", screen);
                Assert.DoesNotContain("Skill_201 [", screen);
            }
        }

        /// <summary>
        /// Puts a reply into the ServerData singleton under type t, then dispatches ServerData_t so
        /// any open view that listens redraws.
        /// </summary>
        static void Answer(string t, string science)
        {
            ServerData.instance.decode(t, JsonMapper.ToObject(science));
            FrameCore.instance.dispatchEvent("ServerData_" + t);
        }

        // research nodes 1..9 then tree nodes 10..16: [id, lv, type]; the nodes given as lv,type pairs, the rest [id, 0, 3]
        static string Science(params int[] lvType)
        {
            // Node i+1 takes the pair at 2i and 2i+1 when there is one; Science(15, 1) gives
            // [1,15,1] and then [2,0,3] up to [16,0,3].
            var nodes = Enumerable.Range(0, 16).Select(i => "[" + (i + 1) + "," + (2 * i < lvType.Length ? lvType[2 * i] + "," + lvType[2 * i + 1] : "0,3") + "]");
            // UseSrp is always 0 here, so the points used the page shows are summed from the
            // levels.
            return "{\"Srp\":0,\"Gold\":1,\"Iron\":1,\"UseSrp\":0,\"NewSkill\":0,\"TechList\":[" + string.Join(",", nodes) + "],\"LeadSkill\":[]}";
        }

        [Fact]
        public void PointsUsedTheBarsThresholdsAndTheHighestLevelPerType()
        {
            var config = JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(GameServer.Server).Assembly.Location), "data", "config.json")));
            var rows = (JArray)config["Tables"].First(t => (string)t["Api"] == "ScienceAPI")["Rows"];
            var lv3 = rows[2];
            lv3.Remove();
            // With Lv3 read before Lv2, type 1 still gives 3 below, so the highest level counts,
            // not the last row read; type 10 has one level and the unknown type 99 gives 0.
            rows.Insert(1, lv3);   // 力量研究 rows Lv1, Lv3, Lv2
            Config.instance.decode(JsonMapper.ToObject(config.ToString()));
            new GameObject("Main").AddComponent<ModelFormat>();
            Assert.Equal(3, Unit.getScienceMaxLV(1));
            Assert.Equal(1, Unit.getScienceMaxLV(10));
            Assert.Equal(0, Unit.getScienceMaxLV(99));

            // Node 1 at Lv3 of 3, node 2 at Lv1, node 3 with type 3, and node 10 at Lv1; the
            // levels add to 3 + 1 + 1 = 5.
            Answer("1107", Science(3, 1, 1, 1, 0, 3, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 1, 2));
            var page = (UnityEngine.Object.Instantiate(Resources.Load("UIRes/Tech/Canvas_Page1")) as GameObject).AddComponent<View_TechPage1>();
            page.Open();
            Func<int, string> text = i => page.Group_point.transform.GetChild(i).GetComponent<View_TechNode1>().Text_txt.text;
            Func<float> bar = () => page.Image_Bar1.GetComponent<RectTransform>().sizeDelta.x;
            Assert.Equal("<color=#FFBF00>Max</color>", text(0));
            Assert.Equal("<color=#FFffff>1</color> / 3", text(1));
            // A node of type 3, as node 3 is here, shows no level text.
            Assert.Equal("", text(2));
            Assert.Equal("已投资科研点数：<color=#077CFF>5</color>", page.Text_usePoint.text);
            // 18.6 for the first threshold plus 42 for each of the next two, 3 and 5: 18.6 + 2 ×
            // 42 = 102.6.
            Assert.Equal(102.6, bar(), 3);   // thresholds 1,3,5,8,11,14,18: 5 starts the fourth segment
            Assert.False(page.Image_Bar2.gameObject.activeSelf);

            // With no levels at all the bar is empty and Image_Bar2 is shown.
            Answer("1102", Science(0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1));
            Assert.Equal(0, bar(), 3);
            Assert.True(page.Image_Bar2.gameObject.activeSelf);
            Answer("1101", Science(15, 1));
            Assert.Equal(18.6 + 5 * 42 + 10, bar(), 3);   // ⌊42·(15−14)/(18−14)⌋
            Answer("1103", Science(3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1, 3, 1));
            // 21 points pass the last threshold, 18, so the bar stops at 18.6 + 6 × 42 = 270.6.
            Assert.Equal(270.6, bar(), 3);
            page.close();
        }

        [Fact]
        public void LeaderSkillsAreSetInTheOrderChosenAndNoMoreThanFive()
        {
            // A fresh returning player on Full is logged in by hand, so the page talks to the
            // server with no GameSession.
            var server = Full;
            string uid = "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
            server.AddReturningPlayer(uid, "x");
            using (var http = new HttpClient())
            {
                var login = http.Send(new HttpRequestMessage(HttpMethod.Post, server.Url + "Service/main.ashx")
                    { Content = new FormUrlEncodedContent(new Dictionary<string, string> { { "t", "4" }, { "uid", uid } }) });
                // The login reply's data.sid becomes the session cookie for the client's later
                // requests.
                Common.Cookie = "ASP.NET_SessionId=" + (string)JObject.Parse(new StreamReader(login.Content.ReadAsStream()).ReadToEnd())["data"]["sid"];
            }
            Common.serviceUrl = server.Url + "Service/main.ashx";
            new GameObject("Main").AddComponent<ModelFormat>();
            if (UIRoot.instance == null) UIRoot.initRoot(new GameObject("Main"));
            if (FrameCore.instance.View.getView<View_Message>() == null) FrameCore.instance.openView<View_Message>();
            // 1107 loads the science data; the copied config is then decoded so skill 206 has its
            // row.
            FrameCore.instance.call("1107");
            Engine.Run(1);
            Config.instance.decode(JsonMapper.ToObject(File.ReadAllText(Path.Combine(fullData, "config.json"))));

            var page = (UnityEngine.Object.Instantiate(Resources.Load("UIRes/Tech/Canvas_Page2")) as GameObject).AddComponent<View_TechPage2>();
            page.Open();
            Engine.Run(1);
            // Names of the active Image_skill1 to Image_skill5, in slot order, read by reflection.
            Func<string> set = () => string.Join(",", Enumerable.Range(1, 5).Select(i => (Component)page.GetType().GetProperty("Image_skill" + i).GetValue(page))
                .Where(img => img.gameObject.activeSelf).Select(img => img.name));
            Func<int, TechSkillNode> node = i => page.NodeGroup.transform.GetChild(i).GetComponent<TechSkillNode>();
            Assert.Equal("Skill_201,Skill_202,Skill_203,Skill_204,Skill_205", set());
            Assert.Equal("206", node(5).Image_skillIcon.sprite.name);   // sorted by type, the set ones first

            int n = server.Requests.Count;
            // Five skills are already set, so adding a sixth shows a message and sends no 1104,
            // which the count of 1104 requests below confirms.
            node(5).OnPointerClick(null);
            page.okBut.onClick.Invoke();
            Assert.Contains(FrameCore.instance.View.getView<View_Message>().gameObject.GetComponentsInChildren<View_MsgNode>(), m => m.msg.text == "主角技能已达到上限");

            // Node 1 holds skill 202, which is set; taking it out leaves four, and the unset 202
            // moves to the end of the list.
            node(1).OnPointerClick(null);
            page.okBut.onClick.Invoke();
            Engine.Run(1);
            Assert.Equal("Skill_201,Skill_203,Skill_204,Skill_205", set());
            Assert.Equal("202", node(5).Image_skillIcon.sprite.name);
            // Node 4 is now skill 206; it is appended after the four left, so 1104 carries
            // 201|203|204|205|206.
            node(4).OnPointerClick(null);
            page.okBut.onClick.Invoke();
            Engine.Run(1);
            Assert.Equal(new[] { "201|203|204|205", "201|203|204|205|206" }, server.Requests.Skip(n).Where(r => r.T == "1104").Select(r => r["data"]));
            Assert.Equal("Skill_201,Skill_203,Skill_204,Skill_205,Skill_206", set());
        }
    }
}
