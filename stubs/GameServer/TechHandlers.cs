// Stand-in for the game's server: the tech tree and the leader skills.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        JObject Science(Req q) { return (JObject)q.P["Science"]; }

        int MaxLv(int type) { return rows["ScienceAPI"].Values.Where(r => (int)r["Type"] == type).Select(r => (int)r["LV"]).DefaultIfEmpty(0).Max(); }

        JObject TechRow(int type, int lv) { return rows["ScienceAPI"].Values.FirstOrDefault(r => (int)r["Type"] == type && (int)r["LV"] == lv); }

        int NodeLv(JObject sci, int type) { return sci["TechList"].Where(n => (int)n[0] == type).Select(n => (int)n[1]).FirstOrDefault(); }

        // the nodes' states from their levels and the tables: research nodes (first 9) 1 can level, 2 max, 3 locked
        // (NeedID's node below its LV), 4 no points; tree nodes 2 learned, 1 points invested (all nodes' levels, as the
        // page's bar counts them) >= NeedPoint, 3 locked;
        // leader skills [id, type] 1 not learned → 2 when the research reaches PowerLV/WillLV/KeenLV (NewSkill 1), 3 set
        void TechStates(Req q)
        {
            var sci = Science(q);
            var nodes = (JArray)sci["TechList"];
            int used = nodes.Sum(n => (int)n[1]);
            for (int i = 0; i < nodes.Count; i++)
            {
                int type = (int)nodes[i][0], lv = (int)nodes[i][1];
                var first = TechRow(type, 1);
                if (i >= 9) { nodes[i][2] = lv >= 1 ? 2 : used >= (int)first["NeedPoint"] ? 1 : 3; continue; }
                var need = Row("ScienceAPI", (int)first["NeedID"]);
                bool open = need == null || NodeLv(sci, (int)need["Type"]) >= (int)need["LV"];
                nodes[i][2] = lv >= MaxLv(type) ? 2 : !open ? 3 : (int)sci["Srp"] > 0 ? 1 : 4;
            }
            sci["UseSrp"] = used;
            foreach (JArray s in sci["LeadSkill"])
            {
                var api = Row("SkillAPI", (int)s[0]);
                if ((int)s[1] == 1 && NodeLv(sci, 1) >= (int)api["PowerLV"] && NodeLv(sci, 2) >= (int)api["WillLV"] && NodeLv(sci, 3) >= (int)api["KeenLV"])
                {
                    s[1] = 2;
                    sci["NewSkill"] = 1;
                }
            }
            q.U["Srp"] = sci["Srp"];
        }

        JObject ScienceVO(Req q, JObject user = null)
        {
            TechStates(q);
            var o = Show(Science(q));
            if (user != null) o["User"] = user;
            return o;
        }

        // 1107 (no params, also 1105): the tech screen; data: ScienceVO {Srp, Gold, Iron (the research prices), UseSrp, NewSkill,
        // TechList [[id (ScienceAPI Type), lv, type]] (9 research nodes, then 7 tree nodes), LeadSkill [[skill id, type]]}
        [Code("1107")]
        [Code("1105")]
        JToken Tech(Req q) { return ScienceVO(q); }

        // 1101 {type "1" gold | "2" iron}: research one point at the price Gold or Iron; data: the ScienceVO, "User": counters
        [Code("1101")]
        JToken Research(Req q)
        {
            var sci = Science(q);
            if ((int)sci["Gold"] == 0 && (int)sci["Iron"] == 0) throw new Refuse("科技点数已满不能继续研发");
            var user = Pay(q, q["type"] == "2" ? "1|" + Iron + "|" + (int)sci["Iron"] : "1|" + Gold + "|" + (int)sci["Gold"], -1);
            sci["Srp"] = (int)sci["Srp"] + 1;
            user["Srp"] = sci["Srp"];
            return ScienceVO(q, user);
        }

        // 1102 {type (a node's id)}: level a research node or learn a tree node, for one point; data: the ScienceVO
        [Code("1102")]
        JToken TechLevel(Req q)
        {
            TechStates(q);
            var sci = Science(q);
            var node = sci["TechList"].FirstOrDefault(n => (int)n[0] == q.Int("type"));
            if (node == null) throw new Refuse("没有这项科技");
            int state = (int)node[2];
            if (state == 2) throw new Refuse("这项科技已经满级了");
            if (state == 3) throw new Refuse("这项科技还没有解锁");
            if ((int)sci["Srp"] <= 0) throw new Refuse("科研点数不足");
            sci["Srp"] = (int)sci["Srp"] - 1;
            node[1] = (int)node[1] + 1;
            return ScienceVO(q);
        }

        // 1103 (no params): reset the research points for 50 diamonds: the research nodes go back to 0 and their points return;
        // data: the ScienceVO, "User":{"Diam","Srp"}
        [Code("1103")]
        JToken TechReset(Req q)
        {
            var sci = Science(q);
            var user = Pay(q, "1|" + Diam + "|50", -1);
            foreach (var n in sci["TechList"].Take(9)) { sci["Srp"] = (int)sci["Srp"] + (int)n[1]; n[1] = 0; }
            user["Srp"] = sci["Srp"];
            return ScienceVO(q, user);
        }

        // 1104 {data: "id|id|..." (at most 5)}: the leader skills set (type 3, in that order first), the other learned ones back to 2; data: the ScienceVO
        [Code("1104")]
        JToken LeaderSkills(Req q)
        {
            var ids = q["data"].Split('|').Where(s => s != "").Select(int.Parse).ToList();
            if (ids.Count > 5) throw new Refuse("主角技能已达到上限");
            var skills = Science(q)["LeadSkill"];
            if (ids.Any(id => !skills.Any(s => (int)s[0] == id && (int)s[1] >= 2))) throw new Refuse("这个技能还没有习得");
            foreach (JArray s in skills) if ((int)s[1] >= 2) s[1] = ids.Contains((int)s[0]) ? 3 : 2;
            Science(q)["LeadSkill"] = new JArray(skills.OrderBy(s => (int)s[1] == 3 ? ids.IndexOf((int)s[0]) : ids.Count).ToList());
            return ScienceVO(q);
        }

        // 1106 (no params): the leader-skill page is seen (NewSkill 0); data: the ScienceVO
        [Code("1106")]
        JToken LeaderSkillPage(Req q)
        {
            TechStates(q);
            Science(q)["NewSkill"] = 0;
            return ScienceVO(q);
        }
    }
}
