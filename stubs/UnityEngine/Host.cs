// Stand-in for the Unity engine's player loop, scenes, resources, time, input, logging, player
// prefs and screen: not the real engine. Host is this stand-in's own API for the program that plays
// the engine's part (the example and the tests): it registers scenes and prefabs, feeds input and
// steps frames; the rest are the engine classes the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object target, float at)> pendingDestroys = new List<(Object, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<(int index, string name, Action build)> scenes = new List<(int, string, Action)>();
        internal static readonly Dictionary<int, string> layers = new Dictionary<int, string>();
        internal static readonly HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> mouseButtons = new HashSet<int>(), lastMouseButtons = new HashSet<int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Scene activeScene = new Scene("", -1);
        static Scene? pendingScene;
        static int deferDepth, assetDepth;
        static float fixedTimeAccumulator;
        static GameObject mouseOver;

        /// <summary>Raised at the start of every frame, before any script runs.</summary>
        public static event Action FrameStarted;
        /// <summary>Raised by Restart, for other stand-ins to clear their own state.</summary>
        public static event Action Reset;

        /// <summary>Everything Debug.Log* wrote, in order; errors start with "Error: ".</summary>
        public static readonly List<string> Logs = new List<string>();
        public static int ErrorCount { get; internal set; }
        public static bool QuitRequested { get; internal set; }
        public static Texture2D CursorTexture { get; internal set; }
        public static Vector3 MousePosition { get; set; }
        public static string PrefsFolder { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin-prefs");

        /// <summary>Ends the running game: every object, scene, prefab, input and log is gone; PlayerPrefs stay on disk.</summary>
        public static void Restart()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            prefabs.Clear();
            scenes.Clear();
            layers.Clear();
            buttons.Clear(); lastButtons.Clear(); keys.Clear(); lastKeys.Clear();
            mouseButtons.Clear(); lastMouseButtons.Clear(); axes.Clear();
            Physics.contacts.Clear();
            Logs.Clear();
            ErrorCount = 0;
            QuitRequested = false;
            CursorTexture = null;
            MousePosition = Vector3.zero;
            activeScene = new Scene("", -1);
            pendingScene = null;
            deferDepth = assetDepth = 0;
            fixedTimeAccumulator = 0;
            mouseOver = null;
            Time.Restart();
            Screen.Restart();
            Reset?.Invoke();
        }

        // ---- building scenes and prefabs ----

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes.Add((buildIndex, name, build));

        /// <summary>Loads a registered scene at once (SceneManager.LoadScene waits for the end of the frame).</summary>
        public static void LoadScene(string name)
        {
            var entry = scenes.Find(s => s.name == name);
            LoadNow(new Scene(entry.name, entry.index));
        }

        /// <summary>Runs build like a scene load: Awake and OnEnable of what it creates come after it returns.</summary>
        public static void Build(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
            {
                foreach (GameObject go in SceneObjects())
                {
                    if (go.activeInHierarchy)
                    {
                        Wake(go, false);
                    }
                }
            }
        }

        /// <summary>Builds a prefab asset (never in a scene, no messages) that Resources.Load finds by path.</summary>
        public static GameObject Prefab(string path, Func<GameObject> build)
        {
            assetDepth++;
            try
            {
                GameObject root = build();
                prefabs[path] = root;
                return root;
            }
            finally
            {
                assetDepth--;
            }
        }

        public static void DefineLayer(int layer, string name) => layers[layer] = name;

        // ---- input ----

        public static void SetButton(string name, bool held) { if (held) buttons.Add(name); else buttons.Remove(name); }
        public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
        public static void SetMouseButton(int button, bool held) { if (held) mouseButtons.Add(button); else mouseButtons.Remove(button); }
        public static void SetAxis(string name, float value) => axes[name] = value;

        // ---- running frames ----

        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
            {
                Frame(deltaTime);
            }
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f) => Frames((int)Math.Ceiling(seconds / deltaTime - 1e-4), deltaTime);

        /// <summary>Steps frames until done() holds or maxSeconds of frames have run; returns done().</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0; t < maxSeconds && !done(); t += deltaTime)
            {
                Frame(deltaTime);
            }
            return done();
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Guard(() => FrameStarted?.Invoke());
            Time.BeginFrame(deltaTime);
            CallAll("Start");
            fixedTimeAccumulator += deltaTime * Time.timeScale;
            while (Time.timeScale > 0 && fixedTimeAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedTimeAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Physics.Step();
                Time.inFixedStep = false;
            }
            MouseEvents();
            CallAll("Start");
            CallAll("Update");
            foreach (GameObject go in SceneObjects())
            {
                foreach (AI.NavMeshAgent agent in go.GetComponents<AI.NavMeshAgent>())
                {
                    agent.Step();
                }
            }
            RunCoroutines();
            CallAll("LateUpdate");
            DestroyDue();
            Screen.EndFrame();
            if (pendingScene is Scene next)
            {
                pendingScene = null;
                LoadNow(next);
            }
            lastButtons.Clear(); lastButtons.UnionWith(buttons);
            lastKeys.Clear(); lastKeys.UnionWith(keys);
            lastMouseButtons.Clear(); lastMouseButtons.UnionWith(mouseButtons);
        }

        static void CallAll(string message)
        {
            foreach (GameObject go in SceneObjects())
            {
                foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
                {
                    if (script.destroyed || !script.awoken || !script.enabled || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    if (message == "Start")
                    {
                        if (!script.started)
                        {
                            script.started = true;
                            Send(script, "Start");
                        }
                    }
                    else if (script.started)
                    {
                        Send(script, message);
                    }
                }
            }
        }

        static void MouseEvents()
        {
            Camera camera = Camera.main;
            GameObject over = null;
            if (camera != null && Physics.Raycast(camera.ScreenPointToRay(MousePosition), out RaycastHit hit, Mathf.Infinity))
            {
                over = hit.collider.gameObject;
            }
            if (over != mouseOver)
            {
                if (mouseOver != null)
                {
                    SendToScripts(mouseOver, "OnMouseExit", new object[0], false);
                }
                if (over != null)
                {
                    SendToScripts(over, "OnMouseEnter", new object[0], false);
                }
                mouseOver = over;
            }
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the named message on one script, if it has it; a thrown exception is logged.</summary>
        internal static bool Send(MonoBehaviour script, string name, params object[] args)
        {
            MethodInfo method = FindMethod(script.GetType(), name);
            if (method == null)
            {
                return false;
            }
            object[] passed = method.GetParameters().Length == 0 ? new object[0] : new[] { args.Length > 0 ? args[0] : null };
            try
            {
                method.Invoke(script, passed);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>Sends a message to every awake script on the object, enabled or not.</summary>
        internal static bool SendToScripts(GameObject go, string name, object[] args, bool includeUnawoken)
        {
            bool received = false;
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                if (!script.destroyed && (script.awoken || includeUnawoken))
                {
                    received |= Send(script, name, args);
                }
            }
            return received;
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- object life ----

        internal static IEnumerable<GameObject> SceneObjects() => objects.ToArray().Where(go => !go.destroyed);

        internal static void Created(GameObject go)
        {
            if (assetDepth > 0)
            {
                go.isAsset = true;
            }
            else
            {
                objects.Add(go);
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour script && deferDepth == 0 && !component.gameObject.isAsset && component.gameObject.activeInHierarchy)
            {
                WakeScript(script);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || deferDepth > 0 || wasActive == go.activeInHierarchy)
            {
                return;
            }
            if (wasActive)
            {
                Sleep(go, true);
            }
            else
            {
                Wake(go, true);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour script && script.awoken && deferDepth == 0 && script.gameObject.activeInHierarchy)
            {
                Send(script, script.enabled ? "OnEnable" : "OnDisable");
            }
        }

        static void WakeScript(MonoBehaviour script)
        {
            if (!script.awoken)
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            if (script.enabled && !script.destroyed && script.gameObject.activeInHierarchy)
            {
                Send(script, "OnEnable");
            }
        }

        // Awake (first time) and OnEnable for the object and its active children.
        static void Wake(GameObject go, bool enableAwoken)
        {
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                if (go.activeInHierarchy && (!script.awoken || enableAwoken))
                {
                    WakeScript(script);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Wake(child.gameObject, enableAwoken);
                }
            }
        }

        static void Sleep(GameObject go, bool root)
        {
            if (!root && !go.activeSelf)
            {
                return;
            }
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                if (script.awoken && script.enabled)
                {
                    Send(script, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Sleep(child.gameObject, false);
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target != null)
            {
                pendingDestroys.Add((target, Time.time + delay));
            }
        }

        static void DestroyDue()
        {
            foreach (var pending in pendingDestroys.ToArray())
            {
                if (pending.at <= Time.time + 1e-5f)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.target);
                }
            }
        }

        static void DestroyNow(Object target)
        {
            if (target == null)
            {
                return;
            }
            if (target is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Sleep(go, true);
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                Remove(go);
            }
            else if (target is Component component)
            {
                if (component is MonoBehaviour script && script.awoken)
                {
                    if (script.enabled && script.gameObject.activeInHierarchy)
                    {
                        Send(script, "OnDisable");
                    }
                    Send(script, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                target.destroyed = true;
            }
        }

        static void Remove(GameObject go)
        {
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                if (script.awoken)
                {
                    Send(script, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Remove(child.gameObject);
            }
            foreach (Component component in go.components)
            {
                component.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---- instantiate ----

        /// <summary>Clones an object into the scene; beforeAwake sees the clone before any of its Awake runs.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Action<GameObject> beforeAwake)
        {
            return (GameObject)Clone(original, null, position, rotation, beforeAwake);
        }

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, Action<GameObject> beforeAwake = null)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Fields.Copy(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            deferDepth++;
            GameObject clone;
            try
            {
                clone = CloneObjects(source, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is GameObject from)
                    {
                        CloneComponents(from, (GameObject)pair.Value, map);
                    }
                }
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component component && !(component is Transform))
                    {
                        Fields.Copy(component, pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                // Under a parent the original's local pose is kept, otherwise its world pose.
                if (parent != null)
                {
                    clone.transform.SetParent(parent, false);
                }
                else
                {
                    clone.transform.localPosition = source.transform.position;
                    clone.transform.localRotation = source.transform.rotation;
                }
                clone.transform.position = position ?? clone.transform.position;
                clone.transform.rotation = rotation ?? clone.transform.rotation;
                beforeAwake?.Invoke(clone);
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0 && clone.activeInHierarchy)
            {
                Wake(clone, false);
            }
            return map[original];
        }

        static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            clone.tag = source.tag;
            clone.layer = source.layer;
            if (!source.activeSelf)
            {
                clone.SetActive(false);
            }
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneObjects(child.gameObject, map);
                childClone.transform.parentTransform = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        static void CloneComponents(GameObject source, GameObject clone, Dictionary<Object, Object> map)
        {
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            Step(coroutine);
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
                coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                coroutine.resumeFrame = Time.frameCount + 1;
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogException(e);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                }
                if (!coroutine.done && Time.frameCount >= coroutine.resumeFrame && Time.time + 1e-5f >= coroutine.resumeAt)
                {
                    Step(coroutine);
                }
                if (coroutine.done)
                {
                    coroutines.Remove(coroutine);
                }
            }
        }

        // ---- scenes ----

        internal static void RequestScene(Scene scene) => pendingScene = scene;

        static void LoadNow(Scene scene)
        {
            var entry = scenes.Find(s => s.index == scene.buildIndex && s.name == scene.name);
            if (entry.build == null)
            {
                Debug.LogError("Scene '" + scene.name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in SceneObjects())
            {
                if (go.transform.parent == null && !go.dontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
            activeScene = scene;
            Build(entry.build);
            SceneManager.RaiseLoaded(scene);
        }
    }

    /// <summary>Copies inspector-serialized fields as Unity's Instantiate does.</summary>
    static class Fields
    {
        internal static void Copy(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // The check !(source is Object) copies every field of a nested plain object,
                    // including private fields without [SerializeField]. Unity serializes only
                    // public or [SerializeField] fields of a [Serializable] class.
                    bool serialized = field.IsPublic || engine || field.IsDefined(typeof(SerializeField), false) || !(source is Object);
                    if (serialized && !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly && Serializable(field.FieldType))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                    }
                }
            }
        }

        /// <summary>Serialized strings, arrays, lists and [Serializable] objects are never null in a loaded script.</summary>
        internal static void Defaults(Component component)
        {
            for (Type t = component.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type type = field.FieldType;
                    bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly;
                    if (!serialized || field.GetValue(component) != null || typeof(Object).IsAssignableFrom(type) || !Serializable(type))
                    {
                        continue;
                    }
                    if (type == typeof(string))
                    {
                        field.SetValue(component, "");
                    }
                    else if (type.IsArray)
                    {
                        field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                    }
                    else if (!type.IsValueType && !type.IsAbstract)
                    {
                        field.SetValue(component, Activator.CreateInstance(type, true));
                    }
                }
            }
        }

        static bool Serializable(Type type)
        {
            if (type.IsArray)
            {
                return Serializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(type.GetGenericArguments()[0]);
            }
            // Here any struct counts as serializable. Unity serializes a custom struct only when
            // it carries [Serializable]; its own structs such as Vector3 are the exception.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType
                || typeof(Object).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object clone) ? clone : o;
                case string _:
                    return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list:
                    IList newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
            }
            if (value.GetType().IsValueType)
            {
                return value;
            }
            object copy = Activator.CreateInstance(value.GetType(), true);
            Copy(value, copy, map);
            return copy;
        }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        static float frameDelta;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Time.deltaTime is never capped here. Unity clamps a frame's delta to
        /// Time.maximumDeltaTime. So a step such as Frame(1f) gives a full second here, and
        /// Host.Frame then runs 1 / 0.02 = 50 fixed steps in that one frame.
        /// </summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta * timeScale;
        /// <summary>
        /// Inside FixedUpdate this stub still returns the frame's time. Unity returns
        /// Time.fixedTime there, which moves on by fixedDeltaTime with each fixed step.
        /// </summary>
        public static float time { get; private set; }
        /// <summary>
        /// This value grows by each frame's simulated delta, not by wall-clock time as in Unity. It
        /// says nothing of how long the host really took.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float delta)
        {
            frameDelta = delta;
            time += delta * timeScale;
            realtimeSinceStartup += delta;
            frameCount++;
        }

        internal static void Restart()
        {
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameDelta = 0;
            time = 0;
            realtimeSinceStartup = 0;
            frameCount = 0;
        }
    }

    /// <summary>
    /// The members are numbered from 0 upward in order, unlike Unity's KeyCode, where Backspace is
    /// 8 and A is 97. Code that casts keys to or from int gets other values here.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl,
    }

    public static class Input
    {
        public static Vector3 mousePosition => Host.MousePosition;
        public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key) && !Host.lastKeys.Contains(key);
        /// <summary>
        /// A button name that was never set gives false here. Unity throws an ArgumentException for
        /// a button that is not set up in the Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) => Host.buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => Host.buttons.Contains(buttonName) && !Host.lastButtons.Contains(buttonName);
        /// <summary>
        /// An unknown axis gives 0 here, where Unity throws an ArgumentException. A known axis
        /// returns the value last given to Host.SetAxis unchanged, without the sensitivity and
        /// gravity smoothing Unity applies to key-driven axes.
        /// </summary>
        public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetMouseButtonDown(int button) => Host.mouseButtons.Contains(button) && !Host.lastMouseButtons.Contains(button);
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Logs.Add(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Host.Logs.Add("Warning: " + message);

        public static void LogError(object message)
        {
            Host.Logs.Add("Error: " + message);
            Host.ErrorCount++;
        }

        public static void LogException(Exception exception) => LogError(exception);
        /// <summary>
        /// Both draw methods do nothing in this stub. In Unity they draw a line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        /// <summary>
        /// This only sets Host.QuitRequested, and frames go on running when the host steps them.
        /// Unity closes the player instead, and ignores the call in the editor.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Resources
    {
        /// <summary>
        /// Only prefabs registered through Host.Prefab are found, matched by path with case
        /// ignored. Unity searches assets under Resources folders. Both give null when nothing
        /// matches.
        /// </summary>
        public static Object Load(string path) => Host.prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
    }

    /// <summary>Keys and values in a text file in Host.PrefsFolder, read and written on every call.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Host.PrefsFolder, "playerprefs.txt");

        static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int split = line.IndexOf('=');
                    values[line.Substring(0, split)] = line.Substring(split + 1);
                }
            }
            return values;
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;

        /// <summary>
        /// Each SetInt rewrites the whole file at once. Unity keeps changes in memory and writes
        /// them to disk on PlayerPrefs.Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            var values = Read();
            values[key] = value.ToString();
            Directory.CreateDirectory(Host.PrefsFolder);
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    /// <summary>A display that offers a short fixed list of modes.</summary>
    public static class Screen
    {
        static readonly Resolution[] modes =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        public static Resolution[] resolutions => (Resolution[])modes.Clone();
        public static Resolution currentResolution { get; private set; } = modes[2];
        /// <summary>
        /// Width and height follow currentResolution here. In Unity they give the player window's
        /// size, which in windowed mode can differ from currentResolution, the display's mode.
        /// </summary>
        public static int width => currentResolution.width;
        public static int height => currentResolution.height;
        public static bool fullScreen { get; set; } = true;
        static Resolution? pending;

        /// <summary>As in Unity, the switch happens when the current frame is finished.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            pending = new Resolution { width = width, height = height, refreshRate = 60 };
            fullScreen = fullscreen;
        }

        internal static void EndFrame()
        {
            currentResolution = pending ?? currentResolution;
            pending = null;
        }

        internal static void Restart()
        {
            currentResolution = modes[2];
            pending = null;
            fullScreen = true;
        }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        /// <summary>
        /// Only the texture is recorded; hotspot and cursorMode are ignored and nothing on screen
        /// changes. Unity replaces the cursor image, placed at the given hotspot.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Host.CursorTexture = texture;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Host.activeScene;
        public static void LoadScene(string sceneName) => Load(Host.scenes.FindIndex(s => s.name == sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex) => Load(Host.scenes.FindIndex(s => s.index == sceneBuildIndex), "#" + sceneBuildIndex);

        static void Load(int index, string label)
        {
            if (index < 0)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Host.RequestScene(new Scene(Host.scenes[index].name, Host.scenes[index].index));
        }

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}
