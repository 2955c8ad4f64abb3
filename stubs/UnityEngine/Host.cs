// Stand-in for the game engine's player loop (UnityEngine): scenes, frames, messages by reflection,
// coroutines, destruction at the end of the frame, instantiation. `Host` holds the few calls the host
// program needs: register and load a scene, run a frame, press or release a key, tap a button, send a
// physics contact.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<(GameObject target, string message, GameObject other)> stays = new List<(GameObject, string, GameObject)>();
        static int deferAwake, creatingPrefab;
        static bool inFrame;
        static string pendingScene;
        internal static string activeScene = "";
        public static readonly List<string> guiLabels = new List<string>();
        public static readonly List<string> openedUrls = new List<string>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Clears every object, static of the engine and key, and points PlayerPrefs at a folder.</summary>
        public static void Reset(string dataPath)
        {
            foreach (var g in objects.Where(g => !g.isPrefab && g.transform.parent == null).ToList()) DestroyNow(g);
            behaviours.Clear(); coroutines.Clear(); stays.Clear(); destroyQueue.Clear(); loads.Clear();
            guiLabels.Clear(); openedUrls.Clear(); pendingScene = null; inFrame = false; deferAwake = 0;
            // Seeds Random with a fixed value on every reset, so runs repeat, while Unity seeds it
            // differently at each start.
            Time.Reset(); Input.Reset(); Random.InitState(1);
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Reload();
        }

        /// <summary>Builds objects kept outside every scene (prefabs): no messages, not found by tag.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            creatingPrefab++;
            try { return build(); } finally { creatingPrefab--; }
        }
        internal static bool CreatingPrefab => creatingPrefab > 0;

        public static void LoadScene(string name)
        {
            // An unknown scene throws here, while Unity's SceneManager.LoadScene logs an error
            // instead.
            if (!scenes.ContainsKey(name)) throw new ArgumentException("no scene named " + name);
            if (inFrame) pendingScene = name; else LoadNow(name);
        }

        internal static void LoadNow(string name)
        {
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.keepOnLoad && !g.isPrefab).ToList()) DestroyNow(g);
            activeScene = name;
            deferAwake++;
            try { scenes[name](); } finally { deferAwake--; }
            AwakePending();
        }

        static void AwakePending()
        {
            foreach (var b in behaviours.ToList())
                if (!b.awoken && b && b.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, "Awake");
            if (b && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Added(Behaviour b)
        {
            if (b.gameObject.isPrefab || !(b is MonoBehaviour m)) return;
            behaviours.Add(m);
            if (deferAwake == 0 && b.gameObject.activeInHierarchy) Wake(m);
        }

        /// <summary>After an object's active flag or parent changed: wakes or enables what became active, disables what went inactive.</summary>
        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            if (!wasActive && g.activeInHierarchy) Activate(g);
            else if (wasActive && !g.activeInHierarchy) Deactivate(g);
        }

        internal static void Activate(GameObject g)
        {
            if (deferAwake > 0 || g.isPrefab) return;
            var active = Subtree(g).Where(o => o.activeInHierarchy).ToList();
            foreach (var a in active.SelectMany(o => o.components.OfType<Animator>())) a.Rebind();
            foreach (var b in active.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!b.awoken) Wake(b);
                else if (b.enabled) Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var b in Subtree(g).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if (b.awoken && b.enabled) Call(b, "OnDisable");
                StopCoroutines(b);
            }
        }

        internal static IEnumerable<GameObject> Subtree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

        /// <summary>The method a message by name calls on a behaviour of this type (private ones included), or null.</summary>
        public static MethodInfo Message(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a message by name on one behaviour, private ones included; an IEnumerator result runs as a coroutine.</summary>
        public static object Call(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = Message(b.GetType(), name);
            if (m == null) return null;
            object result;
            // An exception thrown by a message is rethrown with its own stack and ends the whole
            // frame here, while Unity logs it and goes on with the other scripts.
            try { result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (result is IEnumerator routine) b.StartCoroutine(routine);
            return result;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner) { foreach (var c in coroutines) if (c.owner == (object)owner) c.done = true; }

        static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext()) { c.done = true; return; }
            c.waiting = c.routine.Current;
            c.resumeAt = c.waiting is WaitForSeconds w ? Time.time + w.seconds
                : c.waiting is WaitForSecondsRealtime r ? Time.realtimeSinceStartup + r.seconds : 0;
            c.frame = Time.frameCount;
        }

        enum Phase { Update, Fixed, EndOfFrame }

        static void Resume(Phase phase)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready = c.waiting switch
                {
                    WaitForFixedUpdate _ => phase == Phase.Fixed,
                    WaitForEndOfFrame _ => phase == Phase.EndOfFrame,
                    WaitForSeconds _ => phase == Phase.Update && Time.time >= c.resumeAt,
                    WaitForSecondsRealtime _ => phase == Phase.Update && Time.realtimeSinceStartup >= c.resumeAt,
                    Coroutine other => phase == Phase.Update && other.done,
                    AsyncOperation op => phase == Phase.Update && op.isDone,
                    _ => phase == Phase.Update && c.frame < Time.frameCount,
                };
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- frames ----
        /// <summary>Runs one frame of 1/60 s real time: starts, fixed steps, updates, coroutines, animations, GUI, destruction, scene loads.</summary>
        public static void Frame()
        {
            inFrame = true;
            try
            {
                Time.BeginFrame();
                Input.BeginFrame();
                RunStarts();
                while (Time.NextFixedStep())
                {
                    Each("FixedUpdate");
                    Physics2D.Step(Time.fixedDeltaTime);
                    DeliverStays();
                    Resume(Phase.Fixed);
                    RunStarts();
                }
                Time.EndFixed();
                Each("Update");
                Resume(Phase.Update);
                foreach (var a in Live<Animator>()) a.Tick();
                Each("LateUpdate");
                guiLabels.Clear();
                Each("OnGUI");
                Resume(Phase.EndOfFrame);
                foreach (var op in loads.ToList()) op.Tick();
                FlushDestroyed();
                Input.EndFrame();
            }
            finally { inFrame = false; }
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadNow(s); }
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

        internal static IEnumerable<T> Live<T>() where T : Component =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => c).ToList();

        static void RunStarts()
        {
            foreach (var b in behaviours.ToList())
                if (b && b.awoken && !b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
        }

        static void Each(string message)
        {
            foreach (var b in behaviours.ToList())
                if (b && b.started && b.isActiveAndEnabled) Call(b, message);
        }

        // ---- destruction ----
        internal static void Destroy(Object o, float delay)
        {
            if (ReferenceEquals(o, null)) return;
            destroyQueue.Add((o, Time.time + delay));
        }

        static void FlushDestroyed()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time).ToList();
            destroyQueue.RemoveAll(d => d.at <= Time.time);
            // A Transform given to Destroy on its own is marked destroyed here while its object
            // stays, while Unity refuses to destroy a Transform and logs an error.
            foreach (var d in due) if (!d.target.destroyed) { if (d.target is GameObject g) DestroyNow(g); else if (d.target is Component c) DestroyNow(c); else d.target.destroyed = true; }
        }

        static void DestroyNow(GameObject g)
        {
            foreach (var o in Subtree(g).ToList())
                foreach (var c in o.components.ToList()) DestroyNow(c);
            foreach (var o in Subtree(g).ToList()) { o.destroyed = true; objects.Remove(o); }
            g.transform.parent?.children.Remove(g.transform);
        }

        static void DestroyNow(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (b.awoken && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                if (b.awoken) Call(b, "OnDestroy");
                StopCoroutines(b);
                behaviours.Remove(b);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        // ---- instantiation ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>();
            deferAwake++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            finally { deferAwake--; }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (copy.activeInHierarchy) Activate(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject from, Transform parent, Dictionary<object, object> map)
        {
            var to = new GameObject(from.name, from.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            map[from] = to;
            map[from.transform] = to.transform;
            to.tag = from.tag; to.layer = from.layer;
            to.SetActive(from.activeSelf);
            to.transform.SetParent(parent, false);
            to.transform.localPosition = from.transform.localPosition;
            to.transform.localRotation = from.transform.localRotation;
            to.transform.localScale = from.transform.localScale;
            if (from.transform is RectTransform rf) ((RectTransform)to.transform).CopyFrom(rf);
            foreach (var c in from.components.Where(c => !(c is Transform))) map[c] = to.AddComponent(c.GetType(), false);
            foreach (Transform child in from.transform.children) CopyTree(child.gameObject, to.transform, map);
            return to;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool engine = from.GetType().Namespace?.StartsWith("UnityEngine") == true;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            Type type = v.GetType();
            if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(type))
            {
                // Every instance field of a [Serializable] class is copied, including private ones
                // without [SerializeField], while Unity copies only the fields it serializes.
                object copy = Activator.CreateInstance(type, true);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map));
                return copy;
            }
            // Any other reference, such as a dictionary or an instance of a class without
            // [Serializable], is shared between the original and the clone here, while Unity does
            // not serialize such fields, so its clone keeps whatever its own initializers give.
            return v;
        }

        // ---- what the host passes in: keys, taps, contacts ----
        public static void PressKey(KeyCode key) => Input.Press(key);
        public static void ReleaseKey(KeyCode key) => Input.Release(key);

        /// <summary>
        /// A tap on a button: pointer down, pointer up, then its click list if it is interactable. A canvas
        /// group above it that is not interactable or lets taps through stops the tap (false).
        /// </summary>
        public static bool Click(Button button)
        {
            if (!Tappable(button)) return false;
            button.onPointerDown.Invoke();
            button.onPointerUp.Invoke();
            if (button.interactable) button.onClick.Invoke();
            return true;
        }

        public static bool Tappable(Button button) => button.GetComponentsInParent<CanvasGroup>().All(g => g.interactable && g.blocksRaycasts);

        /// <summary>Finds an active object by hierarchy path ("Canvas/Dialog/OK").</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            // A single name is matched only against objects without a parent here, while Unity's
            // GameObject.Find finds that name at any depth.
            GameObject g = objects.FirstOrDefault(o => o.transform.parent == null && o.name == parts[0] && o.activeInHierarchy);
            for (int i = 1; i < parts.Length && g != null; i++)
                g = g.transform.children.Select(c => c.gameObject).FirstOrDefault(o => o.name == parts[i] && o.activeInHierarchy);
            return g;
        }

        public static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

        public static IEnumerable<GameObject> ActiveObjects() => objects.Where(g => g.activeInHierarchy).ToList();

        /// <summary>
        /// Delivers a physics message from the solver: collisions get a Collision2D against the other body,
        /// triggers the other collider, a joint break the joint that held the other body (then removed).
        /// </summary>
        public static void Send(GameObject target, string message, GameObject other)
        {
            if (message.EndsWith("Stay2D")) { stays.RemoveAll(s => s.target == target && s.other == other); stays.Add((target, message, other)); }
            if (message.EndsWith("Exit2D")) stays.RemoveAll(s => s.target == target && s.other == other);
            Deliver(target, message, other);
        }

        /// <summary>Touching bodies get their stay message again on every fixed step, until the exit message or until one is gone.</summary>
        static void DeliverStays()
        {
            stays.RemoveAll(s => !s.target || !s.target.activeInHierarchy || (!ReferenceEquals(s.other, null) && (!s.other || !s.other.activeInHierarchy)));
            foreach (var (target, message, other) in stays.ToList()) Deliver(target, message, other);
        }

        static void Deliver(GameObject target, string message, GameObject other)
        {
            object arg = null;
            if (message.StartsWith("OnCollision"))
            {
                var own = target.GetComponent<Rigidbody2D>();
                var body = other?.GetComponent<Rigidbody2D>();
                Vector2 relative = (body ? body.velocity : Vector2.zero) - (own ? own.velocity : Vector2.zero);
                var collider = other?.GetComponent<Collider2D>();
                // The contact point is the target's own position, and the normal points from the
                // other body's position, rather than the real touching geometry that Unity
                // reports.
                var point = new ContactPoint2D { collider = collider, rigidbody = body, otherCollider = target.GetComponent<Collider2D>(),
                    point = target.transform.position, relativeVelocity = relative, normal = ((Vector2)(target.transform.position - (other ? other.transform.position : Vector3.zero))).normalized };
                arg = new Collision2D { collider = collider, otherCollider = point.otherCollider, rigidbody = body, relativeVelocity = relative, contacts = new[] { point } };
            }
            else if (message.StartsWith("OnTrigger")) arg = other?.GetComponent<Collider2D>();
            else if (message == "OnJointBreak2D")
            {
                var joint = target.GetComponents<Joint2D>().FirstOrDefault(j => other == null || j.connectedBody == other.GetComponent<Rigidbody2D>());
                arg = joint;
                if (joint != null) Destroy(joint, 0);
            }
            target.SendMessage(message, arg);
        }
    }
}
