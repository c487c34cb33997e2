/*
 * Runs the hero page through GameSession commands and checks the screen dump and the requests the
 * test server records: the list and its paging, sorting, details, selling, mentoring, retiring,
 * mutation and monster info. Most tests start from HeroPage, which logs in and opens the first
 * bottom button. Codes gives the request codes sent after a saved request count, so a test can see
 * exactly what one action sent. The last two tests check the rules of the detail buttons and the
 * sale alert's fee and currency directly on the alert.
 */
using System;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Heroes run with the player's commands from the start; then the rules of the detail buttons and the sale fee.
    public class Issue7HeroTests
    {
        const string Row = "heronode(Clone)";

        // home page, then the bottom menu's first button
        static GameSession HeroPage(string uid = null)
        {
            var game = new GameSession();
            game.LoginReturning(uid);
            // The two-second wait lets the first list load arrive before the test looks at the
            // screen.
            game.Run("click Button_1", "wait 2");
            return game;
        }

        static GameServer.Received Last(GameSession game, string t) { return game.Server.Requests.Last(r => r.T == t); }

        // the codes sent since request number from, less the periodic 1002
        static string[] Codes(GameSession game, int from) { return game.Server.Requests.Skip(from).Select(r => r.T).Where(t => t != "1002").ToArray(); }

        [Fact]
        public void HeroPageShowsEachHerosRowWithItsTagsAndPagesOnAtTheBottom()
        {
            using (var game = HeroPage())
            {
                var first = Last(game, "4001");
                // The first list load asks for 30 heroes from the start, with id 0 and sort 9.
                Assert.Equal(new[] { "0", "0", "30", "9" }, new[] { first["id"], first["skip"], first["take"], first["sortid"] });
                Assert.Contains("9009", Codes(game, 0));
                var screen = game.Screen();
                Assert.Contains(Row + "[1]/Text_name \"老玩家\"", screen);
                Assert.Contains(Row + "[2]/Text_name \"<color=#400017>战士 - </color><color=#1A68FF>2代</color>\"", screen);
                string[] stats = { "11", "50", "420", "14", "10", "10" };
                // The six stats of the second row are Text_v1 to Text_v6, checked in order.
                for (int i = 0; i < 6; i++) Assert.Contains(Row + "[2]/Text_v" + (i + 1) + " \"" + stats[i] + "\"", screen);
                Assert.Contains(Row + "[4]/Text_Time \"任教CD中", screen);
                // Each flag says whether the tag at that path must be shown; the two arrays are
                // paired by index.
                Assert.Equal(new[] { true, false, true, false, true, false, true, false, true, true, false, true, false },
                    new[] { "[2]/Image_zhuli", "[3]/Image_zhuli", "[5]/Image_RJTag", "[2]/Image_RJTag", "[3]/Image_chuzhan", "[4]/Image_chuzhan",
                        "[2]/Image_zhuangbei1", "[3]/Image_zhuangbei1", "[2]/Image_zhuangbei2", "[2]/Image_zhuangbei2", "[2]/Image_zhuangbei3",
                        "[4]/Image_JDTBar", "[2]/Image_JDTBar" }.Select(p => game.Shown(Row + p)).ToArray());

                // Two drags from the fifth row to the first scroll to the end of the list, which
                // must load the next page.
                game.Run("drag " + Row + "[5] " + Row + "[1]", "drag " + Row + "[5] " + Row + "[1]", "wait 1");
                var next = Last(game, "4001");
                // The next page skips the five heroes already shown and asks for five more.
                Assert.Equal(new[] { "5", "5" }, new[] { next["skip"], next["take"] });
            }
        }

        [Fact]
        public void SortChoicesReloadTheListWithThem()
        {
            using (var game = HeroPage())
            {
                game.Run("click Button_PaiXu", "click Button_sort3", "type InputField_2 15", "type InputField_5 2", "click Toggle_2",
                    "click Toggle_5", "click Toggle_zhuli", "click Button_cha", "wait 2");
                var q = Last(game, "4001");
                // The filter is sent with id -1 from the start: sort 3 from Button_sort3, power 15
                // and gene1 2 from the two fields, will 0, job as both toggled ids joined with
                // "|", and ismain 1.
                Assert.Equal(new[] { "-1", "0", "30", "3", "15", "0", "2", "100002|100005", "1" },
                    new[] { q["id"], q["skip"], q["take"], q["sortid"], q["power"], q["will"], q["gene1"], q["job"], q["ismain"] });
                var screen = game.Screen();
                Assert.DoesNotContain("View_HeroSort", screen);
                Assert.Contains(Row + "[5]/Text_name", screen);
                // a lone sign asks for no requirement
                game.Run("click Button_PaiXu", "type InputField_4 -", "click Button_cha", "wait 2");
                Assert.Equal("0", Last(game, "4001")["keen"]);
                Assert.DoesNotContain("View_HeroSort", game.Screen());
            }
        }

        [Fact]
        public void DetailsShowAttributesLineageAndItemsHoldingShowsBaseOrFullAndMainForceIsSent()
        {
            using (var game = HeroPage())
            {
                // The count is saved before the click, so Codes only returns what opening the
                // details sent.
                int from = game.Server.Requests.Count;
                game.Run("click " + Row + "[2]", "wait 2");
                Assert.Contains("4011", Codes(game, from));
                // The second row holds the hero with id 1.
                Assert.Equal("1", Last(game, "4005")["id"]);
                var screen = game.Screen();
                foreach (var part in new[] { "Text_name \"战士\"", "Text_sdCount \"2代\"", "HeroAttribute/Text_v2 \"50\"", "HeroAttribute2/SkillModel/Image_skill2 [sprite 102]",
                    "HeroAttribute2/MentorModel/Canvas_hero2/RoleSP [armature", "HeroAttribute2/DiscipleModel/NodeGroup/canvas_hero(Clone)/RoleSP [armature",
                    "EquipNode0/Image_EquipIcon [sprite 400101]", "EquipNode1/Image_EquipIcon [sprite 400801]", "Text_jiage \"9 / 3\"",
                    "Toggle_zhuli [toggle on]", "Button_CS [button]", "Button_DRDS [button]", "Button_TY [button]" })
                    Assert.Contains("View_HeroInfo(Clone)/" + part, screen);

                // While Button_JCSX is held down, the base value is shown (35 instead of 50) and a
                // 4009 request with type 1 is sent.
                game.Run("down Button_JCSX", "wait 1");
                Assert.Equal(new[] { "1", "1" }, new[] { Last(game, "4009")["type"], Last(game, "4009")["id"] });
                Assert.Contains("HeroAttribute/Text_v2 \"35\"", game.Screen());
                game.Run("up Button_JCSX", "down Button_WZBSX", "wait 1");
                Assert.Equal("2", Last(game, "4009")["type"]);
                game.Run("up Button_WZBSX");
                // Releasing the button brings back the full value of 50.
                Assert.Contains("HeroAttribute/Text_v2 \"50\"", game.Screen());

                game.Run("click View_HeroInfo(Clone)/Toggle_zhuli", "wait 1");
                // Turning the toggle off sends 4007 with value 0, and the row loses its tag.
                Assert.Equal(new[] { "1", "0" }, new[] { Last(game, "4007")["id"], Last(game, "4007")["value"] });
                Assert.False(game.Shown(Row + "[2]/Image_zhuli"));
            }
        }

        [Fact]
        public void SellingAHeroSendsPriceTypeAndPriceAndCancellingBringsTheButtonsBack()
        {
            // A unique uid lets PlayerOf read this player's hero record after the sale.
            string uid = "s" + Guid.NewGuid().ToString("N").Substring(0, 10);
            using (var game = HeroPage(uid))
            {
                game.Run("click " + Row + "[3]", "wait 2", "click Button_CS", "wait 0.5", "click okBut");
                // Pressing ok before a price is typed only shows a toast.
                Assert.Contains("msg \"请输入价格\"", game.Screen());
                game.Run("click Button_XZSel", "type InputField_Price 1000");
                // A price of 1000 gives a fee of 5, that is floor(1000 * 0.005).
                Assert.Contains("Alert_SellItem(Clone)/Text_jyf \"5\"", game.Screen());
                game.Run("click okBut", "wait 1");
                var q = Last(game, "5001");
                // Clicking Button_XZSel changed type to 1, and ptype stays 0.
                Assert.Equal(new[] { "2", "1", "0", "1000" }, new[] { q["id"], q["type"], q["ptype"], q["price"] });
                // The server marks the hero on sale with Status 2.
                Assert.Equal(2, (int)game.Server.PlayerOf(uid)["Heroes"].First(h => (int)h["Id"] == 2)["Status"]);
                var screen = game.Screen();
                Assert.Contains("Button_QXCS [button]", screen);
                // While the hero is on sale, mutation is disabled and only cancelling is offered.
                Assert.Contains("Button_yizhuan [button disabled]", screen);
                Assert.DoesNotContain("Button_CS [button]", screen);
                Assert.True(game.Shown(Row + "[3]/Image_ZHTag"));

                game.Run("click Button_QXCS", "wait 1");
                // Cancelling sends 5002 for the same hero with ptype 0.
                Assert.Equal(new[] { "2", "0" }, new[] { Last(game, "5002")["id"], Last(game, "5002")["ptype"] });
                Assert.Contains("Button_CS [button]", game.Screen());
            }
        }

        [Fact]
        public void BecomingAMentorSendsTheFeeAndStoppingBringsTheButtonsBack()
        {
            using (var game = HeroPage())
            {
                game.Run("click " + Row + "[3]", "wait 2", "click Button_DRDS", "wait 0.5");
                Assert.Contains("Text_titles \"担任导师\"", game.Screen());
                game.Run("type InputField_Price 300", "click okBut", "wait 1");
                var q = Last(game, "4101");
                // The request carries the hero id 2, type 2 and the fee typed in.
                Assert.Equal(new[] { "2", "2", "300" }, new[] { q["id"], q["type"], q["price"] });
                Assert.Contains("Button_QXDS [button]", game.Screen());
                Assert.True(game.Shown(Row + "[3]/Image_RJTag"));

                game.Run("click Button_QXDS", "wait 1");
                Assert.Equal("2", Last(game, "4102")["id"]);
                var screen = game.Screen();
                Assert.Contains("Button_DRDS [button]", screen);
                Assert.DoesNotContain("Button_QXDS", screen);
            }
        }

        [Fact]
        public void RetiringTakesTheHeroOffTheListAndRefreshesTheTopMenu()
        {
            using (var game = HeroPage())
            {
                game.Run("click " + Row + "[3]", "wait 2", "click Button_TY", "wait 0.5");
                // The count is taken after the confirm alert is open, so only the retire click's
                // requests are compared.
                int from = game.Server.Requests.Count;
                game.Run("click Button_tuiyi", "wait 2");
                // Retiring sends exactly 4003 and then 1001, besides the periodic 1002.
                Assert.Equal(new[] { "4003", "1001" }, Codes(game, from));
                Assert.Equal("2", Last(game, "4003")["id"]);
                var screen = game.Screen();
                Assert.DoesNotContain("View_HeroInfo", screen);
                Assert.Contains(Row + "[3]/Text_name \"<color=#400017>弓手", screen);
                // With one hero gone, the list no longer has a fifth row.
                Assert.DoesNotContain(Row + "[5]/Text_name", screen);
            }
        }

        [Fact]
        public void DetailsOfAHeroWithOneMentorShowOnlyThatMentor()
        {
            // The third hero is given only a copy of the second hero's first mentor.
            var server = GameSession.ServerWith(p => p["Heroes"][2]["_Mentors"] = new JArray(p["Heroes"][1]["_Mentors"][0].DeepClone()));
            using (var game = new GameSession(server: server))
            {
                game.LoginReturning();
                game.Run("click Button_1", "wait 2", "click " + Row + "[2]", "wait 2");
                Assert.True(game.Shown("MentorModel/Canvas_hero2/RoleSP"));
                game.Run("click View_HeroInfo(Clone)/Button_close", "wait 0.5", "click " + Row + "[3]", "wait 2");
                Assert.Equal("2", Last(game, "4005")["id"]);
                // With one mentor, only the first mentor slot is drawn.
                Assert.True(game.Shown("MentorModel/Canvas_hero1/RoleSP"));
                Assert.False(game.Shown("MentorModel/Canvas_hero2/RoleSP"));
            }
            server.Stop();
        }

        [Fact]
        public void MutationShowsEachResultUntilTheStonesRunShort()
        {
            using (var game = HeroPage())
            {
                game.Run("click " + Row + "[2]", "wait 2", "click Button_yizhuan", "wait 1");
                const string yz = "View_yizhuan(Clone)/";
                // The price reads stones held over the cost, so each mutation uses 3: 9, then 6,
                // then 3, then 0.
                Assert.Contains(yz + "Text_jiage \"9 / 3\"", game.Screen());
                // Six seconds lets the mutation animation and its result texts finish.
                game.Run("click " + yz + "Button_yizhuan", "wait 6");
                Assert.Equal("1", Last(game, "4010")["id"]);
                var screen = game.Screen();
                Assert.Contains(yz + "Canvas_d2/Text_t1 \"<color='#1D73E4FF'>重击</color>觉醒了！\"", screen);
                Assert.Contains(yz + "Text_jiage \"6 / 3\"", screen);
                game.Run("click " + yz + "Button_yizhuan", "wait 6");
                Assert.Contains(yz + "Canvas_d3/Text_t1 \"<color='#1D73E4FF'>火球术</color>替换了<color='#1D73E4FF'>重击</color>\"", game.Screen());
                game.Run("click " + yz + "Button_yizhuan", "wait 6");
                screen = game.Screen();
                Assert.Contains(yz + "Canvas_d3/Text_t4 \"生命值 +50\"", screen);
                Assert.Contains(yz + "Text_jiage \"0 / 3\"", screen);
                Assert.Contains("View_HeroInfo(Clone)/Canvas_hero/Image_arrows1 [sprite yellow]", screen);

                game.Run("click " + yz + "Button_yizhuan", "wait 1");
                // With 0 stones left, the button only shows a toast.
                Assert.Contains("msg \"异转之石不足\"", game.Screen());
                // No fourth 4010 request may have been sent.
                Assert.Equal(3, game.Server.Requests.Count(r => r.T == "4010"));
            }
        }

        [Fact]
        public void MonsterOfAMazeFightShowsItsInfoFromTheConfigTables()
        {
            using (var game = new GameSession())
            {
                game.LoginReturning();
                game.Run("click dungeoneventnode(Clone)[2]", "wait 2");
                int from = game.Server.Requests.Count;
                game.Run("click fromatnode1(Clone)[1]", "wait 1");
                // The monster details are built from the config tables without any request, so no
                // code may be sent after the click.
                Assert.Empty(Codes(game, from));
                var screen = game.Screen();
                Assert.Contains("View_MonsterInfo(Clone)/Text_name \"哥布林\"", screen);
                Assert.Contains("View_MonsterInfo(Clone)/HeroAttribute/Text_v3 \"120\"", screen);
                Assert.Contains("View_MonsterInfo(Clone)/HeroAttribute2/SkillModel/Image_skill1 [sprite 101]", screen);
                Assert.Contains("View_MonsterInfo(Clone)/Canvas_herogroup/RoleSP [armature Monster Normal: Slot1=Slot1_gbl001 Slot2=Slot2_gbl001 Slot4=Slot4_gbl001 Slot5=Slot5_gbl001 Slot9=Slot9_gbl001]", screen);
            }
        }

        // rule: sell, mentor and retire for Status 0 only, cancel-sale for 2, cancel-mentor for 1, none for the leader;
        // mutation off for a busy hero other than the leader (Status 0 and 2 are in the sale test)
        [Fact]
        public void DetailButtonsFollowTheStatusAndTheLeader()
        {
            using (var game = HeroPage())
            {
                string[] buttons = { "Button_CS", "Button_DRDS", "Button_TY", "Button_QXCS", "Button_QXDS" };
                // The first row is the leader, so none of the five buttons appear, yet mutation
                // stays enabled.
                game.Run("click " + Row + "[1]", "wait 2");
                var screen = game.Screen();
                Assert.DoesNotContain(buttons, b => screen.Contains(b));
                Assert.Contains("Button_yizhuan [button]", screen);
                game.Run("click View_HeroInfo(Clone)/Button_close", "wait 0.5", "click " + Row + "[5]", "wait 2");
                screen = game.Screen();
                // The fifth hero has Status 1 and offers only the cancel-mentor button, with
                // mutation disabled.
                Assert.Equal(new[] { "Button_QXDS" }, buttons.Where(b => screen.Contains(b)).ToArray());
                Assert.Contains("Button_yizhuan [button disabled]", screen);
            }
        }

        // rule: fee = max(1, floor(price * 0.005)), 0 when empty, price capped at 999999; gold (2) unless diamonds (1) is chosen
        [Fact]
        public void SaleFeeAndCurrencyOfTheSellAlert()
        {
            // The alert needs a UI root, which is made only when no earlier test has made one.
            if (UIRoot.instance == null) UIRoot.initRoot(new GameObject("Main"));
            var sold = new System.Collections.Generic.List<int[]>();
            // The callback records each confirmed sale as (type, price) so the end of the test can
            // check both sales in order.
            Alert.SellItem((type, price) => sold.Add(new[] { type, price }), "出售英雄", 1);
            var alert = wage.FrameCore.instance.View.getView<Alert_SellItem>();
            Func<string, string> fee = price => { alert.InputField_Price.text = price; return alert.Text_jyf.text; };
            // Fee cases: 1 and 100 both floor to 0 and are raised to 1, 1000 gives 5, 1999 gives
            // floor(9.995) = 9, and an empty field gives 0.
            Assert.Equal(new[] { "1", "1", "5", "9", "0" }, new[] { "1", "100", "1000", "1999", "" }.Select(fee).ToArray());
            alert.InputField_Price.text = "1234567";
            Assert.Equal("999999", alert.InputField_Price.text);
            // No currency was chosen, so this sale goes out with type 2 (gold) at the capped
            // price.
            alert.okBut.onClick.Invoke();
            // The alert is shown again, and the same instance fetched above is reused for the
            // second sale.
            Alert.SellItem((type, price) => sold.Add(new[] { type, price }), "出售英雄", 1);
            // Choosing diamonds makes the next sale's type 1.
            alert.Button_XZSel.onClick.Invoke();
            alert.InputField_Price.text = "80";
            alert.okBut.onClick.Invoke();
            Assert.Equal(new[] { new[] { 2, 999999 }, new[] { 1, 80 } }, sold);
            // After ok the alert is hidden.
            Assert.False(alert.isShow);
        }
    }
}
