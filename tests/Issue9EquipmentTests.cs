/*
 * Drives a logged-in game session through the equipment screens with scripted clicks, typing and
 * waits, then checks the screen dump and the requests the test server recorded, by request code.
 * Screen runs the commands and asserts substrings. Last finds the newest request of a code. Player
 * resolves the server-side data of the uid in the newest "4" request, and Item picks one equipment
 * entry from it by Id. The later tests call EquipTools and the views directly; the constructor
 * gives each of them a fresh data path, a two-table config and a UI root, and Dispose empties the
 * config again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using wage;
using Xunit;

namespace Tests
{
    // Warehouse, item details, sell/decompose/repair, a hero's slot, smithy and forging, run with the player's commands;
    // then EquipTools, the decompose yield, durability and the can-forge rule.
    public class Issue9EquipmentTests : IDisposable
    {
        /// <summary>
        /// Logs a returning player in first, so every scenario can start by clicking a main-screen
        /// button.
        /// </summary>
        static GameSession Home() { var g = new GameSession(); g.LoginReturning(); return g; }

        // the screen after the commands, holding each of the parts
        static string Screen(GameSession g, string cmds, params string[] parts)
        {
            // Commands are split on ';' and trimmed, so callers can write "click X; wait 1". A
            // command text that itself holds ';' would be cut in two.
            g.Run(cmds.Split(';').Select(c => c.Trim()).ToArray());
            string s = g.Screen();
            // Each part is a plain substring check against the whole dump, not tied to one line.
            // The dump is returned so callers can also assert what is absent.
            foreach (var p in parts) Assert.Contains(p, s);
            return s;
        }

        /// <summary>
        /// Enumerable.Last with a predicate throws when nothing matches, so reading a field through
        /// it also proves the request was sent.
        /// </summary>
        static GameServer.Received Last(GameSession g, string t) { return g.Server.Requests.Last(r => r.T == t); }

        /// <summary>
        /// StartTests counts code "4" requests as logins; the uid sent in the newest one selects
        /// whose stored data is read.
        /// </summary>
        static JObject Player(GameSession g) { return g.Server.PlayerOf(Last(g, "4")["uid"]); }

        /// <summary>
        /// First throws if the player has no equipment with that Id.
        /// </summary>
        static JToken Item(GameSession g, int id) { return Player(g)["Equipment"].First(e => (int)e["Id"] == id); }

        [Fact]
        public void WarehouseShowsMaterialsFirstThenTheTabsCountsAndMarks()
        {
            using (var g = Home())
            {
                // The warehouse opens on the materials tab: node 1 shows sprite 700001 with count
                // 5, and the three counters read 1, 200 and 30.
                var s = Screen(g, "click Button_Warehouse; wait 1", "equipmentnode(Clone)[1]/Image_EquipIcon [sprite 700001]",
                    "equipmentnode(Clone)[1]/Image_Count \"5\"", "Text_Count1 \"1\"", "Text_Count2 \"200\"", "Text_Count3 \"30\"");
                // Type 4 is the materials list; Button_WQ later asks for type 1, and the marker
                // moves from Image_th1 away with it.
                Assert.Equal("4", Last(g, "8001")["type"]);
                Assert.True(g.Shown("Image_th1"));
                Assert.False(g.Shown("Image_th2"));

                s = Screen(g, "click Button_WQ; wait 1", "equipmentnode(Clone)[2]/Image_EquipBack [sprite bg_ck9]");
                Assert.Equal("1", Last(g, "8001")["type"]);
                // This player has three weapons, so no fourth node is built.
                Assert.DoesNotContain("equipmentnode(Clone)[4]", s);
                Assert.False(g.Shown("Image_th1"));
                // Node 1 carries the equip tag and node 3 the sale tag; node 2 has neither, which
                // the sale test relies on.
                Assert.True(g.Shown("equipmentnode(Clone)[1]/Image_ZBTag") && g.Shown("equipmentnode(Clone)[3]/Image_CSTag"));
                Assert.False(g.Shown("equipmentnode(Clone)[2]/Image_CSTag"));
            }
        }

        [Fact]
        public void ItemDetailsShowStatsEnchantmentsDurabilityAndTheSaleButtons()
        {
            using (var g = Home())
            {
                // Node 3 is the item on sale: it shows durability 45/50, stats, a level-2
                // enchantment in slot 3 and only the cancel-sale button.
                var s = Screen(g, "click Button_Warehouse; wait 1; click Button_WQ; wait 1; click equipmentnode(Clone)[3]; wait 0.5",
                    "View_EquipInfo(Clone)/Text_EquipName \"精钢长剑\"", "Text_BarValue \"耐久度 45/50\"", 
                    "Canvas_sx1/Text_sxvalue \"+28\"", "Canvas_sx4/Text_sxvalue \"+2%\"",
                    "Text_fm3 \"致命Lv2\"", "Canvas_FMV3/Text_sxvalue \"+3%\"",
                    "Button_CancelCS [button]");
                Assert.DoesNotContain("Button_ChuShou", s);

                // Node 1 is at full durability, so repair is disabled. It can be put on sale and
                // shows the equip tag but not the broken tag.
                Screen(g, "click View_EquipInfo(Clone)/close; click equipmentnode(Clone)[1]; wait 0.5",
                    "Text_EquipName \"铁剑\"", "Button_XiuLi [button disabled]", "Button_ChuShou [button]");
                Assert.True(g.Shown("View_EquipInfo(Clone)/EquipNode/Image_ZBTag"));
                Assert.False(g.Shown("View_EquipInfo(Clone)/Image_SHTag"));
            }
        }

        [Fact]
        public void SellCancelRepairAndDecomposeFromTheDetailsAndRepairRefusedWithoutDebris()
        {
            using (var g = Home())
            {
                // Sells node 2. Request 5001 carries id 12, type 1, ptype 1 and the typed price
                // 1000, and the details then switch to the cancel button.
                Screen(g, "click Button_Warehouse; wait 1; click Button_WQ; wait 1; click equipmentnode(Clone)[2]; wait 0.5;" +
                    "click Button_ChuShou; click Button_XZSel; type InputField_Price 1000; click okBut; wait 0.5",
                    "msg \"出售成功\"", "Button_CancelCS [button]");
                var sell = Last(g, "5001");
                Assert.Equal("12 1 1 1000", string.Join(" ", sell["id"], sell["type"], sell["ptype"], sell["price"]));

                // Cancel sends 5002 with the same ptype and restores the sell button.
                Screen(g, "click Button_CancelCS; wait 0.5", "Button_ChuShou [button]");
                Assert.Equal("1", Last(g, "5002")["ptype"]);

                // Repair sends 8004 for id 12. Counter 3 drops from 30 to 20, so this repair cost
                // 10.
                Screen(g, "click Button_XiuLi; wait 0.5", "Text_BarValue \"耐久度 50/50\"", "Text_Count3 \"20\"");
                Assert.Equal("12", Last(g, "8004")["id"]);

                // The confirmation names the item and a yield of 16.
                Screen(g, "click Button_FenJie; wait 0.5", "Text_EquipName \"确定分解<color=#4DFF4D>战斧</color>?\"",
                    "Alert_EesolveEquip(Clone)/Text_Price \"16\"");
                // After confirming, counter 3 reads 20 + 16 = 36. Request 8003 goes out, the
                // details close and the list loses its third node.
                var s = Screen(g, "click okBut; wait 0.5", "msg \"分解成功\"", "Text_Count3 \"36\"");
                Assert.Equal("12", Last(g, "8003")["id"]);
                Assert.DoesNotContain("View_EquipInfo", s);
                Assert.DoesNotContain("equipmentnode(Clone)[3]", s);

                // The repair count is taken before the attempt in the Button_XZ tab and must be
                // unchanged after it, so a refused repair sends no request.
                int repairs = g.Server.Requests.Count(r => r.T == "8004");
                Screen(g, "click Button_XZ; wait 1; click equipmentnode(Clone); wait 0.5; click Button_XiuLi; wait 0.5",
                    "msg \"碎片不足无法修理\"");
                Assert.Equal(repairs, g.Server.Requests.Count(r => r.T == "8004"));
            }
        }

        [Fact]
        public void HeroSlotListShowsTheStatDifferenceEquipsTakesOffRepairsAndRefusesAHeroOnTheMarket()
        {
            using (var g = Home())
            {
                // Opens the third hero's first slot. The list asks for type 1, and 4006 compares
                // hero 2 with item 11; the stat shows base 42 with a green +15.
                Screen(g, "click Button_1; wait 2; click heronode(Clone)[3]; wait 1; click Images_bt0; wait 1",
                    "View_EquipList(Clone)/Text_name \"武器\"", "Text_EquipName1 \"Lv1·铁剑\"",
                    "HeroAttribute/Text_v2 \"42<color=#00ff00>+15</color>\"");
                Assert.Equal("1", Last(g, "8001")["type"]);
                Assert.Equal("2 11", Last(g, "4006")["hid"] + " " + Last(g, "4006")["eid"]);

                // Selecting the second item re-queries 4006 with eid 12, and Button_XL repairs it
                // from the list.
                Screen(g, "click equipmentnode2(Clone)[2]; wait 0.5; click Button_XL; wait 0.5",
                    "HeroAttribute/Text_v3 \"260<color=#00ff00>+10</color>\"", "View_EquipList(Clone)/Text_BarValue \"耐久度 50/50\"");
                Assert.Equal("12", Last(g, "4006")["eid"]);
                Assert.Equal("12", Last(g, "8004")["id"]);

                // Item 11 is worn by another hero, so equipping first asks whether to move it.
                Screen(g, "click equipmentnode2(Clone)[1]; wait 0.5; click Button_ZB; wait 0.2",
                    "message \"这个装备已经在<color=#ff0000>阿尔文</color>身上装备,是否换到");
                // Confirming sends 8002 with hid 2 and eid 11. The server now records HeroId 2 for
                // item 11, and the button turns to take-off.
                Screen(g, "click okBut; wait 1", "msg \"操作成功\"", "Button_ZB/Text \"卸下\"",
                    "View_HeroInfo(Clone)/EquipNode0/Image_EquipIcon [sprite 400101]");
                Assert.Equal("2 11", Last(g, "8002")["hid"] + " " + Last(g, "8002")["eid"]);
                Assert.Equal(2, (int)Item(g, 11)["HeroId"]);

                // Pressing again takes the item off, and the server resets HeroId to 0.
                Screen(g, "click Button_ZB; wait 1", "Button_ZB/Text \"装备\"");
                Assert.Equal(0, (int)Item(g, 11)["HeroId"]);

                // Puts the hero on the transfer market for 300. The next slot click is then
                // refused with a message and no list opens.
                var s = Screen(g, "click View_EquipList(Clone)/close; click Button_CS; type InputField_Price 300; click okBut; wait 1;" +
                    "click Images_bt1; wait 0.5", "msg \"转会中的英雄不能分发装备\"");
                Assert.DoesNotContain("View_EquipList", s);
            }
        }

        [Fact]
        public void SmithyShowsTheIronAndThePagesThatCanForgeAndACategoryFiltersTheScrolls()
        {
            using (var g = Home())
            {
                // The smithy shows iron 200, the same value as materials counter 2. Page 1 uses
                // the can-forge prefab and page 2 the other one, which the last test checks by
                // name.
                Screen(g, "click Button_smith; wait 1", "View_SMithHome(Clone)/Text_count \"200\"",
                    "smithgroup(Clone)[1]/view_smithpagenode(Clone)/Text_title \"剑\"",
                    "smithgroup(Clone)[2]/view_smithpagenode1(Clone)/Text_title \"斧\"");
                Assert.Contains("7001", g.Server.Requests.Select(r => r.T));
                Assert.Equal("4", Last(g, "8001")["type"]);

                // Only the sword category's scrolls are listed; an armour scroll's name must not
                // appear.
                var s = Screen(g, "click smithgroup(Clone)[1]; wait 0.5", "View_SMith(Clone)/Text_title \"剑\"",
                    "smithnode(Clone)/Text_stype \"铁剑\"", "smithnode1(Clone)/Text_stype \"精钢长剑\"", "smithnode1(Clone)/Text_slv \"Lv5\"");
                Assert.DoesNotContain("\"皮甲\"", s);
            }
        }

        [Fact]
        public void ScrollShowsMaterialsHaveNeedAndForgingShowsTheEnchantmentsThenTheForgedItem()
        {
            using (var g = Home())
            {
                // The second scroll has 5 of 4 of one material (green) but only 2 of 3 of another
                // (red), so no forge button is built.
                var s = Screen(g, "click Button_smith; wait 1; click smithgroup(Clone)[1]; wait 0.5; click NodeList/smithgroup(Clone)[2]; wait 0.5",
                    "Canvas_MateriaNode1/Text_Count \"<color=#50ff75>5</color><color=#ffffff>/4</color>\"",
                    "Canvas_MateriaNode2/Text_Count \"<color=#ff5d51>2</color><color=#ffffff>/3</color>\"",
                    "View_SMithInfo(Clone)/Text_count \"<color=#50ff75>200</color><color=#ffffff>/50</color>\"");
                Assert.DoesNotContain("Button_dz", s);

                // The first scroll forges. Request 7002 carries Id 300101, and the forging view
                // lists the rolled enchantment.
                Screen(g, "click View_SMithInfo(Clone)/Button_close; click NodeList/smithgroup(Clone)[1]; wait 0.5; click Button_dz; wait 1.2",
                    "View_SMithForging(Clone)/Canvas_FM1/Text_fm \"蛮力Lv1\"", "Canvas_FM1/Text_value \"+2\"");
                Assert.Equal("300101", Last(g, "7002")["Id"]);

                // About four seconds after forging, the complete view replaces the smithy and the
                // server holds 6 items instead of 5.
                s = Screen(g, "wait 3", "View_SMithComplete(Clone)/Text_title \"铁剑\"",
                    "View_SMithComplete(Clone)/Canvas_EquipEnchantment/Text_fm1 \"蛮力Lv1\"");
                Assert.DoesNotContain("View_SMithHome", s);
                Assert.Equal(6, Player(g)["Equipment"].Count());

                // A second forge of the same scroll raises the count to 7.
                Screen(g, "click Button_get; click Button_smith; wait 1; click smithgroup(Clone)[1]; wait 0.5; click NodeList/smithgroup(Clone)[1];" +
                    "wait 0.5; click Button_dz; wait 4", "View_SMithComplete(Clone)/Text_title \"铁剑\"");
                Assert.Equal(7, Player(g)["Equipment"].Count());
            }
        }

        // ---------------------------------------------------------------- rules, through the game's classes

        const string ConfigData = @"{""Version"":1,""Tables"":[
 {""Key"":""5131f21e9bda9d8b201b6ec16780f1a8"",""Id"":40,""Api"":""EnchantmentNameAPI"",""Rows"":[
  {""ID"":1,""Name"":""力量"",""Name2"":""蛮力"",""Icon"":""icon_4""},{""ID"":8,""Name"":""暴击"",""Name2"":""致命"",""Icon"":""icon_15""}]},
 {""Key"":""16b2f9ea1e2c54c9a37e70a6d128b54d"",""Id"":41,""Api"":""EquipmentAPI"",""Rows"":[
  {""ID"":300101,""Type"":1},{""ID"":300201,""Type"":2}]}]}";

        /// <summary>
        /// xUnit builds a new instance for each test. The config loads two enchantment names, ids 1
        /// and 8, and types 1 and 2 for equipment 300101 and 300201. UIRoot is static, so it is
        /// created only once per process.
        /// </summary>
        public Issue9EquipmentTests()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "equip-" + Guid.NewGuid().ToString("N"));
            Config.instance.decode(JsonMapper.ToObject(ConfigData));
            if (UIRoot.instance == null)
                UIRoot.initRoot(new GameObject("Main"));
        }

        /// <summary>
        /// Decoding an empty table list removes this class's config before other tests run.
        /// </summary>
        public void Dispose() { Config.instance.decode(JsonMapper.ToObject(@"{""Tables"":[]}")); }

        /// <summary>
        /// Part clones a test prefab. Nodes adds an EquipPropertyNode to each of n clones, which
        /// gives setEquipmentAttribute its rows.
        /// </summary>
        static GameObject Part() { return UnityEngine.Object.Instantiate(Resources.Load("UIRes/test/Part")) as GameObject; }

        static List<EquipPropertyNode> Nodes(int n) { return Enumerable.Range(0, n).Select(i => Part().AddComponent<EquipPropertyNode>()).ToList(); }

        static EquipmentVO Equip(string json) { return EquipmentVO.createVO(JsonMapper.ToObject(json)); }

        [Fact]
        public void AttributesAddSkinAndBaseInTheirOrderAndCountRowsBeyondTheNodes()
        {
            var skin = new EquipSkinAPI { BATK = 3, Crit = 2, BurnResist = 4 };
            var nodes = Nodes(6);
            // Skin and base values add up, so BATK 12 + 3 = 15. Base rows are written first, then
            // the skin-only rows Crit and BurnResist, and six rows are returned.
            Assert.Equal(6, EquipTools.setEquipmentAttribute(nodes, skin, new EquipmentAPI { BATK = 12, BPower = 2, BArmor = 5, BATKAdd = 1 }));
            Assert.Equal("基础攻击 力量 护甲 攻击加成 暴击 灼烧抗性", string.Join(" ", nodes.Select(n => n.Text_sxname.text)));
            Assert.Equal("+15 +2 +5 +1 +2% +4%", string.Join(" ", nodes.Select(n => n.Text_sxvalue.text)));

            nodes = Nodes(3);
            // Only non-zero stats make rows. A negative value keeps its own sign and turns red,
            // and the unused third node is hidden.
            Assert.Equal(2, EquipTools.setEquipmentAttribute(nodes, null, new EquipmentAPI { BHP = 40, BMR = -3 }));
            Assert.Equal(new[] { "+40", "-3" }, nodes.Take(2).Select(n => n.Text_sxvalue.text));
            Assert.Equal(new Color(1, 0, 0), nodes[1].Text_sxvalue.color);
            Assert.False(nodes[2].gameObject.activeSelf);
            // With no nodes and no base item, the return value still counts the skin's three rows.
            Assert.Equal(3, EquipTools.setEquipmentAttribute(Nodes(0), skin, null));
        }

        [Fact]
        public void EnchantmentsPackInOrderWithPercentForTypes8To13AndColoursFollowTheQuality()
        {
            var texts = Enumerable.Range(0, 3).Select(i => Part().AddComponent<Text>()).ToList();
            var nodes = Nodes(3);
            // An enchantment of type 0 is skipped and the next ones move up. Type 8 is shown as a
            // percent, the level label uses Name2 and the stat row uses Name.
            var vo = Equip(@"{""FmType1"":0,""FmType2"":8,""FmValue2"":3,""FmLV2"":2,""FmType3"":1,""FmValue3"":2,""FmLV3"":1}");
            Assert.Equal(2, EquipTools.setEquipmentEnchantment(texts, vo, nodes));
            Assert.Equal(new[] { "致命Lv2", "蛮力Lv1" }, texts.Take(2).Select(t => t.text));
            Assert.Equal(new[] { "暴击 +3%", "力量 +2" }, nodes.Take(2).Select(n => n.Text_sxname.text + " " + n.Text_sxvalue.text));
            Assert.False(texts[2].gameObject.activeSelf || nodes[2].gameObject.activeSelf);
            // Without nodes, the count is limited by the single text given.
            Assert.Equal(1, EquipTools.setEquipmentEnchantment(texts.Take(1).ToList(), vo));
            // Type 5 has no config row here, and the text is hidden.
            EquipTools.setFM(texts[0], 5, 1, 1);
            Assert.False(texts[0].gameObject.activeSelf);

            // Colour 1 is grey, 6 is orange, and 9, beyond the known qualities, falls back to
            // white.
            Assert.Equal(new[] { new Color(0.8f, 0.8f, 0.8f), new Color(1f, 0.5f, 0f), Color.white },
                new[] { 1, 6, 9 }.Select(EquipTools.getEquipColor));
            Assert.Equal("#CCCCCC #ffffff #4DFF4D #3380FF #cc33ff #ff8000",
                string.Join(" ", Enumerable.Range(1, 6).Select(EquipTools.getEquipColor2)));
        }

        [Fact]
        public void DecomposeYieldGrowsWithTheColourAndDurabilitySetsTheBarTheBrokenTagAndRepair()
        {
            var yields = new List<string>();
            // The yield is read from the alert after each colour and rises 4, 8, 16, 24, 40, 85.
            // Colour 3's 16 matches the decompose scenario above.
            for (int color = 1; color <= 6; color++)
            {
                Alert.EesolveEquip(Equip(@"{""Name"":""剑"",""Color"":" + color + "}"), null);
                yields.Add(FrameCore.instance.View.getView<Alert_EesolveEquip>().Text_Price.text);
            }
            FrameCore.instance.closeView<Alert_EesolveEquip>();
            Assert.Equal("4 8 16 24 40 85", string.Join(" ", yields));

            var model = FrameCore.instance.Model.getModel<ModelData>();
            // With 10 debris, the repair cost is green when affordable (1) and red when not (26,
            // 51).
            model.user.Debris = 10;
            var shown = new List<string>();
            foreach (int d in new[] { 0, 25, 50 })
            {
                model.EquipVO = Equip(@"{""Durable"":" + d + @",""RepairDebris"":" + (d + 1) + @",""Color"":2}");
                FrameCore.instance.openView<View_EquipInfo>();
                var view = FrameCore.instance.View.getView<View_EquipInfo>();
                // The bar width scales with durability over 50: 25 gives 123 and 50 gives 246.
                // Only 0 shows the broken tag, and full durability disables repair.
                shown.Add(view.Text_BarValue.text + " " + view.Image_Bar.GetComponent<RectTransform>().sizeDelta.x + " " +
                    view.Image_SHTag.gameObject.activeSelf + " " + view.Button_XiuLi.enabled + " " + view.Text_pice.text);
                view.closeView();
            }
            Assert.Equal(new[] { "耐久度 0/50 0 True True <color=#00ff00>1</color>", "耐久度 25/50 123 False True <color=#ff0000>26</color>",
                "耐久度 50/50 246 False False <color=#ff0000>51</color>" }, shown);
        }

        [Fact]
        public void APageCanForgeWhenAScrollOfItsTypeCan()
        {
            var model = FrameCore.instance.Model.getModel<ModelData>();
            // fslist is shared model state, so it is cleared before use and again at the end of
            // the test.
            model.fslist.Clear();
            model.fslist.Add(ForgescrollVO.createVO(JsonMapper.ToObject(@"{""ID"":300101,""CanForge"":0}")));
            model.fslist.Add(ForgescrollVO.createVO(JsonMapper.ToObject(@"{""ID"":300201,""CanForge"":1}")));
            var page = Part().AddComponent<View_SMithPageNode>();
            // The page is type 1, and the only type-1 scroll, 300101, has CanForge 0. So the first
            // child is the cannot-forge prefab.
            page.SetData(new SmithPageAPI { Type = 1, Name = "剑", Icon = "smith_1" });
            Assert.Equal("view_smithpagenode1(Clone)", page.transform.GetChild(0).name);
            model.fslist[0].CanForge = 1;
            // After the flag changes, setCanForge adds the can-forge prefab as the last child. The
            // earlier child may remain, so only the last one is checked.
            page.setCanForge();
            Assert.Equal("view_smithpagenode(Clone)", page.transform.GetChild(page.transform.childCount - 1).name);
            model.fslist.Clear();
        }
    }
}
