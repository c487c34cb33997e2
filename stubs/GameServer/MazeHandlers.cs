// Stand-in for the game's server: the maze areas, their events, the battle report and the formation.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        // 9001 (no params): the areas visited; data: [AdvenVO {Id, CId (MazeAPI ID), WinCount, IsNew, EventTime, EventAllTime, EventCount}]
        [Code("9001")]
        JToken Areas(Req q) { return new JArray(q.P["Areas"].Select(Show)); }

        // 9002 (no params): the events found; data: {"List":[AdvenEventVO {Id, CId (AdvenEventAPI ID), AdvenId, Skin, FId,
        // BattleTime, IsNew}],"eventTime":s to the next event (-1 when full: 6 events),"maxEventTime":s,"isExchange":1 after 9007}
        [Code("9002")]
        JToken Events(Req q)
        {
            var events = q.P["Events"];
            var o = new JObject
            {
                ["List"] = new JArray(events.Select(Show)),
                ["eventTime"] = events.Count() >= 6 ? -1 : (int)q.P["EventTime"],
                ["maxEventTime"] = q.P["MaxEventTime"],
                ["isExchange"] = (int?)q.P["_Exchange"] ?? 0
            };
            q.P["_Exchange"] = 0;
            return o;
        }

        // 9003 {id (MazeAPI ID)}: an area's info; data: AdvenInfoVO {AdvenId, Recommend, Difficulty, Players, Products, WinCount, MaterialList [material CId]}
        [Code("9003")]
        JToken AreaInfo(Req q)
        {
            int id = q.Int("id");
            var info = q.P["AreaInfo"][id.ToString()] as JObject;
            if (info == null || Row("MazeAPI", id) == null) throw new Refuse("没有这个区域");
            var o = Show(info);
            o["AdvenId"] = id;
            o["WinCount"] = (int?)Find(q.P["Areas"], id, "CId")?["WinCount"] ?? 0;
            return o;
        }

        // 9007 {id (MazeAPI ID)}: adventure in that area from now on (visited, or the area before won 3 times); data: {"AdvenId":id}
        [Code("9007")]
        JToken GoArea(Req q)
        {
            int id = q.Int("id");
            var maze = Row("MazeAPI", id);
            if (maze == null) throw new Refuse("没有这个区域");
            var area = Find(q.P["Areas"], id, "CId");
            if (area == null)
            {
                var before = Find(q.P["Areas"], id - 1, "CId");
                if (Row("MazeAPI", id - 1) != null && (before == null || (int)before["WinCount"] < 3))
                    throw new Refuse("你必须在" + Row("MazeAPI", id - 1)["Name"] + "击败三组敌人，才能在此冒险");
                ((JArray)q.P["Areas"]).Add(new JObject { ["Id"] = NewId(q), ["CId"] = id, ["WinCount"] = 0, ["IsNew"] = 0, ["EventTime"] = 0, ["EventAllTime"] = q.P["MaxEventTime"], ["EventCount"] = 0 });
            }
            q.U["AdvenId"] = id;
            q.P["_Exchange"] = 1;
            return UserPart(q, "AdvenId");
        }

        JObject Event(Req q)
        {
            var e = Find(q.P["Events"], q.Int("id"));
            if (e == null) throw new Refuse("这个事件已经结束了");
            return e;
        }

        // 9006 {id (event Id)}: an event's details (its _Detail): a fight {MonsterGrid, RoleGrid, BattleTime, Monster {cell: MonsterAPI ID}};
        // an adventurer {Hero: HeroVO, PriceType, PriceValue} or {Msg}; a stranger {Skin2, Name, Capacity, Amity, Status1..3, Thing,
        // GiveId (0 gold, else a material CId), GiveCount, MyCount (what the player has of it)}
        [Code("9006")]
        JToken EventDetail(Req q)
        {
            var e = Event(q);
            var d = e["_Detail"] as JObject;
            if (d == null) throw new Refuse("这个事件没有更多信息");
            var o = Show(d);
            if (d["Monster"] != null) o["BattleTime"] = e["BattleTime"];
            if (d["Hero"] != null) o["Hero"] = Hero(q, d["Hero"]);
            if (d["GiveId"] != null)
                o["MyCount"] = (int)d["GiveId"] == 0 ? (int)q.U["Gold"] : (int?)Find(q.P["Materials"], (int)d["GiveId"], "CId")?["Count"] ?? 0;
            return o;
        }

        // 9004 {id (event Id), operation (stranger: 1 greet, 2 give, 3 decline, 4 ask to be friends)}: take up the event: the
        // result of its _Result[operation or ""] {Msg?, Gold?, Amity?, Cost?, Reward?, Hire?, Keep?}: Cost and the adventurer's price
        // are paid (refused when short), Reward "type|id|count" is given, Hire: its hero joins, the event ends unless Keep;
        // data: {Msg?, Gold?, Amity?, Reward? (the items given, shown by the reward popup), "Hero": the hired HeroVO?, "User": changed counters}
        [Code("9004")]
        JToken TakeEvent(Req q)
        {
            var e = Event(q);
            var r = e["_Result"]?[q["operation"]] as JObject;
            if (r == null) throw new Refuse("现在不能这样做");
            var d = e["_Detail"] as JObject;
            string cost = (string)r["Cost"] ?? "";
            if ((int?)r["Hire"] == 1) cost = Price((int)d["PriceType"], (int)d["PriceValue"]);
            var user = Pay(q, cost, -1);
            foreach (var p in Pay(q, (string)r["Reward"], 1)) user[p.Key] = p.Value;
            var o = new JObject();
            foreach (var k in new[] { "Msg", "Gold", "Amity", "Reward" }) if (r[k] != null) o[k] = r[k];
            if ((int?)r["Hire"] == 1)
            {
                var h = (JObject)d["Hero"].DeepClone();
                h["Id"] = NewId(q);
                ((JArray)q.P["Heroes"]).Add(h);
                o["Hero"] = Hero(q, h);
            }
            if (d != null && r["Amity"] != null && d["Amity"] != null) d["Amity"] = (int)d["Amity"] + (int)r["Amity"];
            int op = q.Int("operation");
            if (d != null && op > 0 && d["Status" + (op == 3 ? 2 : op)] != null) d["Status" + (op == 3 ? 2 : op)] = 1;
            if ((int?)r["Keep"] != 1) e.Remove();
            o["User"] = user;
            return o;
        }

        // 9005 {id (event Id)}: give the event up; it ends; data: {"Id":id}
        [Code("9005")]
        JToken LeaveEvent(Req q)
        {
            Event(q).Remove();
            return new JObject { ["Id"] = q.Int("id") };
        }

        // {heroId: cell} of a formation's "data" param (the client's MiniJSON), checked against the player's heroes
        JObject Cells(Req q)
        {
            JObject sent;
            try { sent = JObject.Parse(q["data"]); } catch (Newtonsoft.Json.JsonException) { throw new Refuse("阵型数据有误"); }
            if (!sent.HasValues) throw new Refuse("选择好勇者再来吧");
            var cells = new JObject();
            foreach (var p in sent.Properties())
            {
                int id, cell = (int)p.Value;
                if (!int.TryParse(p.Name, out id) || Find(q.P["Heroes"], id) == null) throw new Refuse("找不到这个冒险者");
                if (cell < 1 || cell > 12 || cells[cell.ToString()] != null) throw new Refuse("阵型数据有误");
                cells[cell.ToString()] = id;
            }
            return cells;
        }

        // 9008 {id (event Id of a fight), data {heroId: cell}}: the fight; the report is the sample's Battle (its own heroes' icons = their
        // Skin, the end = the event's _End if any); a win (101) ends the event, counts a win in its area and gives RewardData, a loss (102)
        // puts the event on cooldown (BattleTime = LoseTime, no RewardData);
        // data: {"Report":[left [hp, wf, mf, [[id, position, icon, size, camp, action]], opencount], right, step..., [101|102]],
        // "OpenGrid":1, "RewardData":"type|ID|Count,...", "User": changed counters}
        [Code("9008")]
        JToken Fight(Req q)
        {
            var e = Event(q);
            if (e["_Detail"]?["Monster"] == null) throw new Refuse("这里没有可以挑战的怪物");
            Cells(q);
            var report = (JObject)q.P["Battle"].DeepClone();
            foreach (JArray role in report["Report"][0][3])
                if (Find(q.P["Heroes"], (int)role[0]) != null) role[2] = Hero(q, Find(q.P["Heroes"], (int)role[0]))["Skin"];
            var end = report["Report"].Last;
            if (e["_End"] != null) end[0] = e["_End"];
            JObject user = new JObject();
            if ((int)end[0] == 101)
            {
                var area = Find(q.P["Areas"], (int)e["AdvenId"], "CId");
                if (area != null) area["WinCount"] = (int)area["WinCount"] + 1;
                user = Pay(q, (string)report["RewardData"], 1);
                e.Remove();
            }
            else
            {
                e["BattleTime"] = q.P["LoseTime"];
                report.Remove("RewardData");
            }
            report["User"] = user;
            return report;
        }

        JObject Formation(Req q)
        {
            var f = q.P["Formation"];
            var list = new JObject();
            foreach (var p in ((JObject)f["List"]).Properties())
            {
                var h = Find(q.P["Heroes"], (int)p.Value);
                if (h != null) list[p.Name] = Hero(q, h);
            }
            return new JObject { ["RoleGrid"] = f["RoleGrid"], ["List"] = list };
        }

        // 9009 (no params): the saved formation; data: {"RoleGrid": open rows, "List": {cell: HeroVO}}
        [Code("9009")]
        JToken GetFormation(Req q) { return Formation(q); }

        // 9010 {data {heroId: cell}}: save the formation; data: {"RoleGrid","List": {cell: HeroVO}} as 9009
        [Code("9010")]
        JToken SaveFormation(Req q)
        {
            q.P["Formation"]["List"] = Cells(q);
            return Formation(q);
        }
    }
}
