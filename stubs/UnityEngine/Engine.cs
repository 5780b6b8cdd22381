// Stand-in for the Unity engine's player loop: the host-facing Engine API (frames, taps, typing, keys, focus, screen dump) and the script lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 0.05f;

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> s_TimedDestroy = new List<KeyValuePair<float, Object>>();
        internal static readonly List<Action> s_FrameStart = new List<Action>();
        static string[] s_ResourceRoots;
        static bool s_Initialized, s_RanInitMethods, s_Focused = true, s_Quit, s_QuitRequested;
        static float s_FixedAccumulator;

        // ---------------- host API ----------------

        public static void Init(string persistentDataPath, params string[] resourceRoots)
        {
            if (resourceRoots == null || resourceRoots.Length == 0) resourceRoots = new[] { FindResourcesFolder() };
            s_ResourceRoots = resourceRoots.Select(Path.GetFullPath).ToArray();
            Directory.CreateDirectory(persistentDataPath);
            Application.s_PersistentDataPath = Path.GetFullPath(persistentDataPath);
            var last = s_ResourceRoots[s_ResourceRoots.Length - 1];
            Application.s_DataPath = Path.GetDirectoryName(last.TrimEnd('/', '\\'));
            if (!s_Initialized)
            {
                // a new scene holds its main camera
                var camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                camera.transform.position = new Vector3(0, 1, -10);
                camera.AddComponent<Camera>();
            }
            s_Initialized = true;
        }

        internal static void EnsureInit()
        {
            if (!s_Initialized) Init(Path.Combine(Path.GetTempPath(), "unity-standin"), new string[0]);
        }
        internal static string[] ResourceRoots { get { EnsureInit(); return s_ResourceRoots; } }
        internal static bool IsFocused { get { return s_Focused; } }

        static string FindResourcesFolder()
        {
            for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
            {
                var p = Path.Combine(d.FullName, "Assets", "Resources");
                if (Directory.Exists(p)) return p;
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
        }

        public static void Frame()
        {
            if (s_Quit) return;
            EnsureInit();
            // Time advances by the fixed FrameTime every frame, and realtimeSinceStartup by the
            // same amount rather than by the wall clock as in Unity, so a slow host never
            // stretches game time: with FrameTime 0.05 and timeScale 0.5, deltaTime is 0.025 and
            // unscaledDeltaTime 0.05.
            Time.s_UnscaledDeltaTime = FrameTime;
            Time.s_DeltaTime = FrameTime * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            Time.s_RealtimeSinceStartup += FrameTime;
            Time.s_FrameCount++;

            foreach (var a in s_FrameStart.ToArray()) a();
            // Every RuntimeInitializeOnLoadMethod runs here, in the first frame, whatever load
            // type its attribute names; Unity runs BeforeSceneLoad methods before any Awake,
            // whereas here Awake has already run for components added before this frame.
            if (!s_RanInitMethods)
            {
                s_RanInitMethods = true;
                RunInitializeOnLoadMethods();
            }

            // physics step
            s_FixedAccumulator += Time.s_DeltaTime;
            Time.s_InFixedStep = true;
            while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_FixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
            }
            Time.s_InFixedStep = false;

            // Start runs after this frame's FixedUpdate pass, so a script started now misses that
            // pass, while in Unity a script's Start comes before its first FixedUpdate.
            RunStarts();
            Each("Update");
            RunCoroutines(false);
            Each("LateUpdate");
            // OnGUI is sent once a frame here, whereas Unity sends it once per GUI event, at least
            // a layout and a repaint each frame.
            Each("OnGUI");

            // a moment for network replies to arrive
            System.Threading.Thread.Sleep(1);

            RunDestroys();
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            if (s_QuitRequested) Quit();
        }

        public static void Wait(float seconds)
        {
            if (!s_Focused)
            {
                // the player is away: no frames run, only the real-time clock moves on
                Time.s_RealtimeSinceStartup += seconds;
                return;
            }
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < frames && !s_Quit; i++) Frame();
        }

        public static string Show()
        {
            var sb = new StringBuilder();
            var windows = Windows();
            foreach (var window in windows)
            {
                sb.Append(Segment(window, windows)).Append(State(window)).Append('\n');
                foreach (Transform c in window.transform) Dump(c, Segment(c), sb);
            }
            return sb.ToString();
        }

        public static void Click(string path)
        {
            var target = FindPath(path);
            if (target == null) throw new InvalidOperationException("click: no active object at " + path);
            Input.s_MousePosition = target.transform.position;
            // The tap goes straight to the object at the path with no raycast, so an object
            // covered by another still receives it; only pointer down, up and click are sent, with
            // none of the enter, exit or drag events that Unity's input module sends.
            Input.s_TapTarget = target;
            Input.SetMouse(true);
            var data = new PointerEventData(EventSystem.current) { position = Input.s_MousePosition, pointerCurrentRaycast = new RaycastResult { gameObject = target } };
            data.pointerEnter = data.rawPointerPress = target;
            // as the input module does: the press goes to the first down handler up the chain (else the click handler),
            // the release to that same object, and the click only when it is also the click handler
            var press = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerPress = press;
            Frame();
            Input.SetMouse(false);
            ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            if (press != null && press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
                ExecuteEvents.Execute(press, data, ExecuteEvents.pointerClickHandler);
            Frame();
            Input.s_TapTarget = null;
        }

        public static void Type(string path, string text)
        {
            var target = FindPath(path);
            var field = target != null ? target.GetComponent<InputField>() : null;
            if (field == null) throw new InvalidOperationException("type: no active InputField at " + path);
            field.text = text;
            field.onEndEdit.Invoke(field.text);
        }

        public static void Key(string keyCodeName)
        {
            var key = (KeyCode)Enum.Parse(typeof(KeyCode), keyCodeName, true);
            Input.SetKey(key, true);
            Frame();
            Input.SetKey(key, false);
            Frame();
        }

        public static void Focus(bool on)
        {
            if (on == s_Focused) return;
            s_Focused = on;
            foreach (var mb in LiveBehaviours())
            {
                if (on) Call(mb, "OnApplicationPause", false);
                else Call(mb, "OnApplicationFocus", false);
            }
            foreach (var mb in LiveBehaviours())
            {
                if (on) Call(mb, "OnApplicationFocus", true);
                else Call(mb, "OnApplicationPause", true);
            }
        }

        public static void Quit()
        {
            if (s_Quit) return;
            foreach (var mb in LiveBehaviours()) Call(mb, "OnApplicationQuit");
            s_Quit = true;
            foreach (var root in s_Roots.ToArray()) DestroyNow(root);
            PlayerPrefs.Save();
        }

        internal static bool HasQuit { get { return s_Quit; } }
        internal static void RequestQuit() { s_QuitRequested = true; }

        // ---------------- lifecycle ----------------

        // the message to every started script, skipping those switched off meanwhile
        static void Each(string message)
        {
            foreach (var mb in LiveBehaviours())
                if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) Call(mb, message);
        }

        static MonoBehaviour[] LiveBehaviours()
        {
            var list = new List<MonoBehaviour>(s_Behaviours.Count);
            foreach (var b in s_Behaviours) if (b.isActiveAndEnabled && !b.m_Destroyed) list.Add(b);
            return list.ToArray();
        }

        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // the script method of that name taking paramCount parameters (0 or 1; -1: either), most derived first
        internal static MethodInfo FindMethod(Type type, string name, int paramCount = -1)
        {
            if (!s_Messages.TryGetValue(type, out var map)) s_Messages[type] = map = new Dictionary<string, MethodInfo>();
            string key = name + "/" + paramCount;
            if (map.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1)
                    .Where(x => paramCount < 0 || x.GetParameters().Length == paramCount)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            map[key] = m;
            return m;
        }

        static void Call(MonoBehaviour mb, string message, object arg = null)
        {
            var m = FindMethod(mb.GetType(), message, arg == null ? 0 : 1);
            if (m == null || mb.m_Destroyed) return;
            object result = null;
            try { result = m.Invoke(mb, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void OnComponentAdded(Component c)
        {
            (c as Canvas)?.Place();
            var mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.m_IsAsset) return;
            s_Behaviours.Add(mb);
            if (!c.gameObject.activeInHierarchy) return;
            mb.m_Awoken = true;
            Call(mb, "Awake");
            if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy && !mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void RegisterClone(MonoBehaviour mb) { s_Behaviours.Add(mb); }

        // Awake/OnEnable or OnDisable for every object under go whose hierarchy state changed.
        internal static void OnActiveChanged(GameObject go, bool now, bool destroying = false)
        {
            foreach (var o in Subtree(go))
            {
                if (o.activeInHierarchy != now && !destroying) continue;
                foreach (var c in o.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed) continue;
                    if (now)
                    {
                        if (!o.activeInHierarchy) break;
                        if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
                        if (mb.m_Enabled && !mb.m_OnEnableCalled && o.activeInHierarchy && !mb.m_Destroyed) { mb.m_OnEnableCalled = true; Call(mb, "OnEnable"); }
                    }
                    else
                    {
                        if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Call(mb, "OnDisable"); }
                        StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.m_Awoken || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_OnEnableCalled) { mb.m_OnEnableCalled = true; Call(mb, "OnEnable"); }
            else if (!mb.m_Enabled && mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Call(mb, "OnDisable"); }
        }

        // objects under go (go first), skipping the parts that are switched off below it
        static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject>();
            void Walk(GameObject g)
            {
                list.Add(g);
                foreach (var c in g.transform.m_Children.ToArray()) if (c.gameObject.m_ActiveSelf) Walk(c.gameObject);
            }
            Walk(go);
            return list;
        }

        static void RunStarts()
        {
            foreach (var mb in LiveBehaviours())
            {
                if (mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                Call(mb, "Start");
            }
        }

        static void RunInitializeOnLoadMethods()
        {
            foreach (var asm in GameAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0)
                            Guard(() => m.Invoke(null, null));
            }
        }

        // ---------------- destroy ----------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0) s_TimedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!obj.m_DestroyPending) { obj.m_DestroyPending = true; s_DestroyQueue.Add(obj); }
        }

        static void RunDestroys()
        {
            foreach (var p in s_TimedDestroy.ToArray())
                if (p.Key <= Time.time) { s_TimedDestroy.Remove(p); ScheduleDestroy(p.Value, 0); }
            while (s_DestroyQueue.Count > 0)
            {
                var o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) OnActiveChanged(go, false, true);
                var all = new List<GameObject>();
                void Walk(GameObject g) { all.Add(g); foreach (var c in g.transform.m_Children.ToArray()) Walk(c.gameObject); }
                Walk(go);
                foreach (var o in all)
                    foreach (var c in o.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
                var parent = go.transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.transform);
                s_Roots.Remove(go);
                foreach (var o in all)
                {
                    foreach (var c in o.m_Components)
                    {
                        if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                        c.m_Destroyed = true;
                    }
                    o.m_Destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Call(mb, "OnDisable"); }
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                    StopCoroutines(mb, x => true);
                }
                c.gameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        // ---------------- coroutines and invokes ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Root = routine };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in s_Coroutines.ToArray())
                if (co.m_Owner == (object)owner && which(co)) { co.m_Done = true; s_Coroutines.Remove(co); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (endOfFrame != co.m_Wait is WaitForEndOfFrame) continue;
                if (!Ready(co)) continue;
                Step(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.m_ReadyFrame) return false;
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= co.m_WaitUntil;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                case IEnumerator custom: return !custom.MoveNext();
                // A yielded null, or any value not matched above, resumes the coroutine in the
                // next frame's Update pass; Unity resumes a WaitForFixedUpdate after the physics
                // step instead.
                default: return true;
            }
        }

        static void Step(Coroutine co)
        {
            co.m_Wait = null;
            while (true)
            {
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { Finish(co); return; }
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = cur;
                co.m_ReadyFrame = Time.frameCount + 1;
                if (cur is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                if (cur is WaitForEndOfFrame) co.m_ReadyFrame = Time.frameCount;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        // ---------------- scene queries ----------------

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            var list = new List<GameObject>();
            void Walk(GameObject g) { list.Add(g); foreach (var c in g.transform.m_Children) Walk(c.gameObject); }
            foreach (var r in s_Roots) Walk(r);
            return list;
        }

        internal static IEnumerable<Object> SceneObjects(Type type, bool includeInactive)
        {
            foreach (var go in AllSceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed && (!(c is Behaviour b) || b.enabled || includeInactive)) yield return c;
            }
        }

        internal static IEnumerable<Assembly> GameAssemblies()
        {
            var ctx = AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly) ?? AssemblyLoadContext.Default;
            return ctx.Assemblies.Where(a => !a.IsDynamic && !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft")
                && !a.FullName.StartsWith("xunit") && !a.FullName.StartsWith("netstandard") && !a.FullName.StartsWith("mscorlib")).ToArray();
        }

        static readonly Dictionary<string, Type> s_TypesByName = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (s_TypesByName.TryGetValue(name, out var found) && found != null) return found;
            foreach (var asm in GameAssemblies())
            {
                found = asm.GetType(name);
                if (found != null) break;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                found = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                if (found != null) break;
            }
            s_TypesByName[name] = found;
            return found;
        }

        // ---------------- show and click ----------------

        static List<GameObject> Windows()
        {
            var canvases = new List<Canvas>();
            foreach (var go in AllSceneObjects())
            {
                var canvas = go.GetComponent<Canvas>();
                if (canvas != null && canvas.isActiveAndEnabled) canvases.Add(canvas);
            }
            var ordered = canvases.Select((c, i) => new { c, i }).OrderByDescending(x => x.c.sortingOrder).ThenBy(x => x.i).Select(x => x.c);
            var windows = new List<GameObject>();
            foreach (var canvas in ordered)
            {
                var children = canvas.transform.m_Children;
                for (int i = children.Count - 1; i >= 0; i--)
                    if (children[i].gameObject.activeSelf) windows.Add(children[i].gameObject);
            }
            return windows;
        }

        static void Dump(Transform t, string path, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf || t.GetComponent<Canvas>() != null) return;
            sb.Append("  ").Append(path).Append(State(t.gameObject)).Append('\n');
            foreach (Transform c in t) Dump(c, path + "/" + Segment(c), sb);
        }

        // the name show prints and click takes: an active object after the first of its name among its siblings gets its index, Name[1], Name[2], ...
        static string Segment(Transform t) { return Segment(t.gameObject, t.m_Parent.m_Children.Select(c => c.gameObject)); }
        static string Segment(GameObject go, IEnumerable<GameObject> siblings)
        {
            int k = siblings.TakeWhile(s => s != go).Count(s => s.name == go.name && s.activeSelf);
            return k == 0 ? go.name : go.name + "[" + k + "]";
        }

        static string SplitIndex(string segment, out int index)
        {
            index = -1;
            int open = segment.LastIndexOf('[');
            if (open <= 0 || !segment.EndsWith("]") || !int.TryParse(segment.Substring(open + 1, segment.Length - open - 2), out index)) return segment;
            return segment.Substring(0, open);
        }

        static string State(GameObject go)
        {
            var sb = new StringBuilder();
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled) sb.Append(" text=\"").Append(Escape(text.text)).Append('"');
            var input = go.GetComponent<InputField>();
            if (input != null) sb.Append(" input=\"").Append(Escape(input.text)).Append('"');
            var image = go.GetComponent<Image>();
            if (image != null && image.enabled) sb.Append(" image=").Append(image.sprite != null ? image.sprite.name : "none");
            var slider = go.GetComponent<Slider>();
            if (slider != null) sb.Append(" slider=").Append(slider.value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) sb.Append(toggle.isOn ? " toggle=on" : " toggle=off");
            var button = go.GetComponent<Button>();
            if (button != null) sb.Append(button.interactable && button.enabled ? " button" : " button(off)");
            return sb.ToString();
        }

        static string Escape(string s) { return (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\""); }

        internal static GameObject FindPath(string path)
        {
            var parts = path.Split('/');
            var first = SplitIndex(parts[0], out int index);
            GameObject start = index >= 0 ? Windows().Where(w => w.name == first).ElementAtOrDefault(index)
                : s_Roots.FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy)
                ?? Windows().FirstOrDefault(w => w.name == parts[0] && w.activeInHierarchy)
                ?? AllSceneObjects().FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy);
            var cur = start;
            for (int i = 1; i < parts.Length && cur != null; i++)
            {
                GameObject next = null;
                var name = SplitIndex(parts[i], out index);
                if (index >= 0) next = cur.transform.m_Children.Select(c => c.gameObject).Where(g => g.name == name && g.activeSelf).ElementAtOrDefault(index);
                else
                    foreach (Transform c in cur.transform)
                        if (c.name == parts[i] && (next == null || (!next.activeInHierarchy && c.gameObject.activeInHierarchy))) next = c.gameObject;
                cur = next;
            }
            return cur != null && cur.activeInHierarchy ? cur : null;
        }
    }
}
