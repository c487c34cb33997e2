// Stand-in for the game's server: the player's heroes, their details, mentoring, retiring and mutation.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        JObject OwnHero(Req q, string key = "id")
        {
            var h = Find(q.P["Heroes"], q.Int(key, int.MinValue));
            if (h == null) throw new Refuse("找不到这个冒险者");
            return h;
        }

        // 4001 {id, skip, take, sortid, skill, power, will, keen, job, gene1, gene2, ismain | matingcd}: id > 0 a friend's
        // heroes (FriendVO Id), else the player's own (the leader, Id -1, first); data: [HeroVO] (EquipmentList included)
        [Code("4001")]
        JToken HeroList(Req q)
        {
            int id = q.Int("id");
            if (id > 0)
            {
                var f = Find(q.P["Friends"], id);
                if (f == null) throw new Refuse("对方已经不是你的好友了");
                return new JArray(Page(f["_Heroes"], q).Select(h => Hero(q, h)));
            }
            return new JArray(Page(q.P["Heroes"], q).Select(h => Hero(q, h, true, Worn(q, (int)h["Id"]))));
        }

        // 4003 {id}: retire a hero: it leaves the heroes and the formation, its items are taken off; data: {"Id":id}
        [Code("4003")]
        JToken Retire(Req q)
        {
            var h = OwnHero(q);
            if ((int)h["Id"] == -1) throw new Refuse("主角不能退役");
            if ((int)h["Status"] != 0) throw new Refuse("任教或转会中的冒险者不能退役");
            foreach (var e in Worn(q, (int)h["Id"]).ToList()) { e["HeroId"] = 0; e["HeroName"] = ""; }
            foreach (var p in ((JObject)q.P["Formation"]["List"]).Properties().Where(p => (int)p.Value == (int)h["Id"]).ToList()) p.Remove();
            h.Remove();
            return new JObject { ["Id"] = q.Int("id") };
        }

        // 4005 {id}: a hero's mentors and disciples; data: {"Mentors":[HeroVO],"Disciples":[HeroVO]}
        [Code("4005")]
        JToken Lineage(Req q)
        {
            var h = AnyHero(q, q.Int("id"));
            return new JObject
            {
                ["Mentors"] = new JArray((h["_Mentors"] ?? new JArray()).Select(m => Hero(q, m))),
                ["Disciples"] = new JArray((h["_Disciples"] ?? new JArray()).Select(m => Hero(q, m)))
            };
        }

        // 4007 {id, value "1"|"0"}: main force on or off; data: the HeroVO
        [Code("4007")]
        JToken MainForce(Req q)
        {
            var h = OwnHero(q);
            h["IsMain"] = q.Int("value") > 0 ? 1 : 0;
            return Hero(q, h);
        }

        // 4008 {t1 "1" pub | "2" market, t2, id (pub: hero Id, market: listing Id)}: the hero's base attributes; data: a HeroVO
        [Code("4008")]
        JToken Look(Req q)
        {
            if (q["t1"] == "2")
            {
                var m = Find(q.P["Market"], q.Int("id"));
                if (m == null || (int)m["PType"] != 0) throw new Refuse("这个冒险者已经不在市场上了");
                return Hero(q, m["Data"], false);
            }
            var h = Find(q.P["Pub"]["List"], q.Int("id"));
            if (h == null) throw new Refuse("这个冒险者已经离开了酒馆");
            return Hero(q, h, false);
        }

        // 4009 {type "1" base | "2" full, id}: a hero's attributes without or with its items; data: a HeroVO
        [Code("4009")]
        JToken Attributes(Req q) { return Hero(q, AnyHero(q, q.Int("id")), q["type"] == "2"); }

        // 4011 (no params): the mutation stones; data: Model_YiZhuan {count (cost), allcount (owned), time}
        [Code("4011")]
        JToken Stones(Req q)
        {
            var y = q.P["YiZhuan"];
            return new JObject { ["count"] = y["count"], ["allcount"] = y["allcount"], ["time"] = y["time"] };
        }

        // 4010 {id}: mutate a hero with count stones; the outcome is the next of the sample's YiZhuan.Results in turn
        // (type 1 skill1 awakened, 2 skill2 replaces skill1, 3 HP +p1 / attack +p2, 4 other; a1..a4 the new colours);
        // data: Model_YiZhuan {count, allcount, time, type, skill1, skill2, p1, p2, a1, a2, a3, a4}
        [Code("4010")]
        JToken Mutate(Req q)
        {
            var h = OwnHero(q);
            var y = (JObject)q.P["YiZhuan"];
            if ((int)y["allcount"] < (int)y["count"]) throw new Refuse("异转之石不足");
            if ((int)h["Id"] != -1 && (int)h["Status"] > 0) throw new Refuse("任教或转会中的冒险者不能异转");
            var results = (JArray)y["Results"];
            var r = (JObject)results[(int)y["done"] % results.Count];
            y["done"] = (int)y["done"] + 1;
            y["allcount"] = (int)y["allcount"] - (int)y["count"];
            for (int i = 1; i <= 4; i++) h["Color" + i] = r["a" + i];
            if ((int)r["type"] == 2)
                h["Skill"] = ((string)h["Skill"]).Replace(r["skill1"].ToString(), r["skill2"].ToString());
            if ((int)r["type"] == 3)
            {
                h["BHP"] = (int)h["BHP"] + (int)r["p1"];
                h["BATK"] = (int)h["BATK"] + (int)r["p2"];
            }
            var o = (JObject)Stones(q);
            foreach (var p in r) o[p.Key] = p.Value;
            return o;
        }

        // 4101 {id, type (1 diamonds, 2 gold), price}: the hero becomes a mentor for that fee (Status 1); data: the HeroVO
        [Code("4101")]
        JToken BecomeMentor(Req q)
        {
            var h = OwnHero(q);
            if ((int)h["Id"] == -1) throw new Refuse("主角不能担任导师");
            if ((int)h["Status"] != 0) throw new Refuse("这个冒险者正在任教或转会中");
            if (q.Int("price") <= 0) throw new Refuse("请输入价格");
            h["Status"] = 1; h["PriceType"] = q.Int("type") == 1 ? 1 : 2; h["PriceValue"] = q.Int("price");
            return Hero(q, h);
        }

        // 4102 {id}: stop mentoring (Status 0); data: the HeroVO
        [Code("4102")]
        JToken StopMentor(Req q)
        {
            var h = OwnHero(q);
            if ((int)h["Status"] != 1) throw new Refuse("这个冒险者没有在任教");
            h["Status"] = 0; h["PriceType"] = 0; h["PriceValue"] = 0;
            return Hero(q, h);
        }
    }
}
