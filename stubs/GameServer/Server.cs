// Stand-in for the game's server: the loopback listener, the answer envelope, sessions, the config and skeleton files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>One request as it reached the server: code t, form fields, cookie.</summary>
    public class Received
    {
        public string T;
        public Dictionary<string, string> Form;
        public string Cookie;
        public string this[string key] { get { string v; return Form.TryGetValue(key, out v) ? v : null; } }
    }

    /// <summary>A refusal: answered as ret 1 with this msg.</summary>
    public class Refuse : Exception { public Refuse(string msg) : base(msg) { } }

    /// <summary>Marks a handler with the request code it answers.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    class CodeAttribute : Attribute { public string T; public CodeAttribute(string t) { T = t; } }

    /// <summary>One account: uid, its session id and its player state (a copy of data/player.json).</summary>
    public class Account { public string Uid, Sid; public JObject P; }

    /// <summary>A request being answered: its fields and the account of its session.</summary>
    class Req
    {
        public Received R;
        public Account A;
        public JObject P { get { return A.P; } }
        public JObject U { get { return (JObject)A.P["User"]; } }
        public string this[string key] { get { return R[key] ?? ""; } }
        public int Int(string key, int def = 0) { int v; return int.TryParse(this[key], out v) ? v : def; }
    }

    public partial class Server
    {
        HttpListener listener;
        Thread thread;
        readonly object gate = new object();
        readonly List<Received> received = new List<Received>();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, Func<Req, JToken>> handlers = new Dictionary<string, Func<Req, JToken>>();
        readonly Dictionary<string, Dictionary<int, JObject>> rows = new Dictionary<string, Dictionary<int, JObject>>();
        JObject config, template;
        string dataDir;
        int guests;

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>dataDir: the folder of config.json and player.json (default: data/ beside the assembly).</summary>
        public Server(string dataDir = null)
        {
            this.dataDir = dataDir ?? Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "data");
            config = JObject.Parse(File.ReadAllText(Path.Combine(this.dataDir, "config.json")));
            template = JObject.Parse(File.ReadAllText(Path.Combine(this.dataDir, "player.json")));
            // every hero of the sample (an object with Skill and Color1) gets the HeroVO defaults it lacks
            foreach (var h in template.Descendants().OfType<JObject>().Where(o => o["Skill"] != null && o["Color1"] != null).ToList())
                foreach (var d in (JObject)template["HeroDefaults"]) if (h[d.Key] == null) h[d.Key] = d.Value.DeepClone();
            foreach (JObject table in config["Tables"])
                rows[(string)table["Api"]] = table["Rows"].Cast<JObject>().ToDictionary(r => (int)r["ID"]);
            AddReturningPlayer("demo", "演示勇者");
            foreach (var m in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
                foreach (CodeAttribute c in m.GetCustomAttributes(typeof(CodeAttribute), false))
                    handlers[c.T] = (Func<Req, JToken>)m.CreateDelegate(typeof(Func<Req, JToken>), this);
        }

        /// <summary>Starts listening on 127.0.0.1:port (0 = a free port).</summary>
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        /// <summary>The requests received so far, oldest first.</summary>
        public List<Received> Requests { get { lock (received) return received.ToList(); } }

        /// <summary>
        /// Adds an account whose role is made and whose tutorial is done, as a returning player's
        /// (the sample's "demo" account is one): name and gender from the arguments, the rest from the sample.
        /// </summary>
        public void AddReturningPlayer(string uid, string userName)
        {
            lock (gate)
            {
                var p = (JObject)template.DeepClone();
                p["User"]["UserName"] = userName;
                p["User"]["NewValue"] = 0;
                accounts[uid] = new Account { Uid = uid, Sid = Guid.NewGuid().ToString("N").Substring(0, 24), P = p };
            }
        }

        /// <summary>A copy of an account's player state (null before its login).</summary>
        public JObject PlayerOf(string uid) { lock (gate) { Account a; return accounts.TryGetValue(uid, out a) ? (JObject)a.P.DeepClone() : null; } }

        void Loop()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                try { lock (gate) Serve(ctx); }
                catch (Exception e) { Console.Error.WriteLine(e); }
                finally { try { ctx.Response.Close(); } catch (Exception) { } }
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            if (ctx.Request.HttpMethod == "POST" && path.EndsWith("/Service/main.ashx", StringComparison.OrdinalIgnoreCase))
            {
                var r = new Received { Form = ReadForm(ctx.Request), Cookie = ctx.Request.Headers["Cookie"] ?? "" };
                r.T = r["t"] ?? "";
                lock (received) received.Add(r);
                Send(ctx, "application/json", Encoding.UTF8.GetBytes(Answer(r).ToString(Formatting.None)));
                return;
            }
            byte[] body = ctx.Request.HttpMethod == "GET" ? Resource(Uri.UnescapeDataString(path).TrimStart('/')) : null;
            if (body == null) { ctx.Response.StatusCode = 404; return; }
            Send(ctx, path.EndsWith(".png") ? "image/png" : "text/plain; charset=utf-8", body);
        }

        static void Send(HttpListenerContext ctx, string type, byte[] body)
        {
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }

        // form fields: url-encoded or multipart, plus the query string
        static Dictionary<string, string> ReadForm(HttpListenerRequest q)
        {
            var f = new Dictionary<string, string>();
            string text = new StreamReader(q.InputStream, Encoding.UTF8).ReadToEnd();
            var m = Regex.Match(q.ContentType ?? "", "boundary=\"?([^\";]+)");
            if (m.Success)
            {
                foreach (var part in text.Split(new[] { "--" + m.Groups[1].Value }, StringSplitOptions.None))
                {
                    var pm = Regex.Match(part, "name=\"?([^\";\\r\\n]*)\"?[^\\r\\n]*\\r?\\n(?:[^\\r\\n]+\\r?\\n)*\\r?\\n(.*?)\\r?\\n?$", RegexOptions.Singleline);
                    if (pm.Success) f[pm.Groups[1].Value] = pm.Groups[2].Value;
                }
            }
            else AddPairs(f, text);
            AddPairs(f, q.Url.Query.TrimStart('?'));
            return f;
        }

        static void AddPairs(Dictionary<string, string> f, string text)
        {
            foreach (var pair in text.Split('&'))
            {
                if (pair == "") continue;
                int i = pair.IndexOf('=');
                string k = Uri.UnescapeDataString((i < 0 ? pair : pair.Substring(0, i)).Replace('+', ' '));
                if (!f.ContainsKey(k)) f[k] = i < 0 ? "" : Uri.UnescapeDataString(pair.Substring(i + 1).Replace('+', ' '));
            }
        }

        // the envelope {"ret":0,"msg":"","data":...} or a refusal {"ret":1,"msg":"..."}
        JObject Answer(Received r)
        {
            try
            {
                Func<Req, JToken> h;
                if (!handlers.TryGetValue(r.T, out h)) throw new Refuse("未知的请求:" + r.T);
                var q = new Req { R = r };
                if (r.T != "4" && r.T != "100000001" && r.T != "100000002")
                {
                    var m = Regex.Match(r.Cookie, "ASP.NET_SessionId=([^;\\s]+)");
                    q.A = m.Success ? accounts.Values.FirstOrDefault(a => a.Sid == m.Groups[1].Value) : null;
                    if (q.A == null) throw new Refuse("登录已失效，请重新登录");
                }
                return new JObject { ["ret"] = 0, ["msg"] = "", ["data"] = h(q) ?? new JObject() };
            }
            catch (Refuse e) { return new JObject { ["ret"] = 1, ["msg"] = e.Message }; }
            catch (Exception e)
            {
                Console.Error.WriteLine("t=" + r.T + ": " + e);
                return new JObject { ["ret"] = 1, ["msg"] = "服务器开小差了，请稍后再试" };
            }
        }

        // t=4 login {uid}: {sid} for a player with a role, {sid, uid} for one without (→ Create); an empty uid gets a new one
        [Code("4")]
        JToken Login(Req q)
        {
            string uid = q["uid"].Trim();
            if (uid == "") uid = "guest" + (++guests);
            if (!Regex.IsMatch(uid, "^\\w{1,20}$")) throw new Refuse("用户名只能是20个字以内的字母或数字");
            Account a;
            if (!accounts.TryGetValue(uid, out a))
            {
                a = accounts[uid] = new Account { Uid = uid, Sid = Guid.NewGuid().ToString("N").Substring(0, 24), P = (JObject)template.DeepClone() };
                a.P["User"]["UserName"] = "";
            }
            var d = new JObject { ["sid"] = a.Sid };
            if ((string)a.P["User"]["UserName"] == "") d["uid"] = uid;
            return d;
        }

        // ---------- files under the resource address ----------

        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

        // BoneRes/<project>/<skeName>.json | <texName>.json | <texName>.png, assetbundleconfig.txt and the bundles it lists
        byte[] Resource(string path)
        {
            string[] s = path.Split('/');
            if (s.Length == 3 && s[0] == "BoneRes")
            {
                var bones = rows["BoneAPI"].Values.Where(b => (string)b["ProjectName"] == s[1]).ToList();
                string name = Path.GetFileNameWithoutExtension(s[2]);
                if (bones.Count == 0) return null;
                if (s[2].EndsWith(".png") && bones.Any(b => (string)b["texName"] == name)) return Png;
                if (!s[2].EndsWith(".json")) return null;
                if (bones.Any(b => (string)b["texName"] == name))
                    return Encoding.UTF8.GetBytes(new JObject { ["name"] = s[1], ["imagePath"] = name + ".png" }.ToString(Formatting.None));
                if (bones.Any(b => (string)b["skeName"] == name)) return Encoding.UTF8.GetBytes(Skeleton(s[1], bones).ToString(Formatting.None));
                return null;
            }
            var abconfig = JObject.Parse(System.IO.File.ReadAllText(Path.Combine(dataDir, "assetbundleconfig.txt")));
            if (s[s.Length - 1] == "assetbundleconfig.txt") return Encoding.UTF8.GetBytes(abconfig.ToString(Formatting.None));
            if (abconfig["ablist"].Any(ab => (string)ab["name"] + ".txt" == s[s.Length - 1])) return new byte[0];
            return null;
        }

        // the placeholder skeleton: slots Slot1..Slot9 with every display name the skins use, the animations of the Bone,
        // Action and ActionTime tables (BoneAPI.ActionList "anim&frameEvent|anim"); an animation lasts ActionTimeAPI.time
        JObject Skeleton(string project, List<JObject> bones)
        {
            var displays = Enumerable.Range(0, 10).Select(i => new List<string>()).ToList();
            Action<int, string> add = (slot, name) => { if (slot < 10 && !string.IsNullOrEmpty(name) && name != "null" && !displays[slot].Contains(name)) displays[slot].Add(name); };
            var skins = rows["SkinAPI"].Values.Select(r => (string)r["Skin"]).ToList();
            foreach (var p in new[] { template }.Concat(accounts.Values.Select(a => a.P)))
                skins.AddRange(p.Descendants().OfType<JProperty>().Where(x => (x.Name == "Skin" || x.Name == "Skin2") && x.Value.Type == JTokenType.String).Select(x => (string)x.Value));
            foreach (var skin in skins)
            {
                var parts = skin.Split('|');
                for (int i = 1; i < parts.Length; i++) add(i, parts[i]);
            }
            foreach (var r in rows["RandomSkinAPI"].Values) add((int)r["Type"], ((string)r["Data"]).Split(',')[0]);
            foreach (var r in rows["LeaderSkinAPI"].Values) { add(4, (string)r["Body"]); add(5, (string)r["Leg"]); }
            foreach (var r in rows["EquipSkinAPI"].Values.Where(r => (int)r["Type"] == 1)) add(9, (string)r["SkinName"]);

            var anims = new Dictionary<string, List<string>>();
            Action<string> anim = a =>
            {
                var parts = (a ?? "").Split('&');
                if (parts[0] == "") return;
                if (!anims.ContainsKey(parts[0])) anims[parts[0]] = new List<string>();
                anims[parts[0]].AddRange(parts.Skip(1).Where(e => e != "" && !anims[parts[0]].Contains(e)));
            };
            foreach (var b in rows["BoneAPI"].Values)
            {
                foreach (var k in new[] { "Action_Normal", "Action_Move", "Action_Attack" }) anim((string)b[k]);
                foreach (var a in ((string)b["ActionList"] ?? "").Split('|')) anim(a);
            }
            foreach (var r in rows["ActionTimeAPI"].Values) anim((string)r["name"]);
            foreach (var r in rows["SkillAPI"].Values) anim((string)r["Action"]);

            var armatures = new JArray();
            foreach (var b in bones)
            {
                var slotNames = ((string)b["SlotList"] ?? "").Split('|').Where(n => n != "").ToList();
                armatures.Add(new JObject
                {
                    ["name"] = b["ArmatureName"],
                    ["slot"] = new JArray(slotNames.Select(n => new JObject { ["name"] = n })),
                    ["skin"] = new JArray(new JObject
                    {
                        ["slot"] = new JArray(slotNames.Select(n => new JObject
                        {
                            ["name"] = n,
                            ["display"] = new JArray(displays[int.Parse(n.Substring(4))].Select(d => new JObject { ["name"] = d }))
                        }))
                    }),
                    ["animation"] = new JArray(anims.Select(a =>
                    {
                        var t = rows["ActionTimeAPI"].Values.FirstOrDefault(r => (string)r["name"] == a.Key);
                        int frames = Math.Max(2, t == null ? 24 : (int)t["time"] * 24 / 1000);
                        var frame = a.Value.Count == 0 ? new JArray(new JObject { ["duration"] = frames })
                            : new JArray(new JObject { ["duration"] = frames - 1 },
                                new JObject { ["duration"] = 1, ["events"] = new JArray(a.Value.Select(e => new JObject { ["name"] = e })) });
                        return new JObject { ["name"] = a.Key, ["duration"] = frames, ["frame"] = frame };
                    }))
                });
            }
            return new JObject { ["name"] = project, ["frameRate"] = 24, ["armature"] = armatures };
        }

        // ---------- helpers for the handlers ----------

        /// <summary>A config row of an API class by its ID (null if none).</summary>
        JObject Row(string api, int id) { JObject r; return rows[api].TryGetValue(id, out r) ? r : null; }

        /// <summary>A copy without the server's own keys (those starting with "_").</summary>
        static JObject Show(JToken o)
        {
            var c = (JObject)o.DeepClone();
            foreach (var p in c.Properties().Where(p => p.Name.StartsWith("_")).ToList()) p.Remove();
            return c;
        }

        static JObject Find(JToken list, int id, string key = "Id")
        {
            return list == null ? null : list.Children<JObject>().FirstOrDefault(o => (int?)o[key] == id);
        }

        static JArray Page(IEnumerable<JToken> items, Req q)
        {
            return new JArray(items.Skip(Math.Max(0, q.Int("skip"))).Take(q.Int("take", 30)));
        }

        static int NewId(Req q)
        {
            int id = (int)q.P["NextId"];
            q.P["NextId"] = id + 1;
            return id;
        }

        /// <summary>The player's UserVO fields named (the counters an answer changed), as "User" of the answer.</summary>
        static JObject UserPart(Req q, params string[] fields)
        {
            var o = new JObject();
            foreach (var f in fields) o[f] = q.U[f];
            return o;
        }

        static readonly string[] Stats = { "BATK", "BHP", "BPower", "BWill", "BKeen", "BArmor", "BMR", "Crit", "IceResist", "BurnResist", "ParalyzeResist" };

        /// <summary>A hero as HeroVO: EquipmentList (own heroes: the items they wear),
        /// items: the worn items instead of the hero's own, full = the stats with the worn items' EquipmentAPI and EquipSkinAPI values added.</summary>
        JObject Hero(Req q, JToken h, bool full = true, IEnumerable<JObject> items = null)
        {
            var o = Show(h);
            if (items == null && h.Parent == q.P["Heroes"]) items = Worn(q, (int)o["Id"]);
            if (items != null) o["EquipmentList"] = new JArray(items.Select(Show));
            if ((int)o["Id"] == -1) { o["Name"] = q.U["UserName"]; o["Skin"] = q.U["Skin"]; o["Gender"] = q.U["Gender"]; }
            if (full)
                foreach (JObject e in o["EquipmentList"])
                    foreach (var s in Stats)
                        o[s] = (int)o[s] + ((int?)Row("EquipmentAPI", (int)e["CId"])?[s] ?? 0) + ((int?)Row("EquipSkinAPI", (int?)e["MouldId"] ?? 0)?[s] ?? 0);
            return o;
        }

        static IEnumerable<JObject> Worn(Req q, int heroId)
        {
            return q.P["Equipment"].Children<JObject>().Where(e => (int)e["HeroId"] == heroId);
        }

        /// <summary>Any hero the player can see by Id: own, pub, market, tutors, friends', event heroes.</summary>
        JObject AnyHero(Req q, int id)
        {
            var all = q.P["Heroes"].Concat(q.P["Pub"]["List"]).Concat(q.P["Market"].Select(m => m["Data"])).Concat(q.P["Tutors"].Select(m => m["Data"]))
                .Concat(q.P["Friends"].SelectMany(f => f["_Heroes"])).Concat(q.P["Events"].Select(e => e["_Detail"]?["Hero"]).Where(h => h != null));
            var hero = all.OfType<JObject>().FirstOrDefault(h => (int)h["Id"] == id);
            if (hero == null) throw new Refuse("找不到这个冒险者");
            return hero;
        }

        /// <summary>Name of a "type|id|count" item: type 1 a currency (CurrencyAPI), 2 a material (MaterialAPI).</summary>
        string ItemName(int type, int id)
        {
            return (string)(type == 1 ? Row("CurrencyAPI", id) : Row("MaterialAPI", id))?["Name"] ?? id.ToString();
        }

        /// <summary>Adds (sign 1) or takes (sign -1, refused when short) the items of a RewardVO string "type|id|count,...":
        /// currencies go to the UserVO field named by CurrencyAPI.FIELD, materials to the material list.
        /// Returns the changed UserVO fields; checkOnly: only the refusal.</summary>
        JObject Pay(Req q, string items, int sign, bool checkOnly = false)
        {
            var changed = new JObject();
            var list = (items ?? "").Split(',').Where(s => s != "").Select(s => s.Split('|').Select(int.Parse).ToArray()).ToList();
            foreach (var it in list)
            {
                int have = it[0] == 1 ? (int)q.U[(string)Row("CurrencyAPI", it[1])["FIELD"]] : (int?)Find(q.P["Materials"], it[1], "CId")?["Count"] ?? 0;
                if (sign < 0 && have < it[2]) throw new Refuse(ItemName(it[0], it[1]) + "不足");
            }
            if (checkOnly) return changed;
            foreach (var it in list)
            {
                if (it[0] == 1)
                {
                    string field = (string)Row("CurrencyAPI", it[1])["FIELD"];
                    q.U[field] = (int)q.U[field] + sign * it[2];
                    changed[field] = q.U[field];
                    continue;
                }
                var m = Find(q.P["Materials"], it[1], "CId");
                if (m == null) ((JArray)q.P["Materials"]).Add(m = new JObject { ["Id"] = NewId(q), ["CId"] = it[1], ["Count"] = 0 });
                m["Count"] = (int)m["Count"] + sign * it[2];
                if ((int)m["Count"] <= 0) m.Remove();
            }
            return changed;
        }
    }

    public static class Program
    {
        // GameServer [--port N] [--data DIR]: prints its address, runs until standard input closes or Ctrl+C
        public static int Main(string[] args)
        {
            int port = 0;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--data") data = args[++i];
            }
            var server = new Server(data);
            server.Start(port);
            Console.WriteLine(server.Url);
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
            done.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
