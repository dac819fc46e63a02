// Stand-in for the game engine's scripting API (not the engine): objects, components, transforms
// and the player loop that the start drives. Written from the game's calls; no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Only the name is returned here, unlike Unity, whose ToString also appends the object's
        /// type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            // The copy keeps the source's name unchanged, unlike Unity, which appends "(Clone)" to
            // the name of the instantiated root.
            GameObject copy = Engine.CloneTree(source, null, map);
            foreach (Object o in map.Values.ToList())
                if (o is Component c) Engine.RemapFields(c, map);
            Engine.Wake(copy);
            return map[original];
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        private bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            SetTransform(new Transform());
            Engine.Register(this);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

        internal void SetTransform(Transform t)
        {
            Transform old = transform;
            t.gameObject = this;
            if (old != null)
            {
                t.CopyFrom(old);
                components[0] = t;
            }
            else components.Insert(0, t);
            transform = t;
        }

        internal void SetActiveQuiet(bool value) { active = value; }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            if (!value && was) Engine.Deactivate(this);
            active = value;
            if (value && activeInHierarchy) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || (!(transform is RectTransform) && Engine.IsUIType(type)))
                SetTransform(new RectTransform());
            if (type == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && !Engine.building) Engine.WakeComponent(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject g, List<T> list)
        {
            list.AddRange(g.components.OfType<T>());
            foreach (Transform child in g.transform.children)
                if (child.gameObject.activeSelf) Collect(child.gameObject, list);
        }

        /// <summary>
        /// Inactive objects on the way up are searched too, unlike Unity's GetComponentInParent
        /// without includeInactive, which returns components on active objects only.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// A tag that was never defined simply compares false here, whereas Unity logs an error
        /// that the tag is not defined.
        /// </summary>
        public bool CompareTag(string value) { return tag == value; }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws for an
        /// undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string value)
        {
            return Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string value) { return gameObject.CompareTag(value); }

        /// <summary>A copy for Instantiate; engine types with inner state override it.</summary>
        internal virtual Component CloneFor(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (gameObject.activeInHierarchy && awoken) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }

        internal override Component CloneFor(GameObject owner)
        {
            var b = (Behaviour)base.CloneFor(owner);
            b.awoken = b.started = false;
            return b;
        }
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeTime;
        internal int resumeFrame;
        internal WWW request;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine();
            if (!gameObject.activeInHierarchy)
            {
                // Unity reports this through its error log and returns null, while this stub
                // writes a plain log line and returns a coroutine that never runs.
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return co;
            }
            co.stack.Push(routine);
            Engine.Step(this, co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
            coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }

        internal override Component CloneFor(GameObject owner)
        {
            var m = (MonoBehaviour)base.CloneFor(owner);
            m.coroutines = new List<Coroutine>();
            return m;
        }
    }

    public class YieldInstruction { }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        /// <summary>
        /// Only position and scale are kept and there is no rotation, so unlike Unity the world
        /// position is just the parent's position plus the local position scaled by the parent's
        /// lossy scale.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set
            {
                if (parentTransform is null) { localPosition = value; return; }
                Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
            bool isActive = gameObject.activeInHierarchy;
            if (!Engine.building && wasActive != isActive)
            {
                if (isActive) Engine.Wake(gameObject); else Engine.Deactivate(gameObject);
            }
        }

        public void Translate(Vector3 translation) { position = position + translation; }

        /// <summary>
        /// The axis argument is ignored and the point is always turned about the z axis; unlike
        /// Unity, no rotation of the transform itself changes, since this stub keeps none.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            float rad = angle * Mathf.Deg2Rad, cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
            Vector3 d = position - point;
            position = point + new Vector3(d.x * cos - d.y * sin, d.x * sin + d.y * cos, d.z);
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            parentTransform = other.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(other)] = this;
            children = other.children;
            foreach (Transform child in children) child.parentTransform = this;
        }

        internal override Component CloneFor(GameObject owner)
        {
            var t = (Transform)base.CloneFor(owner);
            t.parentTransform = null;
            t.children = new List<Transform>();
            return t;
        }

        internal void Detach()
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = null;
        }

        internal void Attach(Transform newParent)
        {
            parentTransform = newParent;
            newParent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// Always centred on the local origin, as if the pivot were (0.5, 0.5); Unity's rect
        /// follows the actual pivot.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }

        /// <summary>
        /// Here this is just the local position, with anchors and pivot ignored, whereas Unity
        /// measures it from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public static class Time
    {
        private static float scale = 1f;
        /// <summary>
        /// Plain writable fields that only Engine.Frame advances; in Unity they are read-only, and
        /// realtimeSinceStartup there follows wall-clock time rather than the frame steps passed
        /// in.
        /// </summary>
        public static float deltaTime, time, realtimeSinceStartup;

        /// <summary>Between 0 and 100, as in the engine: another value is refused with a log line.</summary>
        public static float timeScale
        {
            get { return scale; }
            set { if (value >= 0f && value <= 100f) scale = value; else Debug.Log("Time.timeScale is out of range"); }
        }
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output, while Unity writes to its own log and console.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
    }

    /// <summary>
    /// The player loop that the start drives: scene builders, frames, messages, coroutines and destroys.
    /// </summary>
    public static class Engine
    {
        private static List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static List<(Object target, float time)> destroys = new List<(Object, float)>();
        private static string pendingScene;
        private static GameObject prefabs;
        private static float fixedTime;
        internal static bool building;

        public static IEnumerable<GameObject> Objects { get { return objects.Where(g => !g.destroyed).ToList(); } }

        /// <summary>Inactive holder of the current scene's prefabs: they never run, copies do.</summary>
        public static Transform Prefabs
        {
            get
            {
                if (!prefabs)
                {
                    prefabs = new GameObject("Prefabs");
                    prefabs.SetActive(false);
                }
                return prefabs.transform;
            }
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("No scene named " + name);
            foreach (GameObject g in Objects) if (g.transform.parent is null) DestroyNow(g);
            objects.Clear();
            destroys.Clear();
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (GameObject g in Objects)
                if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) WakeComponent(c);
        }

        internal static void RequestLoad(string name) { pendingScene = name; }

        /// <summary>Forgets every object, scene and setting, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            objects = new List<GameObject>();
            destroys = new List<(Object, float)>();
            scenes.Clear();
            pendingScene = null;
            prefabs = null;
            fixedTime = 0;
            Time.timeScale = 1f;
            Time.time = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0;
            PlayerPrefs.Reset();
            Physics2D.Reset();
            Input.Reset();
        }

        /// <summary>One frame: Start, FixedUpdate with physics per 0.02 s, Update, animators, coroutines, destroys.</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            RunStarts();

            float frameDelta = Time.deltaTime;
            fixedTime += frameDelta;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Behaviour b in Running<Behaviour>()) if (b.started && b.isActiveAndEnabled) Send(b, "FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            foreach (Behaviour b in Running<Behaviour>()) if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            foreach (Animator a in Running<Animator>()) if (a.isActiveAndEnabled) a.Tick(Time.deltaTime);
            foreach (MonoBehaviour m in Running<MonoBehaviour>())
                foreach (Coroutine co in m.coroutines.ToList())
                {
                    if (co.done || !m.gameObject.activeInHierarchy || m.destroyed) continue;
                    co.request?.Wait();
                    if (co.resumeFrame <= Time.frameCount && co.resumeTime <= Time.time)
                    {
                        co.request = null;
                        Step(m, co);
                    }
                    if (co.done) m.coroutines.Remove(co);
                }

            RunDestroys();
            Input.EndFrame();

            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadScene(next);
            }
        }

        /// <summary>The destroys that are due; input events' come before the next physics step, as in the engine.</summary>
        public static void RunDestroys()
        {
            foreach (var d in destroys.ToList())
                if (d.time <= Time.time)
                {
                    destroys.Remove(d);
                    DestroyNow(d.target);
                }
            objects.RemoveAll(g => g.destroyed);
        }

        /// <summary>Start on each component that has not had it; input events come after it, as in the engine.</summary>
        public static void RunStarts()
        {
            foreach (Behaviour b in Running<Behaviour>())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        private static List<T> Running<T>()
        {
            return objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();
        }

        internal static void Register(GameObject g) { objects.Add(g); }

        internal static bool IsUIType(Type type)
        {
            return type.Namespace == "UnityEngine.UI" || type.Name == "EventTrigger";
        }

        /// <summary>Runs a coroutine until its next yield.</summary>
        internal static void Step(MonoBehaviour owner, Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) { co.stack.Push(nested); continue; }
                // WaitForEndOfFrame and any other plain yielded value wait until the next frame
                // here, whereas Unity resumes after WaitForEndOfFrame at the end of the same
                // frame.
                co.resumeFrame = Time.frameCount + 1;
                co.resumeTime = yielded is WaitForSeconds w ? Time.time + w.seconds : 0f;
                co.request = yielded as WWW;
                return;
            }
            co.done = true;
        }

        /// <summary>Sends a message by name to one component, as the engine does: private or public, with or without its argument.</summary>
        internal static void Send(Component c, string method, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), method);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static bool SendMessage(GameObject g, string method, object arg = null)
        {
            bool received = false;
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
                if (Find(m.GetType(), method) != null)
                {
                    received = true;
                    Send(m, method, arg);
                }
            return received;
        }

        private static MethodInfo Find(Type type, string method)
        {
            if (methods.TryGetValue((type, method), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(Component); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == method && mi.GetParameters().Length <= 1);
            return methods[(type, method)] = found;
        }

        internal static void Report(Exception e) { Console.WriteLine("Exception: " + e); }

        internal static void WakeComponent(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        /// <summary>Awake (first time) and OnEnable on every component of an object that has just become active.</summary>
        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (Component c in g.components.ToList()) WakeComponent(c);
            foreach (Transform child in g.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static void Deactivate(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (Component c in g.components.ToList())
            {
                if (c is Behaviour b && b.enabled && b.awoken) Send(b, "OnDisable");
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
            foreach (Transform child in g.transform.children.ToList()) Deactivate(child.gameObject);
        }

        internal static void ScheduleDestroy(Object target, float time) { destroys.Add((target, time)); }

        internal static void DestroyNow(Object target)
        {
            if (!target) return;
            if (target is GameObject g)
            {
                if (!building) Deactivate(g);
                g.transform.Detach();
                DestroyTree(g);
            }
            else if (target is Component c)
            {
                if (c is Behaviour b && b.enabled && b.awoken && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else target.destroyed = true;
        }

        private static void DestroyTree(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in g.components)
            {
                if (c is Behaviour b && b.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
            }
            g.destroyed = true;
        }

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            bool wasBuilding = building;
            building = true;
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            building = wasBuilding;
            copy.components.Clear();
            foreach (Component c in source.components)
            {
                Component cc = c.CloneFor(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            copy.transform = (Transform)copy.components[0];
            if (!source.activeSelf) copy.SetActiveQuiet(false);
            map[source] = copy;
            if (parent != null) copy.transform.Attach(parent);
            else copy.transform.localPosition = source.transform.position;
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>Fields of a copy that point inside the copied hierarchy point at the copies.</summary>
        internal static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                if (t.Namespace == "UnityEngine") continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is IList list && f.FieldType.IsGenericType && !f.FieldType.IsArray)
                    {
                        var copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object item in list) copy.Add(item is Object io && map.TryGetValue(io, out Object m) ? m : item);
                        f.SetValue(c, copy);
                    }
                }
            }
        }
    }
}
