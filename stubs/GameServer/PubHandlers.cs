// Stand-in for the game's server: the pub, the market and training.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        const int Gold = 1000001, Diam = 1000002;

        /// <summary>A price as an item string: type 1 diamonds, otherwise gold.</summary>
        static string Price(int type, int value) { return "1|" + (type == 1 ? Diam : Gold) + "|" + value; }

        static bool GoldPage(JToken h) { return (int)h["Time"] / 3600 > 48 || (int)h["Id"] < 0; }

        // 3001 {skip, take, type (1 diamond page, 2 gold page: Time/3600 > 48 or Id < 0), sortid, skill, power, will, keen, job}:
        // data: {"List":[HeroVO with Time, DropTime, Diam, Gold],"pubTime":s,"pubFreeTime":s}
        [Code("3001")]
        JToken Pub(Req q)
        {
            var pub = q.P["Pub"];
            var list = pub["List"].Where(h => GoldPage(h) == (q.Int("type", 1) == 2));
            return new JObject { ["List"] = new JArray(Page(list, q).Select(h => Hero(q, h))), ["pubTime"] = pub["pubTime"], ["pubFreeTime"] = pub["pubFreeTime"] };
        }

        // 3002 {id}: buy a pub hero for its Diam (diamond page) or Gold (gold page); data: {"_3002Msg":1 sold to someone else |
        // 2 diamonds short | 3 gold short | 4 bought, "Hero": the new HeroVO (4), "User": changed counters (4)}
        [Code("3002")]
        JToken PubBuy(Req q)
        {
            var h = Find(q.P["Pub"]["List"], q.Int("id"));
            if (h == null || (int?)h["_Sold"] == 1)
            {
                h?.Remove();
                return new JObject { ["_3002Msg"] = 1 };
            }
            bool gold = GoldPage(h);
            if (gold ? (int)q.U["Gold"] < (int)h["Gold"] : (int)q.U["Diam"] < (int)h["Diam"]) return new JObject { ["_3002Msg"] = gold ? 3 : 2 };
            var user = Pay(q, Price(gold ? 2 : 1, (int)(gold ? h["Gold"] : h["Diam"])), -1);
            h.Remove();
            h["Id"] = NewId(q);
            ((JArray)q.P["Heroes"]).Add(h);
            return new JObject { ["_3002Msg"] = 4, ["Hero"] = Hero(q, h), ["User"] = user };
        }

        // 3003 (no params): the free recruit, when pubFreeTime is 0: a copy of the sample's Pub.FreeHero joins;
        // data: {"Hero": the new HeroVO, "pubFreeTime": s}
        [Code("3003")]
        JToken FreeRecruit(Req q)
        {
            var pub = q.P["Pub"];
            if ((int)pub["pubFreeTime"] > 0) throw new Refuse("免费招募的时间还没到");
            var h = (JObject)pub["FreeHero"].DeepClone();
            h["Id"] = NewId(q);
            ((JArray)q.P["Heroes"]).Add(h);
            pub["pubFreeTime"] = pub["FreeTime"];
            return new JObject { ["Hero"] = Hero(q, h), ["pubFreeTime"] = pub["pubFreeTime"] };
        }

        // 4103 {skip, take, sortid, skill, power, will, keen, job, pricetype}: heroes for hire as tutors;
        // data: [TrainHeroVO {Id, Type (1 diamonds, 2 gold), Price, PType 0, Data: HeroVO}]
        [Code("4103")]
        JToken Tutors(Req q) { return new JArray(Page(q.P["Tutors"], q).Select(t => Listing(q, t))); }

        JObject Listing(Req q, JToken t)
        {
            var o = Show(t);
            o["Data"] = (int)t["PType"] == 0 ? Hero(q, t["Data"]) : Show(t["Data"]);
            return o;
        }

        // the three tutors of id1..id3: an own hero's Id (the leader, -1, is never a tutor), or "-" + a hired tutor's listing Id
        List<JObject> TutorsOf(Req q, out int gold, out int diam)
        {
            var ids = new[] { q["id1"], q["id2"], q["id3"] };
            if (ids.Distinct().Count() != 3) throw new Refuse("请选择三位不同的导师");
            gold = (int)q.P["Train"]["TrainGold"];
            diam = (int)q.P["Train"]["TrainDiam"];
            var list = new List<JObject>();
            foreach (var s in ids)
            {
                int id;
                if (!int.TryParse(s, out id)) throw new Refuse("导师选择有误");
                if (id < 0)
                {
                    var t = Find(q.P["Tutors"], -id);
                    if (t == null) throw new Refuse("这位导师已经不再任教了");
                    if ((int)t["Type"] == 1) diam += (int)t["Price"]; else gold += (int)t["Price"];
                    list.Add((JObject)t["Data"]);
                    continue;
                }
                var h = Find(q.P["Heroes"], id);
                if (h == null) throw new Refuse("找不到这个冒险者");
                if ((int)h["MatingTime"] > 0) throw new Refuse("导师还在任教CD中");
                list.Add(h);
            }
            return list;
        }

        // 4004 {id1, id2, id3}: the cost of training (the sample's Train cost plus the hired tutors' fees);
        // data: {"TrainGold":n,"TrainDiam":n}
        [Code("4004")]
        JToken TrainCost(Req q)
        {
            int gold, diam;
            TutorsOf(q, out gold, out diam);
            return new JObject { ["TrainGold"] = gold, ["TrainDiam"] = diam };
        }

        // 4002 {id1, id2, id3, type (2 gold, 1 diamonds)}: train; the new hero is the first tutor's kind, one generation on,
        // with the tutors' skills; own tutors go on cooldown (MatingTime = MatingTimeAll); data: the new HeroVO, "User": counters
        [Code("4002")]
        JToken Train(Req q)
        {
            int gold, diam;
            var tutors = TutorsOf(q, out gold, out diam);
            var user = Pay(q, q["type"] == "1" ? Price(1, diam) : Price(2, gold), -1);
            var h = (JObject)tutors[0].DeepClone();
            foreach (var k in h.Properties().Where(p => p.Name.StartsWith("_")).ToList()) k.Remove();
            var skills = tutors.SelectMany(t => JArray.Parse((string)t["Skill"] ?? "[]").Select(s => (int)s)).Distinct().Take(4);
            h["Id"] = NewId(q); h["Name"] = Row("HeroProfessionAPI", (int)h["CId"])?["Name"] ?? h["Name"]; h["Gene"] = tutors.Max(t => (int?)t["Gene"] ?? 1) + 1; h["Skill"] = new JArray(skills).ToString(Newtonsoft.Json.Formatting.None);
            h["Status"] = 0; h["IsMain"] = 0; h["MatingTime"] = 0; h["PriceType"] = 0; h["PriceValue"] = 0; h["MarketId"] = 0;
            h["_Mentors"] = new JArray(tutors.Select(t => Show(t)));
            foreach (var t in tutors.Where(t => t.Parent == q.P["Heroes"]))
            {
                t["MatingTime"] = t["MatingTimeAll"];
                ((JArray)(t["_Disciples"] ?? (t["_Disciples"] = new JArray()))).Add(Show(h));
            }
            ((JArray)q.P["Heroes"]).Add(h);
            var o = Hero(q, h);
            o["User"] = user;
            return o;
        }

        // 5003 {ptype "0" heroes | "1" equipment, skip, take, sortid, skill, power, will, keen, job | elv, etype, pricetype}:
        // data: [TrainHeroVO {Id, Type (1 diamonds, 2 gold), Price, PType, Data: HeroVO or EquipmentVO}]
        [Code("5003")]
        JToken Market(Req q)
        {
            return new JArray(Page(q.P["Market"].Where(m => (int)m["PType"] == q.Int("ptype")), q).Select(m => Listing(q, m)));
        }

        // 5004 {id (listing Id)}: buy from the market (a friend's hero on sale has MarketId = the listing Id);
        // data: the TrainHeroVO bought, Data = the hero or item as the player's own, "User": changed counters
        [Code("5004")]
        JToken MarketBuy(Req q)
        {
            var m = Find(q.P["Market"], q.Int("id"));
            if (m == null) throw new Refuse("已经被别人买走了");
            if ((int)q.U["PayCount"] <= 0) throw new Refuse("你今天的购买次数已经用完了");
            var user = Pay(q, Price((int)m["Type"], (int)m["Price"]), -1);
            m.Remove();
            var d = (JObject)m["Data"];
            d["Id"] = NewId(q); d["Status"] = 0;
            if ((int)m["PType"] == 0)
            {
                d["MarketId"] = 0; d["PriceType"] = 0; d["PriceValue"] = 0;
                ((JArray)q.P["Heroes"]).Add(d);
                foreach (var f in q.P["Friends"]) f["_Heroes"].Where(h => (int?)h["MarketId"] == (int)m["Id"]).ToList().ForEach(h => h.Remove());
            }
            else
            {
                d["HeroId"] = 0; d["HeroName"] = "";
                ((JArray)q.P["Equipment"]).Add(d);
            }
            var o = Listing(q, m);
            o["Data"] = (int)m["PType"] == 0 ? Hero(q, d) : Show(d);
            o["User"] = user;
            return o;
        }

        // 5001 {id, type (1 diamonds, 2 gold), ptype "0" hero | "1" item, price}: put it on sale (Status 2);
        // data: the HeroVO (PriceType, PriceValue) or the EquipmentVO
        [Code("5001")]
        JToken Sell(Req q)
        {
            if (q.Int("price") <= 0) throw new Refuse("请输入价格");
            if (q["ptype"] == "1")
            {
                var e = OwnItem(q);
                if ((int)e["Status"] != 0) throw new Refuse("这件装备已经在出售中了");
                if ((int)e["HeroId"] != 0) throw new Refuse("请先卸下这件装备");
                e["Status"] = 2;
                return Show(e);
            }
            var h = OwnHero(q);
            if ((int)h["Id"] == -1) throw new Refuse("主角不能出售");
            if ((int)h["Status"] != 0) throw new Refuse("这个冒险者正在任教或转会中");
            h["Status"] = 2; h["PriceType"] = q.Int("type") == 1 ? 1 : 2; h["PriceValue"] = q.Int("price");
            return Hero(q, h);
        }

        // 5002 {id, ptype "0" hero | "1" item}: take it off sale (Status 0); data: the HeroVO or the EquipmentVO
        [Code("5002")]
        JToken CancelSale(Req q)
        {
            var o = q["ptype"] == "1" ? OwnItem(q) : OwnHero(q);
            if ((int)o["Status"] != 2) throw new Refuse("没有在出售中");
            o["Status"] = 0;
            if (q["ptype"] == "1") return Show(o);
            o["PriceType"] = 0; o["PriceValue"] = 0;
            return Hero(q, o);
        }
    }
}
