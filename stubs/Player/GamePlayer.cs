// Stand-in for the Unity player: sets the game's settings, builds each scene (a placeholder root with the game's
// components, as the editor set them up), runs frames, and turns typed commands into pointer and keyboard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public class Settings
    {
        /// <summary>Common.servertype: 1 LocalServer, 2 TestServer, 3 ReleaseServer.</summary>
        public int ServerType = global::ServerType.LocalServer;
        /// <summary>Common.InputUID: the Logo scene goes to the Login screen.</summary>
        public bool InputUID = true;
        /// <summary>The server's address, "http://127.0.0.1:port/".</summary>
        public string ServerUrl;
        /// <summary>Application.persistentDataPath.</summary>
        public string DataDir;
    }

    public static class GamePlayer
    {
        public const string Help = "commands: screen | click PATH | down PATH | up PATH | type PATH TEXT | drag FROM TO | wait SECONDS | quit";

        /// <summary>Starts the game as the player does: settings, scenes, the first scene and its first frame.</summary>
        public static void Start(Settings s)
        {
            Engine.Reset();
            Directory.CreateDirectory(s.DataDir);
            // Unity fills Application.persistentDataPath itself and gives scripts no setter. This
            // player sets it from Settings.DataDir instead, after creating that folder on the line
            // above.
            Application.persistentDataPath = s.DataDir;
            string url = s.ServerUrl.EndsWith("/") ? s.ServerUrl : s.ServerUrl + "/";
            Common.servertype = s.ServerType;
            Common.InputUID = s.InputUID;
            Common.serviceUrl = url + "Service/main.ashx";
            Common.resUrl = url;
            // the project's Resources: text files shipped with the game's code; the sounds under Sound/ are audio clips
            Resources.Folder = Path.Combine(Path.GetDirectoryName(typeof(Main).Assembly.Location), "Resources");
            Engine.AssetType = p => p.StartsWith("Sound/") ? typeof(AudioClip) : null;

            // what the editor attached to the prefabs' parts
            Engine.AnimationRelay = typeof(AnimationEvent);
            Engine.AnimationRelayMethod = nameof(AnimationEvent.OnAnimationEnd);
            Engine.EditorParts.Add(typeof(MouseEvent));
            // the clips whose events carry a value the game reads
            Engine.ClipEventValue = (a, state) =>
            {
                switch (a.gameObject.name)
                {
                    case "traineffect3(Clone)": return 1;   // the training's end flash: show the new hero
                    case "View_SMithForging(Clone)": return ForgingClip(a, state);
                    case "xinshou": return IntroClip(a, state);
                    default: return 0;
                }
            };
            // the formation prefabs: the tags their drop targets carry
            foreach (var path in new[] { "UIRes/formation/View_Formation", "UIRes/formation/View_Formation1" })
            {
                var prefab = ((GameObject)Resources.Load(path)).transform;
                prefab.Find("Image_delete").tag = "FormatNodeDelete";
                for (int i = 1; i <= 12; i++) prefab.Find("Canvas_Nodeback/NodeBack" + i + "/Image_yinzi").tag = "FromatNodeGroup";
            }
            // parts the editor nested in a group of the prefab, hidden and shown with it: "prefab group part part ..."
            // (the paths as the game loads them: views by their uiPath, pages and nodes lower-cased by ResourceManager)
            foreach (var nest in new[] {
                "UIRes/formation/View_Formation Image_Time Text_Time",      // the fight's cooldown text
                "UIRes/NewPlayer/View_NewPlayer Button_but Text_butLab",    // the tutorial's button label
                "uires/home/view_home Image_Exchange Text_BeginMaoXian",    // the home's adventure banner
                "uires/pub/view_pub Image_Time Text_Time",                  // the pub's free-recruit wait
                "Public/Alerts/Alert_Reward Image_TxtBack Text_Msg",        // the reward popup's message
                // a market row: a hero's parts and an item's parts, one group shown at a time
                "uires/market/marketnode HeroNode Text_v1 Text_v2 Text_v3 Text_v4 Text_v5 Text_v6 Text_v7 Image_goldback Image_diam Text_price Canvas_hero",
                "uires/market/marketnode EquipNode Canvas_Equip Canvas_EquipMixture Image_goldback2 Image_diam2 Text_price2 Text_equipName",
                // a message: each of its six panels with its own texts, icons and buttons
                "uires/msgcenter/msgcenternode Msg_FriendYQ Text_Name1 Button_JuJue1 Button_TongYi1",
                "uires/msgcenter/msgcenternode Msg_TongZhi Text_Name2 Text_V2",
                "uires/msgcenter/msgcenternode Msg_TeamYQ Text_Name3 Text_v3_1 Text_v3_2 Button_JuJue3 Button_TongYi3",
                "uires/msgcenter/msgcenternode Msg_ShouYi Text_Name4 Text_v4_1 Button_Gold4 Image_JinBi4 Image_XueZuan4 Text_price4 Text_GoldTxt4",
                "uires/msgcenter/msgcenternode Msg_ChuShou Text_v5 Canvas_hero5 Button_Gold5 Text_GoldTxt5 Image_JinBi5 Image_XueZuan5 Text_price5",
                "uires/msgcenter/msgcenternode Msg_ShouLi Image_Icon6 Text_count6 Text_Name6 Button_Gold6 Text_GoldTxt6" }.Select(n => n.Split(' ')))
            {
                var prefab = ((GameObject)Resources.Load(nest[0])).transform;
                foreach (var part in nest.Skip(2)) prefab.Find(nest[1] + "/" + part);
            }

            Engine.RegisterScene("Logo", root => Engine.AddEditorComponent<ShowLogoScene>(root));
            Engine.RegisterScene("Loading", root => Engine.AddEditorComponent<LoadScene>(root));
            Engine.RegisterScene("Login", root => Engine.AddEditorComponent<Login>(root));
            Engine.RegisterScene("Create", root =>
            {
                // the gender toggles are one group, male on
                var group = root.transform.Find("Toggle_group").gameObject.GetComponent<ToggleGroup>();
                var male = root.transform.Find("Toggle_nan").gameObject.GetComponent<Toggle>();
                male.isOn = true;
                male.group = group;
                root.transform.Find("Toggle_nv").gameObject.GetComponent<Toggle>().group = group;
                Engine.AddEditorComponent<Create>(root);
            });
            Engine.RegisterScene("Main", root =>
            {
                root.transform.Find("Canvas_LoadBone/Text_jindu");
                Engine.AddEditorComponent<ModelFormat>(root);
                Engine.AddEditorComponent<Main>(root);
            });
            Engine.LoadFirstScene("Logo");
            Engine.Step(Engine.FrameTime);
        }

        // the forging clip of View_SMithForging: the glow (event 4), then while "ptype" each enchantment shows (3) and the next
        // is taken (1), then the end (2); the clip starts anew when the view is shown again
        static int ForgingClip(Animator a, string state)
        {
            if (state == "next") { a.Play("enchant"); return 1; }
            if (state != "enchant") { a.Play("enchant"); return 4; }
            if (a.GetBool("ptype")) { a.Play("next"); return 3; }
            a.Play(string.Empty);
            return 2;
        }

        // the new player's intro (View_NewPlayer's xinshou): its event 1 soon opens the main page under it, the welcome is typed
        // over it, and its end (0) ten seconds later ends it
        static int IntroClip(Animator a, string state)
        {
            if (state == "end") return 0;
            a.Play("end");
            a.speed = 0.05f;
            return 1;
        }

        /// <summary>Runs one command; returns what it prints, or null for quit.</summary>
        public static string Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return string.Empty;
            var words = Split(line);
            string cmd = words[0].ToLowerInvariant();
            int errors = Engine.Errors.Count;
            string result;
            switch (cmd)
            {
                case "quit":
                case "exit":
                    return null;
                case "screen":
                    return Screen();
                case "wait":
                    float sec;
                    if (words.Count < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out sec))
                        return "usage: wait SECONDS";
                    Engine.Run(sec);
                    return Errors(errors);
                case "click":
                case "down":
                case "up":
                    if (words.Count < 2) return "usage: " + cmd + " PATH";
                    result = Pointer(cmd, words[1]);
                    break;
                case "type":
                    if (words.Count < 2) return "usage: type PATH TEXT";
                    result = Type(words[1], words.Count > 2 ? string.Join(" ", words.Skip(2)) : string.Empty);
                    break;
                case "drag":
                    if (words.Count < 3) return "usage: drag FROM TO";
                    result = Drag(words[1], words[2]);
                    break;
                default:
                    return Help;
            }
            Engine.Step(Engine.FrameTime);
            return result + Errors(errors);
        }

        static string Errors(int from)
        {
            var sb = new StringBuilder();
            for (int i = from; i < Engine.Errors.Count; i++)
                sb.Append("error: ").Append(Engine.Errors[i].GetType().Name).Append(": ").Append(Engine.Errors[i].Message).Append('\n');
            return sb.ToString();
        }

        // words; "double quotes" keep spaces
        static List<string> Split(string line)
        {
            var list = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (sb.Length > 0 || any) list.Add(sb.ToString());
                    sb.Clear(); any = false;
                    continue;
                }
                sb.Append(c);
            }
            if (sb.Length > 0 || any) list.Add(sb.ToString());
            return list;
        }

        // ------------------------------------------------------------ what is shown

        /// <summary>One line per active object that shows something: path, then its text, input, toggle, button, sprite.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var root in Engine.Roots)
                foreach (var go in Engine.Walk(root, false))
                {
                    var shown = Shown(go);
                    if (shown.Length > 0) sb.Append(PathOf(go)).Append(shown).Append('\n');
                }
            return sb.ToString();
        }

        static string Shown(GameObject go)
        {
            var parts = new List<string>();
            foreach (var t in go.GetComponents<Text>())
                if (t.enabled && t.text.Length > 0) parts.Add("\"" + t.text.Replace("\n", "\\n") + "\"");
            foreach (var i in go.GetComponents<InputField>())
                parts.Add("[input \"" + i.text + "\"]");
            foreach (var t in go.GetComponents<Toggle>())
                parts.Add(t.isOn ? "[toggle on]" : "[toggle off]");
            foreach (var b in go.GetComponents<Button>())
                parts.Add(b.enabled && b.interactable ? "[button]" : "[button disabled]");
            foreach (var i in go.GetComponents<Image>())
                if (i.enabled && i.sprite != null && i.sprite.name.Length > 0) parts.Add("[sprite " + i.sprite.name + "]");
            foreach (var a in go.GetComponents<DragonBones.UnityArmatureComponent>())
                if (a.armature != null)
                    parts.Add("[armature " + a.armature.name + " " + a.animation.lastAnimationName + ": " + string.Join(" ",
                        a.armature.GetSlots().Where(sl => sl.displayName != null).Select(sl => sl.name + "=" + sl.displayName)) + "]");
            return parts.Count == 0 ? string.Empty : " " + string.Join(" ", parts);
        }

        /// <summary>The object's path; a name shared by siblings gets its place among them, "Node[2]".</summary>
        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.parent) names.Add(Segment(t));
            names.Reverse();
            return string.Join("/", names);
        }

        static string Segment(Transform t)
        {
            var siblings = t.parent == null ? Engine.Roots.Select(r => r.transform).ToList() : Children(t.parent);
            var same = siblings.Where(s => s.gameObject.name == t.gameObject.name).ToList();
            return same.Count > 1 ? t.gameObject.name + "[" + (same.IndexOf(t) + 1) + "]" : t.gameObject.name;
        }

        static List<Transform> Children(Transform t)
        {
            var list = new List<Transform>();
            for (int i = 0; i < t.childCount; i++) list.Add(t.GetChild(i));
            return list;
        }

        /// <summary>The active object whose path ends with PATH; of several, the one drawn last (on top).</summary>
        public static GameObject Find(string path)
        {
            var want = path.Split('/');
            GameObject found = null;
            foreach (var root in Engine.Roots)
                foreach (var go in Engine.Walk(root, false))
                {
                    var have = PathOf(go).Split('/');
                    if (have.Length < want.Length) continue;
                    bool ok = true;
                    for (int i = 1; i <= want.Length && ok; i++)
                    {
                        string h = have[have.Length - i], w = want[want.Length - i];
                        ok = h == w || (!w.Contains("[") && h.StartsWith(w + "[") && h.EndsWith("]"));
                    }
                    if (ok) found = go;
                }
            return found;
        }

        // ------------------------------------------------------------ input

        static PointerEventData Event(GameObject target)
        {
            Vector3 p = target.transform.position;
            Input.mousePosition = p;
            return new PointerEventData
            {
                position = p, pressPosition = p, pointerPress = target,
                pointerCurrentRaycast = new RaycastResult { gameObject = target },
                pointerPressRaycast = new RaycastResult { gameObject = target }
            };
        }

        // the event goes to the nearest object, from the target up, that handles it (as ExecuteEvents does)
        static bool Send<T>(GameObject target, Action<T> call) where T : class
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>()
                    .Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers) Engine.Guard(() => call(h));
                return true;
            }
            return false;
        }

        static string Pointer(string cmd, string path)
        {
            var go = Find(path);
            if (go == null) return "no object " + path + "\n";
            var e = Event(go);
            bool any = false;
            // Unity's input module behaves differently here. It sends up and click to the object
            // that took the press, and sends click only when the release lands on that same
            // object. Here down, up and click each search upward from the target on their own, so
            // a click reaches its handler even when nothing handles the down.
            if (cmd != "up") any |= Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
            if (cmd != "down") any |= Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
            if (cmd == "click") any |= Send<IPointerClickHandler>(go, h => h.OnPointerClick(e));
            return any ? string.Empty : "nothing to " + cmd + " at " + path + "\n";
        }

        static string Type(string path, string text)
        {
            var go = Find(path);
            var input = go == null ? null : go.GetComponent<InputField>();
            if (input == null) return "no input field " + path + "\n";
            input.Type(text);
            return string.Empty;
        }

        static string Drag(string from, string to)
        {
            var a = Find(from);
            if (a == null) return "no object " + from + "\n";
            var b = Find(to);
            if (b == null) return "no object " + to + "\n";
            var e = Event(a);
            e.dragging = true;
            GameObject handler = null;
            for (var t = a.transform; t != null && handler == null; t = t.parent)
                if (t.gameObject.GetComponents<IDragHandler>().Any(h => !(h is Behaviour bh) || bh.isActiveAndEnabled)) handler = t.gameObject;
            if (handler == null) return "nothing to drag at " + from + "\n";
            e.pointerDrag = handler;
            // Unity's input module waits for the drag threshold, sends many OnDrag calls as the
            // pointer moves, and on release sends IDropHandler to the object under the pointer.
            // This player sends one OnDrag, no drop and no pointer down or up. The drop target is
            // seen only by the dragged object's own handlers, through pointerCurrentRaycast.
            Send<IBeginDragHandler>(handler, h => h.OnBeginDrag(e));
            Vector3 p = b.transform.position;
            Input.mousePosition = p;
            e.delta = (Vector2)(p - a.transform.position);
            e.position = p;
            e.pointerCurrentRaycast = new RaycastResult { gameObject = b };
            Send<IDragHandler>(handler, h => h.OnDrag(e));
            Send<IEndDragHandler>(handler, h => h.OnEndDrag(e));
            return string.Empty;
        }
    }
}
