/*
 * Feeds server answers straight to ServerData.instance.decode, as a reply arrives with its data
 * and the request's parameters, and checks what the decoders leave in the shared ModelData. The
 * constructor adds ModelFormat on a GameObject named Main before each test. Answer turns
 * name–value pairs into the parameter dictionary and single quotes into double quotes. The model
 * is one instance across tests, so each test clears the lists it checks first.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using wage;
using Xunit;

namespace Tests
{
    // The decoders as ModelFormat registers them, fed answers as HttpNode hands them on (data + the request's params).
    public class DecoderTests
    {
        readonly ModelData model = FrameCore.instance.Model.getModel<ModelData>();

        public DecoderTests()
        {
            new GameObject("Main").AddComponent<ModelFormat>();
        }

        static void Answer(string t, string json, params string[] param)
        {
            var p = new Dictionary<string, string>();
            // An odd last argument has no value and is dropped.
            for (int i = 0; i + 1 < param.Length; i += 2)
                p[param[i]] = param[i + 1];
            ServerData.instance.decode(t, JsonMapper.ToObject(json.Replace('\'', '"')), p);
        }

        [Fact]
        public void PagesAreAppendedToTheListTheRequestAskedForAndWholeListsReplaced()
        {
            model.heroList.Clear();
            model.FriendHerolist.Clear();
            Answer("4001", "[{'Id':-1,'EquipmentList':[{'Id':5,'CId':300101,'WarehouseType':2}]},{'Id':1,'EquipmentList':[]}]", "id", "0", "skip", "0");
            Answer("4001", "[{'Id':2,'EquipmentList':[]}]", "id", "-1", "skip", "2");
            Answer("4001", "[{'Id':9,'MarketId':3,'EquipmentList':[]}]", "id", "7", "skip", "0");
            // Ids 0 and -1 both fill heroList, and the page with skip 2 lands after the first two
            // heroes; id 7 fills FriendHerolist instead.
            Assert.Equal(new[] { -1, 1, 2 }, model.heroList.Select(h => h.Id));
            Assert.Equal(new[] { 9 }, model.FriendHerolist.Select(h => h.Id));
            Assert.Equal(2, EquipmentVO.createVO(model.heroList[0].EquipmentList[0]).WarehouseType);

            model.EquipmentList.Clear();
            model.MaterialList.Add(new MaterialVO { Id = 99 });
            Answer("8001", "{'Mark':[],'List':[{'Id':1,'CId':700001,'Count':3}],'User':{'Iron':7}}", "type", "4");
            Answer("8001", "{'Mark':[],'List':[{'Id':5,'WarehouseType':1}],'User':{'Iron':7}}", "type", "1");
            Answer("8001", "{'Mark':[2],'List':[{'Id':6,'WarehouseType':2}],'User':{'Iron':7}}", "type", "2");
            // The stale material 99 is gone, so a type 4 answer replaces MaterialList, while types
            // 1 and 2 add 5 and then 6 to EquipmentList; the User part updates the user.
            Assert.Equal(3, model.MaterialList.Single().Count);
            Assert.Equal(new[] { 5, 6 }, model.EquipmentList.Select(e => e.Id));
            Assert.Equal(7, model.user.Iron);

            Answer("9001", "[{'Id':1,'CId':1,'WinCount':3}]");
            Answer("9001", "[{'Id':1,'CId':1,'WinCount':4},{'Id':2,'CId':2}]");
            // The second answer replaces the list rather than merging into it: two entries, 4 from
            // the new answer and 0 where WinCount is missing.
            Assert.Equal(new[] { 4, 0 }, model.advenList.Select(a => a.WinCount));
        }

        [Fact]
        public void AnswersUpdateTheHeroAndItemTheViewsHold()
        {
            var hero = HeroVO.createVO(JsonMapper.ToObject("{\"Id\":3,\"Status\":0,\"EquipmentList\":[]}"));
            model.heroList.Clear();
            model.heroList.Add(hero);
            model.HeroindexVO = hero;
            // Both answers must change the very hero object that the list and HeroindexVO hold;
            // here ptype 0 targets the hero, and below ptype 1 targets the item.
            Answer("8002", "{'Id':3,'Status':0,'EquipmentList':[{'Id':5,'WarehouseType':1,'HeroId':3}]}", "hid", "3", "eid", "5");
            Answer("5001", "{'Id':3,'Status':2,'PriceType':1,'PriceValue':80,'EquipmentList':[{'Id':5,'WarehouseType':1,'HeroId':3}]}", "id", "3", "ptype", "0");
            Assert.Equal(1, hero.EquipmentList.Count);
            Assert.Equal(2, hero.Status);

            var item = EquipmentVO.createVO(JsonMapper.ToObject("{\"Id\":8,\"Durable\":20,\"Status\":0}"));
            model.EquipmentList.Clear();
            model.EquipmentList.Add(item);
            model.EquipVO = item;
            Answer("5001", "{'Id':8,'Durable':20,'Status':2}", "id", "8", "ptype", "1");
            Answer("8004", "{'Id':8,'Durable':50,'Status':2,'User':{'Debris':4}}", "id", "8");
            Assert.Equal(new[] { 2, 50 }, new[] { item.Status, item.Durable });
            Assert.Equal(4, model.user.Debris);
            // 8004 raised Durable to 50 and set Debris from its User part; 8003 takes item 8 out
            // of EquipmentList.
            Answer("8003", "{'Id':8,'User':{'Debris':9}}", "id", "8");
            Assert.Empty(model.EquipmentList);
        }

        [Fact]
        public void MarketListingsCarryTheirHeroOrItemAndLeaveWhenBought()
        {
            model.marketHeroList.Clear();
            model.marketEquipList.Clear();
            model.FriendHerolist.Clear();
            model.FriendHerolist.Add(new HeroVO { Id = 9, MarketId = 1 });
            Answer("5003", "[{'Id':1,'Type':2,'Price':100,'PType':0,'Data':{'Id':11,'Skill':'[101,102]','EquipmentList':[{'Id':4}]}}," +
                "{'Id':2,'Type':1,'Price':5,'PType':1,'Data':{'Id':21,'CId':300101,'WarehouseType':3}}]", "ptype", "0", "skip", "0");
            // A type 2 listing becomes a hero listing whose Skill string '[101,102]' is parsed
            // into skillList; a type 1 listing becomes an equipment listing whose hero stays null.
            TrainHeroVO listing = model.marketHeroList.Single();
            Assert.Equal(new List<int> { 101, 102 }, listing.hero.skillList);
            Assert.Equal(1, listing.hero.EquipmentList.Count);
            Assert.Equal(3, model.marketEquipList.Single().equip.WarehouseType);
            Assert.Null(model.marketEquipList[0].hero);

            // Buying listing 1 removes it from the market and also drops the friend hero whose
            // MarketId is 1.
            Answer("5004", "{'Id':1,'Type':2,'Price':100,'PType':0,'Data':{'Id':30,'EquipmentList':[]},'User':{'Gold':400}}", "id", "1");
            Assert.Empty(model.marketHeroList);
            Assert.Empty(model.FriendHerolist);
            Assert.Equal(400, model.user.Gold);
        }

        [Fact]
        public void BattleAnswerIsTheReportTheBattleViewLaysOut()
        {
            // The template's {0} holds nested steps: the first step gets one inner step that has
            // none of its own, and the second step gets none.
            string step = "[-1,1500,1,101,80,5,0,[[1001,300]],[],[],0,0,0,[],[],[],[],{0},1,3]";
            Answer("9008", "{'Report':[[900,40,30,[[-1,5,'200001|a',1,1,100001],[2,6,'',1,1,100002]],12]," +
                "[360,17,19,[[1001,1,'200002|b',1,2,100001],[1002,2,'200002|c',2,2,100001]],6]," +
                step.Replace("{0}", "[" + step.Replace("{0}", "[]") + "]") + "," + step.Replace("{0}", "[]") + ",[101]]," +
                "'OpenGrid':1,'RewardData':'1|1000001|150,2|700002|1','User':{'Gold':650}}", "id", "62");
            BattleInfo info = BattleInfo.createVO(model.battleJsonData);
            Assert.Equal(new[] { 5, 6 }, info.left.rolelist.Select(r => r.position));
            // Right-hand roles given 1 and 2 come out at positions 4 and 5, three further on,
            // while left roles 5 and 6 keep theirs.
            Assert.Equal(new[] { 4, 5 }, info.right.rolelist.Select(r => r.position));
            Assert.Equal(900, info.left.maxhp);
            Assert.Equal(2, info.steplist.Count);
            Assert.Single(info.steplist[0].stepnodelist);
            // The eighth field's pair [1001,300] and the last two fields, 1 and 3, come through as
            // RemoveActionBarList, IsCrit and hurtType.
            Assert.Equal(new List<int> { 1001, 300 }, info.steplist[1].RemoveActionBarList[0]);
            Assert.Equal(new[] { 1, 3 }, new[] { info.steplist[1].IsCrit, info.steplist[1].hurtType });
            Assert.Equal(101, info.battleEnd.win);
            Assert.True(info.OpenGrid);
            // Each comma-separated part of RewardData yields one reward whose ID is its middle
            // number.
            Assert.Equal(new[] { 1000001, 700002 }, info.rewardList.Select(r => r.ID));
            Assert.Equal(650, model.user.Gold);
        }
    }
}
