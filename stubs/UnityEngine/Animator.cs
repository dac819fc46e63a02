// Stand-in for the game engine's Animator (not the engine): parameters, and the clips that the start
// declares, whose events are sent as messages to the Animator's GameObject in scaled time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;

        public AnimationEvent() { }

        public AnimationEvent(float time, string functionName, int intParameter = 0)
        {
            this.time = time;
            this.functionName = functionName;
            this.intParameter = intParameter;
        }
    }

    public struct AnimatorStateInfo
    {
        /// <summary>
        /// Only length is kept here, while Unity's AnimatorStateInfo also gives the state's hash,
        /// normalized time and more.
        /// </summary>
        public float length;
    }

    public class Animator : Behaviour
    {
        private const float DEFAULT_LENGTH = 0.3f;
        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        private class Clip
        {
            public string name, next, exit;
            public float length;
            public bool loop;
            public AnimationEvent[] events;
        }

        /// <summary>The clip that plays when the Animator starts.</summary>
        public string entry;

        private Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
        private Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private List<int> triggers = new List<int>();
        private Clip current;
        private float clipTime;
        private bool begun, finished;

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char ch in name) hash = hash * 31 + ch;
            names[hash] = name;
            return hash;
        }

        /// <summary>Declares a clip: name is the trigger, bool or state that starts it.</summary>
        public void AddClip(string name, float length, bool loop = false, string next = null, string exit = null, params AnimationEvent[] events)
        {
            clips[name] = new Clip { name = name, length = length, loop = loop, next = next, exit = exit, events = events };
        }

        /// <summary>Bools that are true and triggers not yet used, by name.</summary>
        public IEnumerable<string> SetParameters
        {
            get { return bools.Where(b => b.Value).Select(b => b.Key).Concat(triggers).Select(h => names[h]).ToList(); }
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

        public void SetTrigger(int id)
        {
            if (!triggers.Contains(id)) triggers.Add(id);
            if (begun) UseTriggers();
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

        public void SetBool(int id, bool value)
        {
            bool was = GetBool(id);
            bools[id] = value;
            // In this stub, a bool that turns true starts the clip of the same name at once. In
            // Unity a parameter changes the state only through the controller's transitions.
            if (!begun || was == value || !clips.TryGetValue(names[id], out Clip clip)) return;
            if (value) Begin(clip);
            else if (current == clip) Begin(clip.exit ?? entry);
        }

        public bool GetBool(string name) { return GetBool(StringToHash(name)); }

        public bool GetBool(int id) { return bools.TryGetValue(id, out bool value) && value; }

        public void Play(string stateName)
        {
            begun = true;
            Begin(stateName);
        }

        /// <summary>
        /// This stub ignores layerIndex and holds a single current clip, while Unity reports the
        /// state of the given layer. With no clip it answers a fixed 0.3 s.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Clip clip = begun ? current : entry != null && clips.ContainsKey(entry) ? clips[entry] : null;
            return new AnimatorStateInfo { length = clip != null ? clip.length : DEFAULT_LENGTH };
        }

        private void UseTriggers()
        {
            foreach (int id in triggers.ToList())
                if (clips.TryGetValue(names[id], out Clip clip))
                {
                    triggers.Remove(id);
                    Begin(clip);
                }
        }

        private void Begin(string name) { Begin(name != null && clips.TryGetValue(name, out Clip clip) ? clip : null); }

        private void Begin(Clip clip)
        {
            current = clip;
            clipTime = 0;
            finished = false;
        }

        /// <summary>Advances the playing clip and sends the events it passes.</summary>
        internal void Tick(float dt)
        {
            if (!begun)
            {
                begun = true;
                Begin(entry);
                if (current != null)
                {
                    foreach (AnimationEvent e in current.events.Where(e => e.time <= 0f).ToList()) Fire(e);
                    clipTime = 1e-6f;
                }
                UseTriggers();
            }
            Clip clip = current;
            if (clip == null || finished || dt <= 0) return;
            float from = clipTime, to = clipTime + dt;
            while (clip == current)
            {
                bool ends = to >= clip.length;
                foreach (AnimationEvent e in clip.events)
                    if (e.time >= from && (e.time < to || ends && e.time <= clip.length) && clip == current)
                        Fire(e);
                if (clip != current) return;
                if (!ends) { clipTime = to; return; }
                if (!clip.loop)
                {
                    clipTime = clip.length;
                    if (clip.next != null) Begin(clip.next);
                    else finished = true;
                    return;
                }
                to -= clip.length;
                from = 0;
                if (clip.length <= 0) return;
            }
        }

        private void Fire(AnimationEvent e)
        {
            if (!Engine.SendMessage(gameObject, e.functionName, e.intParameter))
                Debug.Log("AnimationEvent '" + e.functionName + "' has no receiver on " + name);
        }

        internal override Component CloneFor(GameObject owner)
        {
            var a = (Animator)base.CloneFor(owner);
            a.bools = new Dictionary<int, bool>(bools);
            a.triggers = new List<int>(triggers);
            a.clips = clips;
            a.current = null;
            a.begun = false;
            return a;
        }
    }
}
