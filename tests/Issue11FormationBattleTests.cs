/*
 * Plays the formation and battle screens through GameSession commands against a game server, then
 * checks their rules directly on prefabs with config and data built in each test. Sent reads the
 * last request of one type and turns its data object into a map from hero id to cell. The UI tests
 * start from a logged-in returning player; the maze test runs a server whose player data is edited
 * first and stops it at the end. The rule tests decode their own config tables into the shared
 * Config, which Dispose empties again after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DragonBones;
using LitJson;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Formations (the default one from the hero page, the maze fight's from a home event) and the battle's
    // playback, run with the player's commands; then the rules: the report's parsing, links and chain
    // bonus, open cells, damage texts. The playback order and the second mode's groups are in BattleTests.
    public class Issue11FormationBattleTests : IDisposable
    {
        /// <summary>
        /// Each property of the data object is a hero id with its cell, so {"-1":4} puts hero -1 in
        /// cell 4.
        /// </summary>
        static Dictionary<string, int> Sent(GameSession game, string t)
        {
            return JObject.Parse(game.Server.Requests.Last(r => r.T == t)["data"]).Properties().ToDictionary(p => p.Name, p => (int)p.Value);
        }

        [Fact]
        public void DefaultFormationIsArrangedWithThePickerAndByDragAndSaved()
        {
            using (var game = new GameSession())
            {
                game.LoginReturning();
                // Opens the hero page and its formation; the team loaded with 9009 makes one link,
                // so the bonus reads Lv1.
                game.Run("click Button_1", "wait 1", "click Button_Chuzhan", "wait 1");
                var screen = game.Screen();
                // 9009: -1 at 5, 1 at 4, 2 at 6; -1's Color2 meets 2's Color4 across
                Assert.Contains("Text_lv \"Lv1\"", screen);
                Assert.Contains("Canvas_head/Text_v1 \"1080\"", screen);

                // The empty cell 8 opens the hero picker, which asks 4001 for heroes with take 30.
                game.Run("click NodeBack8", "wait 1", "click formatheronode(Clone)[4]", "wait 1");
                Assert.Equal("30", game.Server.Requests.Last(r => r.T == "4001")["take"]);
                Assert.Contains("Text_btntext \"出战\"", game.Screen());
                // Hero 3 is marked as main, sent as 4007 id 3 value 1, and placed; the head value
                // rises from 1080 to 1360.
                game.Run("click Toggle_zhuli", "click Button_CZ", "wait 1");
                var main = game.Server.Requests.Last(r => r.T == "4007");
                Assert.Equal(new[] { "3", "1" }, new[] { main["id"], main["value"] });
                Assert.Contains("Canvas_head/Text_v1 \"1360\"", game.Screen());

                game.Run("drag fromatnode1(Clone)[1] fromatnode1(Clone)[2]/Image_NodeBack"); // -1 and 1 swap: no link
                Assert.Contains("Text_lv \"Lv0\"", game.Screen());
                game.Run("drag fromatnode1(Clone)[4] NodeBack9/Image_yinzi"); // 3 under 2: 2's Color3 meets 3's Color1
                Assert.Contains("Text_lv \"Lv1\"", game.Screen());
                // Dropping onto Image_delete takes hero 2 out; the battle button then saves with
                // 9010 and closes the view.
                game.Run("drag fromatnode1(Clone)[3] Image_delete", "click Button_zhandou", "wait 1");
                screen = game.Screen();
                Assert.Contains("msg \"保存完成!\"", screen);
                Assert.DoesNotContain("View_Formation1(Clone)", screen);
                Assert.Equal(new Dictionary<string, int> { { "-1", 4 }, { "1", 5 }, { "3", 9 } }, Sent(game, "9010"));

                // the saved team comes back; closing saves; an empty team is never sent
                game.Run("click Button_Chuzhan", "wait 1", "drag fromatnode1(Clone)[1] Image_delete", "click Button_close", "wait 1");
                // Closing saved the team with -1 taken out.
                Assert.Equal(new Dictionary<string, int> { { "1", 5 }, { "3", 9 } }, Sent(game, "9010"));
                int saves = game.Server.Requests.Count(r => r.T == "9010");
                game.Run("click Button_Chuzhan", "wait 1", "click Button_buzhi", "click Button_zhandou");
                Assert.Contains("msg \"选择好勇者再来吧\"", game.Screen());
                game.Run("click Button_close", "wait 1");
                Assert.Equal(saves, game.Server.Requests.Count(r => r.T == "9010"));
            }
        }

        [Fact]
        public void MazeFightShowsTheEnemyGetsReadyFightsAndAfterALossCoolsDown()
        {
            // The server's player data is edited before it starts: event 1 gets _End 102 and area
            // 1 WinCount 3.
            var server = GameSession.ServerWith(p =>
            {
                p["Events"][1]["_End"] = 102;
                p["Areas"][1]["WinCount"] = 3;
            });
            using (var game = new GameSession(server: server))
            {
                game.LoginReturning();
                // The second event node opens the fight with 9006 for event 62; three monsters
                // show and there is no cooldown yet.
                game.Run("click dungeoneventnode(Clone)[2]", "wait 4");
                Assert.Equal("62", game.Server.Requests.Last(r => r.T == "9006")["id"]);
                var screen = game.Screen();
                Assert.Contains("TextBar/Text_txt \"你在废弃矿坑遭遇了怪物的袭击\"", screen);
                Assert.Contains("Canvas_head/Text_v1 \"360\"", screen);
                Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("[armature Monster Normal")));
                Assert.DoesNotContain("Text_Time", screen);

                // buzhi empties the team, so zhandou only shows a message and 9008 is never sent.
                game.Run("click Button_zhunbei", "wait 1", "click Button_buzhi", "click Button_zhandou");
                Assert.Contains("msg \"选择好勇者再来吧\"", game.Screen());
                Assert.DoesNotContain(game.Server.Requests, r => r.T == "9008");
                // Button_di restores the default team, back at 1080.
                game.Run("click Button_di", "click Button_zhunbei", "wait 1");
                Assert.Contains("Canvas_head/Text_v1 \"1080\"", game.Screen());
                game.Run("click Button_zhandou", "wait 0.5");
                Assert.Equal("62", game.Server.Requests.Last(r => r.T == "9008")["id"]);
                // The fight goes out with the default team's cells, and a 9002 request follows it.
                Assert.Equal(new Dictionary<string, int> { { "-1", 5 }, { "1", 4 }, { "2", 6 } }, Sent(game, "9008"));
                Assert.True(game.Server.Requests.FindLastIndex(r => r.T == "9002") > game.Server.Requests.FindLastIndex(r => r.T == "9008"));
                Assert.Contains("Text_value0 \"1080/1080\"", game.Screen());

                // Skipping ends this fight in a loss, which closes the battle view.
                game.Run("click Button_jump", "wait 0.5");
                screen = game.Screen();
                Assert.Contains("View_BattleLose(Clone)", screen);
                Assert.DoesNotContain("View_Battle(Clone)", screen);
                game.Run("click View_BattleLose(Clone)/Button_close", "click dungeoneventnode(Clone)[2]", "wait 4");
                screen = game.Screen();
                // Only the prefix 09:5 is matched, since time passes between the loss and the
                // screen.
                Assert.Contains("Image_Time/Text_Time \"你刚刚被这些怪物击败，<color=#ff0000>09:5", screen);
                Assert.Contains("Button_zhunbei [button disabled]", screen);
            }
            server.Stop();
        }

        [Fact]
        public void BattlePlaysTheReportWithItsEffectsRestartsOnSwitchAndEndsInTheWin()
        {
            using (var game = new GameSession())
            {
                game.LoginReturning();
                // At 0.2 the opening moves are still playing: six units move in, the jump button
                // is not shown and the second switch is disabled.
                game.Run("click dungeoneventnode(Clone)[2]", "wait 4", "click Button_zhunbei", "wait 1", "click Button_zhandou", "wait 0.2");
                var screen = game.Screen();
                Assert.Equal(6, screen.Split('\n').Count(l => l.Contains(" Move: ")));
                Assert.DoesNotContain("Button_jump", screen);
                Assert.Contains("Button_qiehuan2 [button disabled]", screen);
                // The property tip opens in the middle of the fight; it is gone by the win screen.
                game.Run("click Button_Tip", "wait 2");
                screen = game.Screen();
                Assert.Contains("Alert_PropertyTip(Clone)", screen);
                Assert.DoesNotContain("Text_value3 \"360/360\"", screen);

                // Switching restarts the playback, so health is full again.
                game.Run("click Button_qiehuan1", "wait 1.2");
                screen = game.Screen();
                Assert.Contains("Text_value0 \"1080/1080\"", screen);
                Assert.Contains("Text_value4 \"17\"", screen);
                Assert.Contains("Button_qiehuan2 [button]", screen);

                string seen = "";
                // Hits and skill names show only briefly, so the screen is sampled every 0.25 for
                // 64 samples and the texts are joined.
                for (int i = 0; i < 64; i++) seen += game.Run("wait 0.25", "screen");
                Assert.Contains("Text_value0 \"1035/1080\"", seen);
                Assert.Contains("Text_wsbj \"-110\"", seen);
                Assert.Contains("Canvas_BattleLeftSkill/Text_skillname \"战吼\"", seen);
                Assert.Contains("Canvas_BattleRightSkill/Text_skillname \"坚守\"", seen);
                Assert.Contains("Canvas_BuffIcon/image_battlebuff(Clone) [sprite buff_zs]", seen);
                Assert.Contains("Text_skillName \"力量+5\"", seen);
                screen = game.Screen();
                Assert.Contains("View_BattleWin(Clone)/RewardNodeGroup/rewardnode(Clone)[1]/Text_Count \"150\"", screen);
                Assert.DoesNotContain("Alert_PropertyTip", screen);
            }
        }

        // the config tables the rule tests load are kept in a folder of their own
        public Issue11FormationBattleTests() { Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "formation-tests"); }

        public void Dispose()
        {
            Config.instance.decode(JsonMapper.ToObject(@"{""Tables"":[]}"));
        }

        [Fact]
        public void BattleReportIsSplitIntoTheTwoTeamsTheStepsAndTheEnd()
        {
            // The report lists the left team, the right team, the steps and last the end; a team
            // is [hp, wf, mf, roles, ...] with hp also taken as max hp, and RewardData is
            // type|ID|Count.
            var info = BattleInfo.createVO(JsonMapper.ToObject(@"{""Report"":[[500,7,8,[[-1,2,""200001|a"",2,1,100002]],12],
                [300,1,2,[[9,1,""s"",1,2,100001]],12],
                [-1,900,2,104,30,4,5,[[9,100]],[[9,2]],[[9,5,-3]],6,7,8,[[-1,50]],[[-1,1]],[[-1,7,2]],[[-1,10]],
                 [[-1,0,1,0,1,0,0,[],[],[],0,0,0,[],[],[],[],[],0,5]],1,4],[102]],""RewardData"":""2|700001|3""}"));
            var r = info.left.rolelist.Single();
            Assert.Equal("-1 2 200001|a 2 1 100002 500 500 7 8 1", string.Join(" ", r.id, r.position, r.icon, r.size, r.camp, r.action,
                info.left.hp, info.left.maxhp, info.left.wf, info.left.mf, info.right.rolelist[0].position));
            var s = info.steplist.Single();
            // Step fields are read by position: source, action bar removed, attack type, skill,
            // HP, armor and MR removed, then lists, then HP, armor and MR added, more lists, the
            // node list, crit and hurt type.
            Assert.Equal(new[] { -1, 900, 2, 104, 30, 4, 5, 6, 7, 8, 1, 4 },
                new[] { s.SourceID, s.RemoveActionBar, s.AttackType, s.SkillID, s.RemoveHP, s.RemoveArmor, s.RemoveMR, s.AddHP, s.AddArmor, s.AddMR, s.IsCrit, s.hurtType });
            // Each nested list holds one entry; they are flattened here in the order they appear
            // in the step.
            Assert.Equal(new[] { 9, 100, 9, 2, 9, 5, -3, -1, 50, -1, 1, -1, 7, 2, -1, 10 },
                new[] { s.RemoveActionBarList, s.EnemyAddBuffList, s.EnemyAttributeChange, s.AddActionBarList, s.MyRemoveBuffList, s.MyAttributeChange, s.AllHeroAddActionBarList }.SelectMany(l => l.Single()));
            var reward = info.rewardList.Single();
            Assert.Equal(new[] { 5, 102, 2, 700001, 3 }, new[] { s.stepnodelist.Single().hurtType, info.battleEnd.win, reward.type, reward.ID, reward.Count });
            Assert.False(info.OpenGrid);
        }

        static HeroVO Hero(int id, int c1, int c2, int c3, int c4)
        {
            return HeroVO.createVO(JsonMapper.ToObject("{\"Id\":" + id + ",\"Skin\":\"200001\",\"Color1\":" + c1 + ",\"Color2\":" + c2
                + ",\"Color3\":" + c3 + ",\"Color4\":" + c4 + ",\"EquipmentList\":[]}"));
        }

        [Fact]
        public void HeroesLinkAcrossAndDownInTheirRowOrColumnAndTheChainBonusFollowsTheLineCount()
        {
            // ChainAdditionAPI gives a level per line count: 1 line is Lv1, 2 is Lv2, 4 is Lv3;
            // fields a row lacks show as +0.
            Config.instance.decode(JsonMapper.ToObject(@"{""Tables"":[
 {""Key"":""d790f0e7721581ed25c97eef3f5e9021"",""Id"":3,""Api"":""BoneAPI"",""Rows"":[{""ID"":200001,""ProjectName"":""LinkTest"",""ArmatureName"":""Role"",""Action_Normal"":""Normal""}]},
 {""Key"":""2a0c868c92faa4e7dd0b373fd3a8c0c1"",""Id"":14,""Api"":""ChainAdditionAPI"",""Rows"":[
  {""ID"":1,""LV"":1,""ChainCount"":1,""HP"":2,""Armor"":5},{""ID"":2,""LV"":2,""ChainCount"":2,""HP"":4,""MR"":10},{""ID"":3,""LV"":3,""ChainCount"":4,""HP"":6}]}]}"));
            UnityFactory.factory.setBoneAssets(new MyTextAssets { myText = @"{""name"":""LinkTest"",""armature"":[{""name"":""Role"",""slot"":[],""skin"":[{""slot"":[]}],""animation"":[{""name"":""Normal""}]}]}" },
                "", new Texture2D(1, 1), "LinkTest");
            if (UIRoot.instance == null)
                UIRoot.initRoot(new GameObject("Main"));
            var view = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIRes/formation/View_Formation1"));
            var fromat = view.transform.Find("Canvas_NodeList").gameObject.AddComponent<Fromation_Fromat>();
            // A at 4 links right to B (A.Color2 = B.Color4) and down to C (A.Color3 = C.Color1); A's Color4 meets D's Color2 at 3,
            // the end of the row above, which is not beside it; B and C also match A the other way round, which is no link
            var heroes = new List<VO> { Hero(1, 9, 1, 2, 3), Hero(2, 8, 3, 6, 1), Hero(3, 2, 6, 9, 3), Hero(4, 8, 3, 6, 7) };
            // The first layout is the baseline the first move below is compared with.
            fromat.setData(2, 4, heroes, new Dictionary<int, int> { { 1, 1 }, { 2, 9 }, { 3, 11 }, { 4, 3 } });
            // the effect each hero shows when its count of links changes
            Func<Dictionary<int, int>, string> moved = points =>
            {
                fromat.setData(2, 4, heroes, points, true);
                return string.Join(" ", fromat.GetComponentsInChildren<FromatNode>().Where(n => n.vo != null).OrderBy(n => n.vo.getIntV("Id")).Select(n => n.effectType ?? "-"));
            };
            // A at 4, C at 7 below it and D at 3; B goes to cell b. With b = 5 A links to B and to
            // C, so A, B and C power up, while D shows nothing.
            Func<int, string> effects = b => moved(new Dictionary<int, int> { { 1, 4 }, { 2, b }, { 3, 7 }, { 4, 3 } });
            Assert.Equal("Effect_powerUp Effect_powerUp Effect_powerUp -", effects(5));
            // the first effect plays out and goes back to its pool, once
            fromat.GetComponentsInChildren<FromatNode>().First(n => n.vo != null && n.effect != null).effect.action();
            // B at 6 and C at 7 match across but are in two rows
            Assert.Equal("Effect_powerDown Effect_powerDown - -", effects(6));
            moved(new Dictionary<int, int> { { 1, 1 }, { 2, 5 }, { 3, 12 }, { 4, 3 } });
            // A at 9 links right to C at 12, the last cell; each takes its own effect from the pool
            Assert.Equal("Effect_powerUp - Effect_powerUp -", moved(new Dictionary<int, int> { { 1, 9 }, { 2, 1 }, { 3, 12 }, { 4, 2 } }));
            Assert.Equal(2, fromat.GetComponentsInChildren<FromatNode>().Where(n => n.vo != null && n.effect != null).Select(n => n.effect).Distinct().Count());

            var bonus = view.transform.Find("Canvas_jiacheng").gameObject.AddComponent<Fromation_AddProperty>();
            // 3 lines reach the 2-line row but not the 4-line one, so 3 stays Lv2 and 17 is Lv3;
            // the values are HP as a percentage, then Armor and MR.
            var levels = new[] { 0, 1, 2, 3, 4, 17 }.Select(n => { bonus.setLineCount(n); return bonus.Text_lv.text + " " + string.Join(" ", bonus.getValues()); });
            Assert.Equal(new[] { "Lv0 +0 +0 +0", "Lv1 +2% +5 +0", "Lv2 +4% +0 +10", "Lv2 +4% +0 +10", "Lv3 +6% +0 +0", "Lv3 +6% +0 +0" }, levels);
        }

        [Fact]
        public void OpenCellsGrowByRowsWithTheGridAndOnlyOpenEmptyCellsShowAMarker()
        {
            var view = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIRes/formation/View_Formation1"));
            var back = view.transform.Find("Canvas_Nodeback").gameObject.AddComponent<Fromation_Heroback>();
            // Reads one child image of cells 1 to 12, o where it is active.
            Func<string, string> cells = part => string.Concat(Enumerable.Range(1, 12).Select(p => back.transform.Find("NodeBack" + p + part).gameObject.activeSelf ? "o" : "-"));
            // isOpen reads the count last given to setCount: 3 opens cells 4 to 6, 6 adds 7 to 9,
            // 9 adds 1 to 3, 12 opens all.
            var open = new[] { 3, 6, 9, 12 }.Select(g => { back.setCount(g); return string.Concat(Enumerable.Range(1, 12).Select(p => Fromation_Heroback.isOpen(p) ? "o" : "-")); });
            Assert.Equal(new[] { "---ooo------", "---oooooo---", "ooooooooo---", "oooooooooooo" }, open);
            back.setCount(6);
            // Lock markers show on the closed cells only, 1 to 3 and 10 to 12 at count 6.
            Assert.Equal("ooo------ooo", cells("/Image_suo"));
            // Heroes 7 and 8 stand in cells 5 and 1; markers show on the open cells 4 to 9 except
            // 5, and cell 1, closed, shows none.
            back.setYinzi(2, new Dictionary<int, int> { { 7, 5 }, { 8, 1 } });
            Assert.Equal("---o-oooo---", cells("/Image_yinzi"));
        }

        [Fact]
        public void DamageTextShowsTheNumberInTheStyleOfItsHitType()
        {
            var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIRes/Battle/BattleBloodNum"));
            var text = go.AddComponent<BattleText>();
            text.type = 4;
            // Each value is number_hitType: type 0 goes to the heal text with a plus sign, 1 and 2
            // to the plain texts, 3 and 4 to the crit texts, each keeping its own sign.
            var shown = new[] { "35_0", "40_1", "-45_2", "110_3", "-60_4" }.Select(v =>
            {
                text.setData(v, Vector3.zero, Color.red);
                var parts = new[] { text.Text_addBlood, text.Text_ws, text.Text_ms, text.Text_wsbj, text.Text_msbj };
                return string.Join(" ", parts.Where(t => t.gameObject.activeSelf).Select(t => t.name + " " + t.text));
            });
            Assert.Equal(new[] { "Text_addBlood +35", "Text_ws 40", "Text_ms -45", "Text_wsbj 110", "Text_msbj -60" }, shown);
        }
    }
}
