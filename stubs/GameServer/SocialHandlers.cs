// Stand-in for the game's server: messages and friends.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        // 2003 {skip, take}: the message centre, newest first; marks them read; data: [MsgCenterVO {Id, Type, Data1..Data4, IsGet, Skin}]
        [Code("2003")]
        JToken Messages(Req q)
        {
            var list = q.P["Messages"].Children<JObject>().Reverse().ToList();
            foreach (var m in list) m["_New"] = 0;
            return new JArray(Page(list, q).Select(Show));
        }

        JObject TakeMessage(Req q, int type)
        {
            var m = Find(q.P["Messages"], q.Int("id"));
            if (m == null || (int)m["Type"] != type) throw new Refuse("这条消息已经处理过了");
            m.Remove();
            return m;
        }

        // 2005 {id}: accept a team invite (message Type 1); the message goes; data: {"Id":message id}
        [Code("2005")]
        JToken AcceptTeam(Req q) { TakeMessage(q, 1); return new JObject { ["Id"] = q.Int("id") }; }

        // 2006 {id}: refuse a team invite (message Type 1); the message goes; data: {"Id":message id}
        [Code("2006")]
        JToken RefuseTeam(Req q) { TakeMessage(q, 1); return new JObject { ["Id"] = q.Int("id") }; }

        // 2002 {name}: invite a friend to the team; data: {"UserName":name}
        [Code("2002")]
        JToken InviteTeam(Req q)
        {
            if (!q.P["Friends"].Any(f => (string)f["UserName"] == q["name"])) throw new Refuse("好友列表里没有这个人");
            return new JObject { ["UserName"] = q["name"] };
        }

        // 6002 {id}: accept a friend request (message Type 5, Data1 the name, Skin); the sender joins the friends;
        // the message goes; data: {"Id":message id}
        [Code("6002")]
        JToken AcceptFriend(Req q)
        {
            var m = TakeMessage(q, 5);
            var f = m["_Friend"] as JObject ?? new JObject { ["UserName"] = m["Data1"], ["Skin"] = m["Skin"], ["Point"] = 0, ["IsOnline"] = 0, ["Capacity"] = 0 };
            f["Id"] = NewId(q);
            if (f["_Heroes"] == null) f["_Heroes"] = new JArray();
            ((JArray)q.P["Friends"]).Add(f);
            return new JObject { ["Id"] = q.Int("id") };
        }

        // 6004 {id}: refuse a friend request (message Type 5); the message goes; data: {"Id":message id}
        [Code("6004")]
        JToken RefuseFriend(Req q) { TakeMessage(q, 5); return new JObject { ["Id"] = q.Int("id") }; }

        // 6001 {name}: ask someone to be a friend (kept in the player's state); data: {"UserName":name}
        [Code("6001")]
        JToken AskFriend(Req q)
        {
            string name = q["name"].Trim();
            if (name == "") throw new Refuse("请输入好友名字");
            if (name == (string)q.U["UserName"]) throw new Refuse("不能添加自己为好友");
            if (q.P["Friends"].Any(f => (string)f["UserName"] == name)) throw new Refuse("对方已经是你的好友了");
            var asked = (JArray)(q.P["FriendAsked"] ?? (q.P["FriendAsked"] = new JArray()));
            if (!asked.Any(a => (string)a == name)) asked.Add(name);
            return new JObject { ["UserName"] = name };
        }

        // 6003 {skip, take}: the friends; data: [FriendVO {Id, UserName, Point, IsOnline, Capacity, Skin}]
        [Code("6003")]
        JToken Friends(Req q) { return new JArray(Page(q.P["Friends"], q).Select(Show)); }
    }
}
