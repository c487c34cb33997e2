// Stand-in for the game's server: start-up, the role, the player's counters, the tutorial step.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        // 100000001 (no params): the config tables {"Version":1,"Tables":[{"Key","Id","Api","Rows"}]} of data/config.json
        [Code("100000001")]
        JToken ConfigTables(Req q) { return config; }

        // 100000002 (no params): {"PtId":1,"ResUrl":"<this server's address>"}
        [Code("100000002")]
        JToken Platform(Req q) { return new JObject { ["PtId"] = 1, ["ResUrl"] = Url }; }

        // t=5 Create {uid, username, head, face, helmet, body (LeaderSkinAPI ID), leg (LeaderSkinAPI ID), gender}:
        // keeps UserName, Gender and Skin "200001|head|face|helmet|Body|Leg|..." (the rest of the sample's skin); data: the UserVO
        [Code("5")]
        JToken Create(Req q)
        {
            string name = q["username"].Trim();
            if (name == "") throw new Refuse("请输入角色名");
            if ((string)q.U["UserName"] != "") throw new Refuse("你已经创建过角色了");
            if (name.Length > 12) throw new Refuse("角色名太长了");
            if (accounts.Values.Any(a => (string)a.P["User"]["UserName"] == name) || q.P["Friends"].Any(f => (string)f["UserName"] == name))
                throw new Refuse("这个名字已经被别人用了，换一个吧");
            var body = Row("LeaderSkinAPI", q.Int("body"));
            var leg = Row("LeaderSkinAPI", q.Int("leg"));
            if (body == null || leg == null || q["head"] == "" || q["face"] == "" || q["helmet"] == "") throw new Refuse("外观数据有误");
            var skin = ((string)q.U["Skin"]).Split('|');
            skin[1] = q["head"]; skin[2] = q["face"]; skin[3] = q["helmet"]; skin[4] = (string)body["Body"]; skin[5] = (string)leg["Leg"];
            q.U["UserName"] = name;
            q.U["Gender"] = q.Int("gender") == 2 ? 2 : 1;
            q.U["Skin"] = string.Join("|", skin);
            return UserVO(q);
        }

        JObject UserVO(Req q)
        {
            var u = Show(q.U);
            u["NewMail"] = q.P["Messages"].Any(m => (int?)m["_New"] == 1) ? 1 : 0;
            return u;
        }

        // 9999 (no params): the session check; data: the UserVO of the session's player (+ NewMail 0/1: unread messages)
        [Code("9999")]
        JToken Validate(Req q) { return UserVO(q); }

        // 1001 (no params): the UserVO {UserName, Gold, Skin, Gender, getGold, Capacity, PerMinuteDrop, Srp, Shovel, Debris,
        // Diam, Wallet, PayCount, Iron, AdvenId, NewValue} (+ NewMail 0/1)
        [Code("1001")]
        JToken User(Req q) { return UserVO(q); }

        // 1002 (no params): the purse; each poll (every 5 s) adds PerMinuteDrop/12, up to (int)(Capacity*1.6)*1000; data: {"Wallet":n}
        [Code("1002")]
        JToken Purse(Req q)
        {
            int max = (int)((int)q.U["Capacity"] * 1.6) * 1000;
            q.U["Wallet"] = System.Math.Min(max, (int)q.U["Wallet"] + (int)q.U["PerMinuteDrop"] / 12);
            return UserPart(q, "Wallet");
        }

        // 1003 (no params): collect the purse; data: {"getGold":collected,"Wallet":0} (the client adds getGold to its Gold as the coins fly in)
        [Code("1003")]
        JToken Collect(Req q)
        {
            int got = (int)q.U["Wallet"];
            q.U["getGold"] = got;
            q.U["Gold"] = (int)q.U["Gold"] + got;
            q.U["Wallet"] = 0;
            return UserPart(q, "getGold", "Wallet");
        }

        // 1004 {id}: claim a message's reward (its _Reward "type|id|count"); data: the MsgCenterVO with IsGet 1, "User": changed counters
        [Code("1004")]
        JToken ClaimMessage(Req q)
        {
            var m = Find(q.P["Messages"], q.Int("id"));
            if (m == null || m["_Reward"] == null) throw new Refuse("这条消息没有可以领取的奖励");
            if ((int)m["IsGet"] == 1) throw new Refuse("奖励已经领取过了");
            m["IsGet"] = 1;
            var o = Show(m);
            o["User"] = Pay(q, (string)m["_Reward"], 1);
            return o;
        }

        // 1005 {value}: the tutorial step reached; data: {"NewValue":n}
        [Code("1005")]
        JToken TutorialStep(Req q)
        {
            q.U["NewValue"] = q.Int("value");
            return UserPart(q, "NewValue");
        }

        // 1202 (no params): the skill test panel; data: [SkillAPI ID, ...]
        [Code("1202")]
        JToken SkillIds(Req q) { return new JArray(rows["SkillAPI"].Keys); }

        // 1201 {id}: try one skill in the test panel; data: the SkillAPI row
        [Code("1201")]
        JToken TrySkill(Req q)
        {
            var s = Row("SkillAPI", q.Int("id"));
            if (s == null) throw new Refuse("没有这个技能");
            return s;
        }
    }
}
