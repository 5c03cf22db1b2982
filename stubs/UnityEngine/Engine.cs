// Stand-in for the Unity engine: the player loop that the host drives. Engine.Frame, Engine.Prefab,
// Engine.RegisterScene and Engine.Reset are the host-facing members (not Unity's); the rest is internal.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int nextHandle;
        public readonly int handle = ++nextHandle;
        public string name;
        public bool isLoaded = true;
        public SceneData(string name) { this.name = name; }
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static SceneData ActiveScene;
        internal static SceneData DontDestroyScene;
        internal static bool buildingAsset;
        internal static int deferDepth;
        internal static int phase;
        internal const int UpdatePhase = 0, FixedPhase = 1, EndOfFramePhase = 2;
        /// <summary>Stand-ins that keep state of their own drop it here.</summary>
        internal static event Action Resetting;

        static Engine() { Reset(); }

        /// <summary>Host: makes a prefab, an asset that lives in no scene and gets no messages.</summary>
        public static GameObject Prefab(string name, Transform parent = null)
        {
            buildingAsset = true;
            try
            {
                var go = new GameObject(name);
                if (parent != null) go.transform.SetParent(parent, false);
                return go;
            }
            finally { buildingAsset = false; }
        }

        /// <summary>Host: the builder that makes a scene's content when it is loaded.</summary>
        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

        /// <summary>Host: drops every object, scene, coroutine and input, and restarts time.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            sceneBuilders.Clear();
            SceneManagement.SceneManager.pending.Clear();
            Physics.Reset();
            deferDepth = 0;
            buildingAsset = false;
            ActiveScene = new SceneData("Untitled");
            scenes.Add(ActiveScene);
            DontDestroyScene = new SceneData("DontDestroyOnLoad");
            Time.Reset();
            Input.Reset();
            QualitySettings.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>Host: runs one frame of dt seconds of real time: fixed steps, Start, Update,
        /// coroutines, LateUpdate, end of frame, then the destroys that are due.</summary>
        public static void Frame(float dt)
        {
            Time.BeginFrame(dt);
            Input.BeginFrame();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1E-06f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.Tick();
                phase = FixedPhase;
                Time.inFixedStep = true;
                StartPending();
                Broadcast("FixedUpdate");
                Physics.Step();
                Time.inFixedStep = false;
                ResumeCoroutines();
            }
            phase = UpdatePhase;
            SceneManagement.SceneManager.Progress();
            StartPending();
            Broadcast("Update");
            ResumeCoroutines();
            Broadcast("LateUpdate");
            phase = EndOfFramePhase;
            ResumeCoroutines();
            phase = UpdatePhase;
            foreach (var p in pendingDestroy.ToArray())
            {
                if (p.Value > Time.time) continue;
                pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b != null && !b.destroyed && b.isEnabled && b.awoken) yield return b;
                }
            }
        }

        static void StartPending()
        {
            foreach (var b in LiveBehaviours())
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                Send(b, "Start");
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (var b in LiveBehaviours())
                if (b.started && b.isActiveAndEnabled) Send(b, message);
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            MethodInfo m;
            if (methodCache.TryGetValue((type, name), out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsAbstract);
                if (m != null) break;
            }
            methodCache[(type, name)] = m;
            return m;
        }

        /// <summary>Calls the message on the behaviour if it has it; an exception is logged, as the engine does.</summary>
        internal static bool Send(MonoBehaviour b, string name, params object[] args)
        {
            var m = FindMessage(b.GetType(), name);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
                var routine = result as IEnumerator;
                // Any message that returns an IEnumerator is started as a coroutine here, Awake
                // and Update included; Unity does this only for some messages, such as Start, and
                // reports an error when Awake or Update is written as a coroutine.
                if (routine != null && b.owner.activeInHierarchy) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // ---- activation ----

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            if (c is Transform)
            {
                go.transformComponent = (Transform)c;
                go.components.Insert(0, c);
            }
            else go.components.Add(c);
        }

        internal static RectTransform MakeRect(GameObject go)
        {
            var old = go.transformComponent;
            if (old is RectTransform) return (RectTransform)old;
            var rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            go.components.Remove(old);
            old.destroyed = true;
            Attach(go, rt);
            rt.parentTransform = old.parentTransform;
            if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
            foreach (var child in old.children) { child.parentTransform = rt; rt.children.Add(child); }
            return rt;
        }

        internal static bool Live(GameObject go) { return deferDepth == 0 && !go.isAsset && !go.destroyed && go.activeInHierarchy; }

        /// <summary>Awake, then OnEnable, for each behaviour of the subtree that has become active.</summary>
        internal static void ActivatePass(GameObject go)
        {
            if (!Live(go)) return;
            foreach (var c in go.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                if (!Live(go)) return;
                if (b.isEnabled && !b.enableSent && !b.destroyed)
                {
                    b.enableSent = true;
                    Send(b, "OnEnable");
                }
            }
            foreach (var child in go.transform.children.ToArray()) ActivatePass(child.gameObject);
        }

        internal static void DeactivatePass(GameObject go)
        {
            if (go.isAsset) return;
            foreach (var c in go.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null) continue;
                StopCoroutines(b);
                DisableOne(b);
            }
            foreach (var child in go.transform.children.ToArray()) DeactivatePass(child.gameObject);
        }

        internal static void DisableOne(Behaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            if (b is MonoBehaviour) Send((MonoBehaviour)b, "OnDisable");
        }

        // ---- destruction ----

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                DeactivatePass(go);
                DestroyTree(go);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                return;
            }
            var c = obj as Component;
            if (c != null)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                var b = c as MonoBehaviour;
                if (b != null)
                {
                    StopCoroutines(b);
                    DisableOne(b);
                    if (b.awoken && !c.owner.isAsset) Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.owner.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b != null && b.awoken && !go.isAsset) Send(b, "OnDestroy");
            }
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---- queries ----

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.sceneData == null || !go.sceneData.isLoaded) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static IEnumerable<Component> InChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            foreach (var c in go.GetComponents(type)) yield return c;
            foreach (var child in go.transform.children.ToArray())
                foreach (var c in InChildren(child.gameObject, type, includeInactive)) yield return c;
        }

        internal static IEnumerable<Component> InParents(GameObject go, Type type)
        {
            // Components of inactive ancestors are returned too, since nothing on the way up
            // checks activeInHierarchy; Unity's GetComponentsInParent leaves them out unless
            // includeInactive is set.
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.GetComponents(type)) yield return c;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (sourceGo == null)
            {
                var copy = (Object)CloneValue(original, map, true);
                copy.objectName = original.name + "(Clone)";
                return copy;
            }
            deferDepth++;
            GameObject root;
            try
            {
                root = CopyTree(sourceGo, map);
                foreach (var pair in map.ToArray())
                {
                    var src = pair.Key as Component;
                    if (src != null && !(src is Transform)) CopyFields(src, pair.Value, map);
                }
                root.objectName = sourceGo.name + "(Clone)";
                var t = root.transform;
                t.localPosition = sourceGo.transform.localPosition;
                t.localRotation = sourceGo.transform.localRotation;
                if (parent != null) t.SetParent(parent, position.HasValue);
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            finally { deferDepth--; }
            ActivatePass(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            map[src] = go;
            map[src.transform] = go.transform;
            go.active = src.active;
            go.layer = src.layer;
            go.tag = src.tag;
            var st = src.transform;
            var t = go.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            var srt = st as RectTransform;
            if (srt != null)
            {
                var rt = (RectTransform)t;
                rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot; rt.sizeDelta = srt.sizeDelta;
            }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)copy).isEnabled = b.isEnabled;
                map[c] = copy;
            }
            foreach (var child in st.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.parentTransform = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields the engine serializes: public ones and those marked [SerializeField],
        /// not static, readonly or [NonSerialized], down to the engine's own base classes.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), map, false));
        }

        static object CloneValue(object v, Dictionary<object, object> map, bool cloneObject)
        {
            // A null field stays null in the clone here, while Unity's serializer gives a field of
            // a [Serializable] class a fresh instance instead of null.
            if (v == null) return null;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is Type || v is Delegate) return v;
            object mapped;
            // A plain object reached twice is copied once, and every field that held it gets that
            // one copy through the map; Unity's serializer, without [SerializeReference], gives
            // each field its own copy.
            if (!type.IsValueType && map.TryGetValue(v, out mapped)) return mapped;
            if (v is Object && !cloneObject) return v;
            if (type.IsArray)
            {
                var arr = (Array)v;
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, false), i);
                return copy;
            }
            // Dictionaries are copied entry by entry here; Unity does not serialize dictionaries,
            // so in Unity a clone keeps the dictionary its field initializer made.
            if (v is IDictionary)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (DictionaryEntry e in (IDictionary)v) copy[CloneValue(e.Key, map, false)] = CloneValue(e.Value, map, false);
                return copy;
            }
            if (v is IList)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (var e in (IList)v) copy.Add(CloneValue(e, map, false));
                return copy;
            }
            // Other types from System namespaces, such as a HashSet or a Queue, end up shared by
            // reference between original and clone; Unity would not serialize such a field, so its
            // clone keeps the initializer's value.
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return v;
            if (type.IsValueType && SerializedFields(type).Length == 0) return v;
            // Any other class is copied field by field here, whether or not it is marked
            // [Serializable]; Unity skips fields whose class lacks that attribute, leaving the
            // clone with whatever its constructor set.
            object result = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            if (!type.IsValueType) map[v] = result;
            CopyFields(v, result, map);
            return result;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner) c.done = true;
        }

        static void ResumeCoroutines()
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready()) c.Advance();
            coroutines.RemoveAll(c => c.done);
        }
    }
}
