// Stands in for the engine's animation: Animator keeps its parameters and the state played on each layer, and plays the controller's part given as plain data; no clips play.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }

    // an event of a clip: the method sent to the animator's object when the clip reaches time (seconds)
    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>A state of the animator controller asset, as plain data (there is no asset): the state it moves to
    /// when its clip ends, and the clip's events.</summary>
    [Serializable]
    public class AnimatorStateData
    {
        public string name;
        public string next;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public struct AnimationInfo
    {
        public AnimationClip clip;
        public float weight;
    }

    public struct AnimatorStateInfo
    {
        internal int shortHash;
        public int nameHash;
        public float normalizedTime;
        public float length;
        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == nameHash || h == shortHash;
        }
    }

    public class Animator : Behaviour
    {
        // every state counts as this long (there are no clips to measure)
        internal const float StateLength = 1f;
        const string DefaultState = "Default";

        class State { public string name; public int hash, shortHash; public float time; public AnimatorStateData data; }

        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<int, State> states = new Dictionary<int, State>();
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;
        public RuntimeAnimatorController runtimeAnimatorController;
        // the controller's part, as a scene or prefab file gives it: a state not named here holds when its clip ends
        public List<AnimatorStateData> controller = new List<AnimatorStateData>();

        // CRC-32 of the UTF-8 text
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        static string LayerName(int layer) { return layer == 0 ? "Base Layer" : "Layer " + layer; }

        State Layer(int layer)
        {
            State s;
            if (!states.TryGetValue(layer, out s)) states[layer] = s = Enter(layer, DefaultState);
            return s;
        }

        static string FullName(int layer, string name) { return name.Contains(".") ? name : LayerName(layer) + "." + name; }

        State Enter(int layer, string name)
        {
            string shortName = name.Substring(name.LastIndexOf('.') + 1);
            return Known(layer, new State { name = shortName, hash = StringToHash(FullName(layer, name)), shortHash = StringToHash(shortName) });
        }

        // the controller's data for the state, if it has some
        State Known(int layer, State s)
        {
            s.data = controller.Find(d => StringToHash(FullName(layer, d.name)) == s.hash);
            return s;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            layer = layer < 0 ? 0 : layer;
            State s = Enter(layer, stateName);
            s.time = normalizedTime > 0f ? normalizedTime * StateLength : 0f;
            states[layer] = s;
        }
        // a state given by the hash of its full path
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            layer = layer < 0 ? 0 : layer;
            states[layer] = Known(layer, new State { name = "", hash = stateNameHash, time = normalizedTime > 0f ? normalizedTime * StateLength : 0f });
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            State s = Layer(layer);
            return new AnimatorStateInfo { nameHash = s.hash, shortHash = s.shortHash, normalizedTime = s.time / StateLength, length = StateLength };
        }
        public AnimationInfo[] GetCurrentAnimationClipState(int layer)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = Layer(layer).name;
            clip.length = StateLength;
            return new AnimationInfo[] { new AnimationInfo { clip = clip, weight = 1f } };
        }

        // back to the default state on every layer, triggers cleared
        public void Rebind()
        {
            states.Clear();
            foreach (string k in new List<string>(bools.Keys)) if (triggers.Contains(k)) bools.Remove(k);
            triggers.Clear();
        }

        readonly HashSet<string> triggers = new HashSet<string>();
        public void SetTrigger(string name) { bools[name] = true; triggers.Add(name); }
        public void ResetTrigger(string name) { bools[name] = false; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetInteger(string name, int value) { ints[name] = value; }

        // the time spent in each layer's state advances; the clip's events it passes are sent to this object, and at
        // the clip's end the state moves to its next one
        void Update()
        {
            float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            Layer(0);
            foreach (KeyValuePair<int, State> p in new List<KeyValuePair<int, State>>(states))
            {
                State s = p.Value, now;
                float before = s.time;
                s.time += dt;
                if (s.data == null) continue;
                foreach (AnimationEvent e in s.data.events)
                    if (e.time >= before && e.time < s.time) SendMessage(e.functionName);
                if (!string.IsNullOrEmpty(s.data.next) && s.time >= StateLength && states.TryGetValue(p.Key, out now) && now == s)
                    states[p.Key] = Enter(p.Key, s.data.next);
            }
        }
    }

    // one clip slot of the legacy Animation component
    public class AnimationTrack
    {
        public string name;
        public AnimationClip clip;
        public float time;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationTrack> tracks = new Dictionary<string, AnimationTrack>();
        string playing;
        public AnimationTrack this[string name]
        {
            get
            {
                AnimationTrack t;
                if (!tracks.TryGetValue(name, out t))
                {
                    AnimationClip clip = new AnimationClip();
                    clip.name = name;
                    tracks[name] = t = new AnimationTrack { name = name, clip = clip };
                }
                return t;
            }
        }
        public bool Play(string name) { this[name].time = 0f; playing = name; return true; }
    }
}
