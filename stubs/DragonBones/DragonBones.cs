// Stand-in for the DragonBones Unity runtime (with the project's setBoneAssets loader): not a renderer.
// The factory keeps the skeleton data handed to it; an armature's slots, displays and animations come from that
// skeleton JSON, and playing an animation runs for its length and sends start, frame and complete events.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace DragonBones
{
    /// <summary>A skeleton file's text and bytes, as the game downloads them.</summary>
    public class MyTextAssets
    {
        public string myText;
        public byte[] myBytes;
    }

    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class EventObject
    {
        public const string START = "start";
        public const string LOOP_COMPLETE = "loopComplete";
        public const string COMPLETE = "complete";
        public const string FRAME_EVENT = "frameEvent";
        public const string SOUND_EVENT = "soundEvent";
        public string type;
        public string name;
        public Armature armature;
        public AnimationState animationState;
    }

    public class DisplayData
    {
        public string name;
    }

    public class AnimationData
    {
        public string name;
        public float duration;
        public int playTimes = 1;
        public readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
    }

    public class ArmatureData
    {
        public string name;
        public readonly List<string> slots = new List<string>();
        public readonly Dictionary<string, List<string>> displays = new Dictionary<string, List<string>>();
        public readonly Dictionary<string, AnimationData> animations = new Dictionary<string, AnimationData>();
    }

    public class DragonBonesData
    {
        public string name;
        public float frameRate = 24;
        public readonly Dictionary<string, ArmatureData> armatures = new Dictionary<string, ArmatureData>();
        public List<string> armatureNames { get { return armatures.Keys.ToList(); } }

        internal static DragonBonesData Parse(string json, string name)
        {
            var root = JObject.Parse(json);
            var data = new DragonBonesData { name = name, frameRate = (float?)root["frameRate"] ?? 24 };
            foreach (var a in root["armature"] ?? new JArray())
            {
                var ad = new ArmatureData { name = (string)a["name"] };
                foreach (var s in a["slot"] ?? new JArray()) ad.slots.Add((string)s["name"]);
                foreach (var skin in a["skin"] ?? new JArray())
                    foreach (var s in skin["slot"] ?? new JArray())
                        ad.displays[(string)s["name"]] = (s["display"] ?? new JArray()).Select(d => (string)d["name"]).ToList();
                float rate = (float?)a["frameRate"] ?? data.frameRate;
                foreach (var an in a["animation"] ?? new JArray())
                {
                    var anim = new AnimationData { name = (string)an["name"], playTimes = (int?)an["playTimes"] ?? 1 };
                    float frames = (float?)an["duration"] ?? 0;
                    // An animation whose data gives no duration lasts PlaceholderLength seconds
                    // here (0.5 s), so its complete event still comes. The DragonBones runtime
                    // gives such an animation a duration of 0.
                    anim.duration = frames > 0 ? frames / rate : UnityArmatureComponent.PlaceholderLength;
                    float at = 0;
                    foreach (var f in an["frame"] ?? new JArray())
                    {
                        foreach (var e in f["events"] ?? new JArray()) anim.events.Add(new KeyValuePair<float, string>(at / rate, (string)e["name"]));
                        if (f["event"] != null) anim.events.Add(new KeyValuePair<float, string>(at / rate, (string)f["event"]));
                        at += (float?)f["duration"] ?? 0;
                    }
                    ad.animations[anim.name] = anim;
                }
                data.armatures[ad.name] = ad;
            }
            return data;
        }
    }

    public class UnityFactory
    {
        public static readonly UnityFactory factory = new UnityFactory();
        readonly Dictionary<string, DragonBonesData> data = new Dictionary<string, DragonBonesData>();

        UnityFactory() { Engine.Resetting += () => data.Clear(); }

        public DragonBonesData GetDragonBonesData(string name)
        {
            return name != null && data.TryGetValue(name, out var d) ? d : null;
        }

        /// <summary>Keeps the skeleton (and its texture atlas) downloaded by the game under the given name.</summary>
        public void setBoneAssets(MyTextAssets dragonBonesJSON, string textureAtlasJSON, Texture2D texture, string name)
        {
            if (dragonBonesJSON == null || string.IsNullOrEmpty(dragonBonesJSON.myText)) return;
            data[name] = DragonBonesData.Parse(dragonBonesJSON.myText, name);
        }

        public void RemoveDragonBonesData(string name) { data.Remove(name); }

        public UnityArmatureComponent BuildArmatureComponent(string armatureName, string dragonBonesName = null, string skinName = null,
            string textureAtlasName = null, GameObject gameObject = null)
        {
            // skinName and textureAtlasName are ignored. The armature gets the displays of every
            // skin in the file merged together, and when two skins list the same slot, the later
            // skin's list replaces the earlier one's. The runtime builds only the named skin, or
            // the default one.
            var d = GetDragonBonesData(dragonBonesName ?? string.Empty) ?? data.Values.FirstOrDefault(x => x.armatures.ContainsKey(armatureName));
            if (d == null || !d.armatures.TryGetValue(armatureName, out var ad)) return null;
            var go = gameObject ?? new GameObject(armatureName);
            var c = go.AddComponent<UnityArmatureComponent>();
            c.Build(ad);
            return c;
        }
    }

    public class Slot
    {
        readonly List<DisplayData> displays;
        public readonly string name;
        public int displayIndex;
        internal Slot(string name, List<string> displayNames)
        {
            this.name = name;
            displays = displayNames.Select(n => new DisplayData { name = n }).ToList();
            displayIndex = displays.Count > 0 ? 0 : -1;
        }
        public List<DisplayData> rawDisplayDatas { get { return displays; } }
        public List<object> displayList { get { return displays.Cast<object>().ToList(); } }
        /// <summary>The name of the display shown, or null when none is.</summary>
        public string displayName { get { return displayIndex >= 0 && displayIndex < displays.Count ? displays[displayIndex].name : null; } }
    }

    public class Armature
    {
        internal readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public string name { get; internal set; }
        public Slot GetSlot(string name) { return name != null && slots.TryGetValue(name, out var s) ? s : null; }
        public List<Slot> GetSlots() { return slots.Values.ToList(); }
    }

    public class AnimationState
    {
        public string name;
        public float currentTime;
        public float totalTime;
        public int playTimes;
        public int currentPlayTimes;
        public bool isCompleted;
    }

    public class Animation
    {
        internal ArmatureData data;
        internal UnityArmatureComponent owner;
        public AnimationState lastAnimationState { get; private set; }
        public string lastAnimationName { get { return lastAnimationState?.name; } }
        public bool isPlaying { get { return lastAnimationState != null && !lastAnimationState.isCompleted; } }
        public float timeScale = 1;
        public List<string> animationNames { get { return data.animations.Keys.ToList(); } }

        public bool HasAnimation(string name) { return name != null && data.animations.ContainsKey(name); }

        /// <summary>playTimes -1: as the data says; 0: for ever.</summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            if (animationName == null) animationName = lastAnimationName ?? data.animations.Keys.FirstOrDefault();
            if (animationName == null || !data.animations.TryGetValue(animationName, out var a)) return null;
            lastAnimationState = new AnimationState
            {
                name = a.name, totalTime = a.duration, playTimes = playTimes < 0 ? a.playTimes : playTimes
            };
            owner.Send(EventObject.START, null);
            return lastAnimationState;
        }
        /// <summary>
        /// fadeInTime is ignored: the animation starts at once, as Play does, with no blending from
        /// the one before. The runtime fades it in over that many seconds.
        /// </summary>
        public AnimationState FadeIn(string animationName, float fadeInTime = -1, int playTimes = -1) { return Play(animationName, playTimes); }
        /// <summary>
        /// The name is ignored, and the last animation state is the one stopped, with no event
        /// sent. The runtime stops only the named state, or every state when the name is null.
        /// </summary>
        public void Stop(string animationName = null) { if (lastAnimationState != null) lastAnimationState.isCompleted = true; }

        internal void Advance(float dt)
        {
            var s = lastAnimationState;
            if (s == null || s.isCompleted) return;
            var a = data.animations[s.name];
            float from = s.currentTime;
            s.currentTime += dt * timeScale;
            foreach (var e in a.events)
                if (e.Key >= from && e.Key < s.currentTime && e.Key < s.totalTime) owner.Send(EventObject.FRAME_EVENT, e.Value);
            if (s.currentTime < s.totalTime) return;
            s.currentPlayTimes++;
            if (s.playTimes > 0 && s.currentPlayTimes >= s.playTimes)
            {
                s.currentTime = s.totalTime;
                s.isCompleted = true;
                owner.Send(EventObject.COMPLETE, null);
            }
            else
            {
                s.currentTime -= s.totalTime;
                owner.Send(EventObject.LOOP_COMPLETE, null);
            }
        }
    }

    public class UnityArmatureComponent : MonoBehaviour, ITickable
    {
        /// <summary>Seconds an animation lasts when its data gives no length.</summary>
        public const float PlaceholderLength = 0.5f;
        readonly Dictionary<string, List<ListenerDelegate<EventObject>>> listeners = new Dictionary<string, List<ListenerDelegate<EventObject>>>();
        public Armature armature { get; private set; }
        public Animation animation { get; private set; }

        internal void Build(ArmatureData data)
        {
            armature = new Armature { name = data.name };
            foreach (var s in data.slots)
                armature.slots[s] = new Slot(s, data.displays.TryGetValue(s, out var d) ? d : new List<string>());
            animation = new Animation { data = data, owner = this };
        }

        public void AddEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (!listeners.TryGetValue(type, out var list)) listeners[type] = list = new List<ListenerDelegate<EventObject>>();
            list.Add(listener);
        }
        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener) { AddEventListener(type, listener); }
        public void RemoveEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (listeners.TryGetValue(type, out var list)) list.Remove(listener);
        }
        public void RemoveDBEventListener(string type, ListenerDelegate<EventObject> listener) { RemoveEventListener(type, listener); }
        public bool HasEventListener(string type) { return listeners.TryGetValue(type, out var list) && list.Count > 0; }
        public bool HasDBEventListener(string type) { return HasEventListener(type); }

        internal void Send(string type, string name)
        {
            if (!listeners.TryGetValue(type, out var list)) return;
            var evt = new EventObject { type = type, name = name, armature = armature, animationState = animation.lastAnimationState };
            foreach (var l in list.ToList()) Engine.Guard(() => l(type, evt));
        }

        public void Tick(float dt) { if (animation != null) animation.Advance(dt); }
    }
}
