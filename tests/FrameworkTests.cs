/*
 * Runs the framework against a loopback HTTP server that the static constructor starts once. A
 * background task reads each posted form, logs its t code and Cookie header, and answers with a
 * JSON envelope. Code 100000001 gets the config tables, 7778 gets a refusal with ret 1 and a
 * message, and any other code gets its t and v echoed back as data. Each test instance points
 * Common.serviceUrl, the cookie and persistentDataPath at this server and a temporary folder.
 * RunUntil then advances frames until the awaited result appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using wage;
using Xunit;

namespace Tests
{
    // The framework as the game joins it: events, FrameCore.call over HttpManage against a loopback
    // server, the envelope's refusal, VO.update, Config look-ups, ViewMapping.
    public class FrameworkTests
    {
        /// <summary>
        /// The listener task writes these and tests read them, so both lists are touched only under
        /// the lock on received.
        /// </summary>
        static readonly List<string> received = new List<string>();
        static readonly List<string> cookies = new List<string>();
        static readonly string serviceUrl;
        static readonly string dataDir = Path.Combine(Path.GetTempPath(), "framework-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Three tables, each with a Key, a numeric Id, the API class its rows become and the rows;
        /// the config test looks rows up by each of these.
        /// </summary>
        const string ConfigData = @"{""Version"":1,""Tables"":[
 {""Key"":""d790f0e7721581ed25c97eef3f5e9021"",""Id"":3,""Api"":""BoneAPI"",""Rows"":[
  {""ID"":200001,""ProjectName"":""Hero"",""skeName"":""hero_ske""},{""ID"":200002,""ProjectName"":""Monster""}]},
 {""Key"":""98200bbfeb44363c495e9d46c70648c2"",""Id"":20,""Api"":""MazeAPI"",""Rows"":[{""ID"":1,""Name"":""幽暗森林"",""NodeIcon"":""7""}]},
 {""Key"":""cea1ff7dab77dc70bbb2ec695e699d29"",""Id"":1,""Api"":""SkillAPI"",""Rows"":[{""ID"":1,""Name"":""火球""}]}]}";

        static FrameworkTests()
        {
            var listener = GameSession.Listen(out string url);
            Task.Run(async () =>
            {
                while (true)
                {
                    var ctx = await listener.GetContextAsync();
                    string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    var form = System.Web.HttpUtility.ParseQueryString(body);
                    string t = form["t"];
                    lock (received)
                    {
                        received.Add(t);
                        cookies.Add(ctx.Request.Headers["Cookie"]);
                    }
                    string answer = t == "100000001" ? "{\"ret\":0,\"msg\":\"\",\"data\":" + ConfigData + "}"
                        : t == "7778" ? "{\"ret\":1,\"msg\":\"金币不足\",\"data\":{}}"
                        : "{\"ret\":0,\"msg\":\"\",\"data\":{\"t\":\"" + t + "\",\"v\":\"" + form["v"] + "\"}}";
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
            serviceUrl = url + "Service/main.ashx";
            Directory.CreateDirectory(dataDir);
            UIRoot.initRoot(new GameObject("Main"));
            // View_Message must be open so that a refusal has a view to show its message in.
            FrameCore.instance.openView<View_Message>();
        }

        public FrameworkTests()
        {
            Common.serviceUrl = serviceUrl;
            Common.Cookie = "ASP.NET_SessionId=test";
            Application.persistentDataPath = dataDir;
        }

        static void RunUntil(Func<bool> done)
        {
            // At most 300 frames of 1/30 second, ten seconds of game time; tests assert
            // afterwards, so a timeout fails there.
            for (int i = 0; i < 300 && !done(); i++)
                Engine.Step(1 / 30f);
        }

        class Decoder : IDataDecoding
        {
            public List<string> log;
            /// <summary>
            /// Logs v so the decode can be ordered against the event and the callbacks.
            /// </summary>
            public void decode(JsonData data) { log.Add("decode " + data["v"]); }
        }

        [Fact]
        public void EventReachesItsHandlersUntilRemoved()
        {
            var got = new List<string>();
            Action<FrameEvent> a = e => got.Add("a " + e.name + " " + e.data);
            Action<FrameEvent> b = null;
            b = e => { got.Add("b"); FrameCore.instance.removeEvent("t_one", a); };
            FrameCore.instance.addEvent("t_one", b);
            FrameCore.instance.addEvent("t_one", a);
            FrameCore.instance.addEvent("t_two", a);
            FrameCore.instance.dispatchEvent("t_one", 5);   // b removes a during the dispatch
            FrameCore.instance.dispatchEvent("t_two", 6);
            FrameCore.instance.removeEvent("t_two", a);
            FrameCore.instance.dispatchEvent("t_two");
            // b runs first and removes a from t_one before a's turn, so a never sees t_one; a
            // still gets t_two with 6 until it is removed there.
            Assert.Equal(new[] { "b", "a t_two 6" }, got);
        }

        [Fact]
        public void CallDecodesThenRaisesTheEventThenRunsBothCallbacksInRequestOrder()
        {
            var log = new List<string>();
            ServerData.instance.addDataDecoding("7777", new Decoder { log = log });
            Action<FrameEvent> handler = e => log.Add("event " + (e.data as JsonData)["v"]);
            FrameCore.instance.addEvent("ServerData_7777", handler);
            // The second call uses a plain dictionary and no first callback, so both forms are
            // accepted and the null callback is skipped.
            FrameCore.instance.call("7777", new LogicParam { { "v", "1" } }, () => log.Add("callback"), () => log.Add("callback2"));
            FrameCore.instance.call("7777", new Dictionary<string, string> { { "v", "2" } }, null, () => log.Add("second"));
            // Seven entries means both answers are fully handled; the server echoes v, so each
            // decode and event line carries the value sent.
            RunUntil(() => log.Count == 7);
            FrameCore.instance.removeEvent("ServerData_7777", handler);
            Assert.Equal(new[] { "decode 1", "event 1", "callback", "callback2", "decode 2", "event 2", "second" }, log);
            lock (received)
                Assert.Contains("ASP.NET_SessionId=test", cookies);
        }

        [Fact]
        public void RefusalShowsItsMessageAndRunsNothingElse()
        {
            var log = new List<string>();
            ServerData.instance.addDataDecoding("7778", new Decoder { log = log });
            Action<FrameEvent> handler = e => log.Add("event");
            FrameCore.instance.addEvent("ServerData_7778", handler);
            FrameCore.instance.call("7778", null, () => log.Add("callback"), () => log.Add("callback2"));
            // 7779 serves as a marker: the server answers one request at a time, so once 7779 is
            // logged the 7778 refusal has been sent, and the extra frame lets the game handle it.
            FrameCore.instance.call("7779");
            RunUntil(() => { lock (received) return received.Contains("7779"); });
            Engine.Step(1 / 30f);
            FrameCore.instance.removeEvent("ServerData_7778", handler);
            // A refusal skips the decoder, the event and both callbacks.
            Assert.Empty(log);
            var shown = new List<string>();
            Transform msgView = FrameCore.instance.View.getView<View_Message>().transform;
            for (int i = 0; i < msgView.childCount; i++)
            {
                View_MsgNode node = msgView.GetChild(i).GetComponent<View_MsgNode>();
                if (node != null) shown.Add(node.msg.text);
            }
            Assert.Contains("金币不足", shown);
        }

        [Fact]
        public void VoUpdateConvertsPresentKeysAndKeepsTheRest()
        {
            HeroVO hero = HeroVO.createVO(JsonMapper.ToObject(
                @"{""Id"":""12"",""Name"":""阿青"",""PT"":1.5,""Skill"":[3,4],""EquipmentList"":[{""Id"":1}],""Nope"":1}"));
            // Passing the existing hero updates it in place: only Gold is set and the earlier
            // values stay.
            HeroVO.createVO(JsonMapper.ToObject(@"{""Gold"":30}"), hero);
            Assert.Equal(12, hero.Id);
            Assert.Equal("阿青", hero.Name);
            Assert.Equal(1.5, hero.PT);
            Assert.Equal(30, hero.Gold);
            Assert.Equal(new List<int> { 3, 4 }, hero.skillList);
            Assert.Single(hero.EquipmentList);
            Assert.Equal(12, hero.getIntV("Id"));
            Assert.Equal("阿青", hero.getStrV("Name"));
            // A key never set reads as 0 or an empty string, and so does Nope.
            Assert.Equal(0, hero.getIntV("Point"));
            Assert.Equal(string.Empty, hero.getStrV("Nope"));
            AdvenVO adven = AdvenVO.createVO(JsonMapper.ToObject(@"{""EventTime"":2.5,""hasxx"":true,""WinCount"":""3""}"));
            // A JSON double fills a float field, and the string "3" fills an int.
            Assert.Equal(2.5f, adven.EventTime);
            Assert.True(adven.hasxx);
            Assert.Equal(3, adven.WinCount);
        }

        [Fact]
        public void ConfigDownloadsWhenThereIsNoLocalCopyAndLooksRowsUp()
        {
            // With no local copy, a reset makes Config fetch the tables with code 100000001, and
            // the loop waits until config.json is written.
            File.Delete(Path.Combine(dataDir, "config.json"));
            Config.instance.Reset();
            RunUntil(() => File.Exists(Path.Combine(dataDir, "config.json")));
            Assert.True(File.Exists(Path.Combine(dataDir, "config.json")));
            Config.instance.Reset();   // from the local copy

            var bones = Config.instance.getApiList("d790f0e7721581ed25c97eef3f5e9021");
            // Rows come back in table order, each as its API class.
            Assert.Equal(new[] { "Hero", "Monster" }, bones.ConvertAll(a => (a as BoneAPI).ProjectName));
            BoneAPI bone = Config.instance.getApiNode("d790f0e7721581ed25c97eef3f5e9021", 200001) as BoneAPI;
            Assert.Equal("hero_ske", bone.skeName);
            Assert.Equal("200001", bone.Key["ID"].ToString());
            // An empty key also finds 200001, and returns the same object as the keyed look-up.
            Assert.Same(bone, Config.instance.getApiNode("", 200001));
            // Tables can also be picked by their numeric Id; NodeIcon, given as the string "7",
            // reads as the int 7.
            Assert.Equal(7, (Config.instance.getApiNode(20, 1) as MazeAPI).NodeIcon);
            Assert.Equal("火球", Config.instance.getApiNode<SkillAPI>(1).Name);
            Assert.Equal("火球", (Config.instance.getApiNode(1, 1) as SkillAPI).Name);
            // An ID missing from the named table, from every table, or from the SkillAPI rows
            // gives null.
            Assert.Null(Config.instance.getApiNode("d790f0e7721581ed25c97eef3f5e9021", 1));
            Assert.Null(Config.instance.getApiNode("", 999));
            Assert.Null(Config.instance.getApiNode<SkillAPI>(2));
        }

        class Panel
        {
            public Text Text_title { get; set; }
            [UIBinder("Info/v1")]
            public Text value { get; set; }
            [AutoFind]
            public Button Button_ok { get; set; }
            public Text Text_plain;
        }

        [Fact]
        public void ViewMappingBindsByNameAndByPath()
        {
            var root = new GameObject("Panel");
            var group = new GameObject("Group");
            group.transform.SetParent(root.transform);
            var title = new GameObject("Text_title");
            title.transform.SetParent(group.transform);
            Text titleText = title.AddComponent<Text>();
            var info = new GameObject("Info");
            info.transform.SetParent(root.transform);
            var v1 = new GameObject("v1");
            v1.transform.SetParent(info.transform);
            Text v1Text = v1.AddComponent<Text>();
            var ok = new GameObject("Button_ok");
            ok.transform.SetParent(info.transform);
            Button okButton = ok.AddComponent<Button>();
            // This child matches the field's name and sits under root, so the test checks that a
            // plain field stays unbound where a property would be bound.
            new GameObject("Text_plain").AddComponent<Text>().transform.SetParent(root.transform);

            var panel = new Panel();
            ViewMapping.mapping(panel, root);
            // Text_title is bound by name although it sits one level down under Group, value by
            // its UIBinder path Info/v1, and Button_ok by name under Info.
            Assert.Same(titleText, panel.Text_title);
            Assert.Same(v1Text, panel.value);
            Assert.Same(okButton, panel.Button_ok);
            Assert.Null(panel.Text_plain);
        }
    }
}
