// Stand-in for the game's server: the warehouse, equipment on heroes and the smithy.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        const int Iron = 1000003;

        JObject OwnItem(Req q, string key = "id")
        {
            var e = Find(q.P["Equipment"], q.Int(key, int.MinValue));
            if (e == null) throw new Refuse("找不到这件装备");
            return e;
        }

        // 8001 {type: 1 weapons, 2 armour, 3 shoes (WarehouseType), 4 materials}: the warehouse tab; clears its "new" mark;
        // data: {"Mark":[tabs with new items],"List":[EquipmentVO | MaterialVO {Id, CId, Count}],"User":{"Shovel","Iron","Debris"}}
        [Code("8001")]
        JToken Warehouse(Req q)
        {
            int type = q.Int("type", 4);
            var mark = (JArray)q.P["Mark"];
            mark.Where(m => (int)m == type).ToList().ForEach(m => m.Remove());
            var list = type == 4 ? q.P["Materials"].Select(Show) : q.P["Equipment"].Where(e => (int)e["WarehouseType"] == type).Select(Show);
            return new JObject { ["Mark"] = mark.DeepClone(), ["List"] = new JArray(list), ["User"] = UserPart(q, "Shovel", "Iron", "Debris") };
        }

        // 4006 {hid, eid}: the hero as it would be with that item in its slot; data: a HeroVO (previewHero)
        [Code("4006")]
        JToken Preview(Req q)
        {
            var h = OwnHero(q, "hid");
            var e = OwnItem(q, "eid");
            var items = Worn(q, (int)h["Id"]).Where(w => (int)w["WarehouseType"] != (int)e["WarehouseType"]).Concat(new[] { e });
            return Hero(q, h, true, items);
        }

        // 8002 {hid, eid}: equip the item (taking the slot's item off, and the item off another hero), or take it off
        // when this hero wears it; data: the HeroVO with its EquipmentList
        [Code("8002")]
        JToken Equip(Req q)
        {
            var h = OwnHero(q, "hid");
            var e = OwnItem(q, "eid");
            if ((int)h["Status"] == 2) throw new Refuse("转会中的英雄不能分发装备");
            if ((int)e["Status"] == 2) throw new Refuse("出售中的装备不能装备");
            if ((int)e["HeroId"] == (int)h["Id"]) { e["HeroId"] = 0; e["HeroName"] = ""; return Hero(q, h); }
            foreach (var w in Worn(q, (int)h["Id"]).Where(w => (int)w["WarehouseType"] == (int)e["WarehouseType"]).ToList()) { w["HeroId"] = 0; w["HeroName"] = ""; }
            e["HeroId"] = h["Id"];
            e["HeroName"] = Hero(q, h)["Name"];
            return Hero(q, h);
        }

        // 8003 {id}: decompose an item into debris (the sample's DecomposeYield by Color); data: {"Id":id,"User":{"Debris"}}
        [Code("8003")]
        JToken Decompose(Req q)
        {
            var e = OwnItem(q);
            if ((int)e["HeroId"] != 0) throw new Refuse("请先卸下这件装备");
            if ((int)e["Status"] == 2) throw new Refuse("出售中的装备不能分解");
            e.Remove();
            var user = Pay(q, "1|1000005|" + (int)q.P["DecomposeYield"][(int)e["Color"]], 1);
            return new JObject { ["Id"] = e["Id"], ["User"] = user };
        }

        // 8004 {id}: repair an item for its RepairDebris; data: the EquipmentVO (Durable 50), "User":{"Debris"}
        [Code("8004")]
        JToken Repair(Req q)
        {
            var e = OwnItem(q);
            if ((int)e["Durable"] >= 50) throw new Refuse("这件装备不需要修理");
            if ((int)q.U["Debris"] < (int)e["RepairDebris"]) throw new Refuse("碎片不足无法修理");
            var user = Pay(q, "1|1000005|" + (int)e["RepairDebris"], -1);
            e["Durable"] = 50;
            var o = Show(e);
            o["User"] = user;
            return o;
        }

        // a scroll's cost: its NeedMaterial {"materialCId": count} and the EquipmentAPI row's Iron
        string ScrollCost(JToken s)
        {
            var items = ((JObject)s["NeedMaterial"]).Properties().Select(p => "2|" + p.Name + "|" + (int)p.Value).ToList();
            items.Add("1|" + Iron + "|" + (int)Row("EquipmentAPI", (int)s["ID"])["Iron"]);
            return string.Join(",", items);
        }

        bool CanPay(Req q, string cost)
        {
            try { Pay(q, cost, -1, true); return true; }
            catch (Refuse) { return false; }
        }

        // 7001 (no params): the forging scrolls; data: {"List":[ForgescrollVO {ID (EquipmentAPI ID), CanForge 0|1,
        // NeedMaterial {"materialCId": count}}],"User":{"Iron"}}
        [Code("7001")]
        JToken Scrolls(Req q)
        {
            var list = q.P["Scrolls"].Select(s => { var o = Show(s); o["CanForge"] = CanPay(q, ScrollCost(s)) ? 1 : 0; return o; });
            return new JObject { ["List"] = new JArray(list), ["User"] = UserPart(q, "Iron") };
        }

        // 7002 {Id (scroll ID)}: forge: the materials and iron are spent, the item of the scroll's _Result joins the warehouse
        // (its tab marked new); data: the EquipmentVO forged (ForgeEquip), "User":{"Iron"}
        [Code("7002")]
        JToken Forge(Req q)
        {
            var s = Find(q.P["Scrolls"], q.Int("Id"), "ID");
            if (s == null) throw new Refuse("没有这张图纸");
            if (!CanPay(q, ScrollCost(s))) throw new Refuse("材料不足，无法锻造");
            var user = Pay(q, ScrollCost(s), -1);
            var e = (JObject)s["_Result"].DeepClone();
            var api = Row("EquipmentAPI", (int)s["ID"]);
            e["Id"] = NewId(q); e["CId"] = s["ID"]; e["Name"] = api["Name"];
            e["Durable"] = 50; e["Status"] = 0; e["HeroId"] = 0; e["HeroName"] = "";
            ((JArray)q.P["Equipment"]).Add(e);
            if (!q.P["Mark"].Any(m => (int)m == (int)e["WarehouseType"])) ((JArray)q.P["Mark"]).Add(e["WarehouseType"]);
            var o = Show(e);
            o["User"] = user;
            return o;
        }
    }
}
