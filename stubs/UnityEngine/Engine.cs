// Stand-in for UnityEngine (Unity engine): written from the game's calls, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // The stand-in's own API (not Unity's): scenes, builders and the frame loop. Time is simulated.
    public static class Engine
    {
        public static float frameTime = 1f / 30f;      // unscaled seconds per frame
        public static bool quit;                        // set by Application.Quit
        public static List<Exception> exceptions = new List<Exception>();   // thrown by game messages, logged and kept

        internal enum ContextKind { Scene, Prefab, Clone }

        internal sealed class BuildContext
        {
            public ContextKind kind;
            public readonly List<Component> pending = new List<Component>();
        }

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double time;
            public float rate;
            public bool cancelled;
        }

        sealed class DestroyEntry
        {
            public Object obj;
            public double time;
        }

        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static string s_ActiveScene = "";
        internal static string s_PendingScene;

        internal static readonly List<GameObject> objects = new List<GameObject>();     // scene objects, creation order
        static readonly List<GameObject> s_Templates = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Rigidbody> s_Rigidbodies = new List<Rigidbody>();
        static readonly List<Collider> s_Colliders = new List<Collider>();
        static readonly List<Animator> s_Animators = new List<Animator>();
        static readonly Dictionary<string, List<GameObject>> s_Tagged = new Dictionary<string, List<GameObject>>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<DestroyEntry> s_Destroys = new List<DestroyEntry>();
        static readonly List<BuildContext> s_Contexts = new List<BuildContext>();
        static HashSet<long> s_Overlaps = new HashSet<long>();
        static bool s_FocusSent;

        // ================= public API =================

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        // Immediate: destroys the scene objects not kept by DontDestroyOnLoad, then runs the builder inside Build.
        public static void LoadScene(string name)
        {
            if (!s_Scenes.ContainsKey(name)) throw new ArgumentException("Engine.LoadScene: no scene registered as '" + name + "'");
            LoadSceneNow(name);
        }

        // Awake/OnEnable of the components made inside wait until the builder returns; null engine-typed
        // public/[SerializeField] fields of the game's components get blank objects named after the field.
        public static void Build(Action build)
        {
            BuildContext ctx = BeginContext(ContextKind.Scene);
            bool ok = false;
            try
            {
                build();
                ok = true;
            }
            finally
            {
                EndContext(ctx, ok);
            }
        }

        // As Build, but what is made is a prefab template: not in the scene, never updated; Instantiate clones it.
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            BuildContext ctx = BeginContext(ContextKind.Prefab);
            bool ok = false;
            GameObject result = null;
            try
            {
                result = build();
                ok = true;
            }
            finally
            {
                EndContext(ctx, ok);
            }
            return result;
        }

        // One frame.
        public static void Step()
        {
            Time.Advance(frameTime);
            RunStarts();
            if (!s_FocusSent)
            {
                s_FocusSent = true;
                foreach (MonoBehaviour b in s_Behaviours.ToArray())
                {
                    if (b.m_EnabledState && !b.m_Destroyed) Invoke(b, b.messages.OnApplicationFocus, new object[] { true });
                }
            }
            // FixedUpdate runs exactly once per frame here, and physics is stepped by that frame's
            // deltaTime; Unity runs FixedUpdate zero or more times per frame on a fixed timestep.
            CallAll(0);
            StepPhysics(Time.deltaTime);
            CallAll(1);
            RunCoroutines(false);
            RunInvokes();
            RunAnimators();
            CallAll(2);
            RunCoroutines(true);
            ProcessDestroys();
            Compact();
            Input.EndFrame();
            if (s_PendingScene != null)
            {
                string name = s_PendingScene;
                s_PendingScene = null;
                try
                {
                    LoadSceneNow(name);
                }
                catch (Exception e)
                {
                    ReportException(e);
                }
            }
        }

        // Frames for that many unscaled seconds; stops early on Application.Quit.
        public static void Run(float seconds)
        {
            int frames = FrameCount(seconds);
            for (int i = 0; i < frames && !quit; i++) Step();
        }

        // Steps until done() is true (checked before each frame); false after maxSeconds or on quit.
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            int frames = FrameCount(maxSeconds);
            for (int i = 0; ; i++)
            {
                if (done()) return true;
                if (i >= frames || quit) return false;
                Step();
            }
        }

        // Tests: destroys everything (no messages), time to 0, clears the stand-in's state.
        // Registered scene builders are kept.
        public static void Reset()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            foreach (GameObject go in s_Templates) MarkDestroyed(go);
            objects.Clear();
            s_Templates.Clear();
            s_Behaviours.Clear();
            s_Rigidbodies.Clear();
            s_Colliders.Clear();
            s_Animators.Clear();
            s_Tagged.Clear();
            foreach (Coroutine c in s_Coroutines) c.m_Done = true;
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Contexts.Clear();
            s_Overlaps.Clear();
            s_PendingScene = null;
            s_ActiveScene = "";
            s_FocusSent = false;
            frameTime = 1f / 30f;
            Time.Reset(frameTime);
            Random.InitState(1);    // every test starts from the same random numbers
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            quit = false;
            exceptions.Clear();
            Input.EndFrame();
        }

        static int FrameCount(float seconds)
        {
            if (seconds <= 0f) return 0;
            return (int)Math.Ceiling(seconds / frameTime - 1e-4);
        }

        // ================= scenes =================

        internal static void RequestSceneLoad(string name)
        {
            if (name == null || !s_Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_PendingScene = name;
        }

        static void LoadSceneNow(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
            }
            s_ActiveScene = name;
            Build(s_Scenes[name]);
        }

        internal static List<GameObject> SceneRoots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null) roots.Add(go);
            }
            return roots;
        }

        // ================= build contexts =================

        internal static BuildContext BeginContext(ContextKind kind)
        {
            BuildContext ctx = new BuildContext { kind = kind };
            s_Contexts.Add(ctx);
            return ctx;
        }

        internal static void EndContext(BuildContext ctx)
        {
            EndContext(ctx, true);
        }

        static void EndContext(BuildContext ctx, bool ok)
        {
            if (ok && ctx.kind != ContextKind.Clone) Cloner.FillBlanks(ctx.pending);
            s_Contexts.Remove(ctx);
            if (ctx.kind == ContextKind.Clone && s_Contexts.Count > 0)
            {
                // Unlike Unity, where Instantiate runs Awake and OnEnable before it returns, a
                // copy made inside a Build or BuildPrefab joins the outer context and waits until
                // that context ends.
                s_Contexts[s_Contexts.Count - 1].pending.AddRange(ctx.pending);
                return;
            }
            foreach (Component c in ctx.pending)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null) mb.m_Pending = false;
            }
            if (ok) AwakeInOrder(ctx.pending);
        }

        static bool CreatingTemplate()
        {
            for (int i = s_Contexts.Count - 1; i >= 0; i--)
            {
                if (s_Contexts[i].kind != ContextKind.Clone) return s_Contexts[i].kind == ContextKind.Prefab;
            }
            return false;
        }

        // Parents first, then in the order the components were added.
        static void AwakeInOrder(List<Component> pending)
        {
            HashSet<Component> set = new HashSet<Component>(pending);
            HashSet<GameObject> seenRoots = new HashSet<GameObject>();
            List<MonoBehaviour> ordered = new List<MonoBehaviour>();
            foreach (Component c in pending)
            {
                if (c.m_Destroyed) continue;
                GameObject root = c.m_GameObject.m_Transform.root.m_GameObject;
                if (!seenRoots.Add(root)) continue;
                List<GameObject> tree = new List<GameObject>();
                CollectTree(root, tree, false);
                foreach (GameObject g in tree)
                {
                    foreach (Component k in g.m_Components)
                    {
                        MonoBehaviour mb = k as MonoBehaviour;
                        if ((object)mb != null && set.Contains(k)) ordered.Add(mb);
                    }
                }
            }
            foreach (MonoBehaviour mb in ordered) Activate(mb);
        }

        // ================= registry =================

        internal static void RegisterObject(GameObject go)
        {
            go.m_IsTemplate = CreatingTemplate();
            if (go.m_IsTemplate)
            {
                s_Templates.Add(go);
                return;
            }
            objects.Add(go);
            TagList(go.tag).Add(go);
        }

        static List<GameObject> TagList(string tag)
        {
            List<GameObject> list;
            if (!s_Tagged.TryGetValue(tag, out list))
            {
                list = new List<GameObject>();
                s_Tagged[tag] = list;
            }
            return list;
        }

        internal static void Retag(GameObject go, string oldTag, string newTag)
        {
            if (go.m_IsTemplate || go.m_Destroyed) return;
            TagList(oldTag).Remove(go);
            TagList(newTag).Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (s_Contexts.Count > 0)
            {
                s_Contexts[s_Contexts.Count - 1].pending.Add(c);
                if ((object)mb != null) mb.m_Pending = true;
            }
            if (!c.m_GameObject.m_IsTemplate)
            {
                if ((object)mb != null) s_Behaviours.Add(mb);
                else if (c is Rigidbody) s_Rigidbodies.Add((Rigidbody)c);
                else if (c is Collider) s_Colliders.Add((Collider)c);
                else if (c is Animator) s_Animators.Add((Animator)c);
            }
            if (s_Contexts.Count == 0 && (object)mb != null) Activate(mb);
        }

        internal static GameObject FindWithTag(string tag)
        {
            List<GameObject> list;
            // A tag that no list was made for gives null here; Unity throws when asked for a tag
            // that is not defined in its tag list.
            if (tag == null || !s_Tagged.TryGetValue(tag, out list)) return null;
            foreach (GameObject go in list)
            {
                if (!go.m_Destroyed && go.activeInHierarchy) return go;
            }
            return null;
        }

        internal static List<Object> FindSceneObjects(Type type, bool includeInactive, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
                }
                if (firstOnly && found.Count > 0) break;
            }
            return found;
        }

        // Preorder; with pruneInactive, children whose own activeSelf is false are left out.
        internal static void CollectTree(GameObject go, List<GameObject> list, bool pruneInactive)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (!pruneInactive || child.m_GameObject.m_ActiveSelf) CollectTree(child.m_GameObject, list, pruneInactive);
            }
        }

        // ================= life cycle =================

        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_Pending) return;
            GameObject go = mb.m_GameObject;
            if ((object)go == null || go.m_IsTemplate || go.m_Destroyed || !go.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Invoke(mb, mb.messages.Awake, null);
                if (mb.m_Destroyed || !go.activeInHierarchy) return;
            }
            if (mb.m_Enabled && !mb.m_EnabledState)
            {
                mb.m_EnabledState = true;
                Invoke(mb, mb.messages.OnEnable, null);
            }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.m_EnabledState) return;
            mb.m_EnabledState = false;
            Invoke(mb, mb.messages.OnDisable, null);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (go.m_IsTemplate) return;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree, true);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (active)
                    {
                        if ((object)mb != null) Activate(mb);
                    }
                    else if ((object)mb != null)
                    {
                        mb.StopAllCoroutines();
                        Deactivate(mb);
                    }
                    else if (c is Animator)
                    {
                        ((Animator)c).ClearEvents();
                    }
                }
            }
        }

        // Calls a message; what it throws is logged and kept in Engine.exceptions (the loop goes on).
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try
            {
                object r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                IEnumerator routine = r as IEnumerator;
                MonoBehaviour mb = target as MonoBehaviour;
                // Any message that returns an IEnumerator becomes a coroutine here, Update
                // included; Unity accepts this only for some messages, such as Start, and reports
                // an error for Update.
                if (routine != null && (object)mb != null) StartCoroutine(mb, routine);
                return r;
            }
            catch (Exception e)
            {
                ReportException(e);
                return null;
            }
        }

        internal static void ReportException(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started || !b.m_EnabledState || b.m_Destroyed) continue;
                b.m_Started = true;
                Invoke(b, b.messages.Start, null);
            }
        }

        // 0 FixedUpdate, 1 Update, 2 LateUpdate
        static void CallAll(int which)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started || !b.m_EnabledState || b.m_Destroyed) continue;
                Messages m = b.messages;
                Invoke(b, which == 0 ? m.FixedUpdate : which == 1 ? m.Update : m.LateUpdate, null);
            }
        }

        // ================= destroy =================

        internal static void QueueDestroy(Object obj, float t)
        {
            s_Destroys.Add(new DestroyEntry { obj = obj, time = Time.s_Time + t });
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<DestroyEntry> due = s_Destroys.FindAll(e => e.time <= Time.s_Time + 1e-6);
                if (due.Count == 0) return;
                s_Destroys.RemoveAll(e => due.Contains(e));
                foreach (DestroyEntry e in due) DestroyNow(e.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyGameObject(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            Component c = obj as Component;
            if ((object)c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null)
                {
                    mb.StopAllCoroutines();
                    Deactivate(mb);
                    if (mb.m_Awoken) Invoke(mb, mb.messages.OnDestroy, null);
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if ((object)so != null)
            {
                Invoke(so, Messages.Find(so.GetType(), "OnDisable"), null);
                Invoke(so, Messages.Find(so.GetType(), "OnDestroy"), null);
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree, false);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb == null) continue;
                    mb.StopAllCoroutines();
                    Deactivate(mb);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && mb.m_Awoken && !mb.m_Destroyed) Invoke(mb, mb.messages.OnDestroy, null);
                }
            }
            Transform t = go.m_Transform;
            if ((object)t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            foreach (GameObject g in tree) MarkDestroyed(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            if (!g.m_IsTemplate && !g.m_Destroyed)
            {
                List<GameObject> list;
                if (s_Tagged.TryGetValue(g.tag, out list)) list.Remove(g);
            }
            g.m_Destroyed = true;
            foreach (Component c in g.m_Components)
            {
                c.m_Destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null)
                {
                    mb.m_EnabledState = false;
                    foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.m_Done = true;
                    mb.m_Coroutines.Clear();
                }
            }
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.m_Destroyed);
            s_Templates.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(c => c.m_Destroyed);
            s_Rigidbodies.RemoveAll(c => c.m_Destroyed);
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            s_Animators.RemoveAll(c => c.m_Destroyed);
        }

        // ================= coroutines =================

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("Coroutine couldn't be started: routine is null");
                return null;
            }
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            owner.m_Coroutines.Add(c);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        // Runs the coroutine to its next wait; a yielded IEnumerator runs nested, a finished one resumes its parent.
        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    c.Stop();
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        c.Stop();
                        ResumeWaitersOf(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_WaitFrame = Time.s_FrameCount;
                c.m_WaitFor = null;
                if (y is WaitForSeconds)
                {
                    c.m_Wait = Coroutine.Wait.Seconds;
                    c.m_ResumeAt = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
                }
                else if (y is WaitForEndOfFrame) c.m_Wait = Coroutine.Wait.EndOfFrame;
                else if (y is Coroutine)
                {
                    c.m_Wait = Coroutine.Wait.Routine;
                    c.m_WaitFor = (Coroutine)y;
                }
                else c.m_Wait = Coroutine.Wait.NextFrame;
                return;
            }
        }

        // "yield return StartCoroutine(x)" goes on as soon as x ends.
        static void ResumeWaitersOf(Coroutine done)
        {
            foreach (Coroutine w in s_Coroutines.ToArray())
            {
                if (!w.m_Done && w.m_Wait == Coroutine.Wait.Routine && ReferenceEquals(w.m_WaitFor, done) && Object.IsAlive(w.m_Owner)) Advance(w);
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case Coroutine.Wait.Seconds: return Time.s_FrameCount > c.m_WaitFrame && Time.s_Time >= c.m_ResumeAt - 1e-6;
                case Coroutine.Wait.EndOfFrame: return true;
                case Coroutine.Wait.Routine: return c.m_WaitFor.m_Done;
                default: return Time.s_FrameCount > c.m_WaitFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (!Object.IsAlive(c.m_Owner))
                {
                    c.Stop();
                    continue;
                }
                if ((c.m_Wait == Coroutine.Wait.EndOfFrame) != endOfFrame || !Ready(c)) continue;
                Advance(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ================= Invoke =================

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            MethodInfo m = Messages.Find(owner.GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { owner = owner, name = methodName, method = m, time = Time.s_Time + time, rate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (ReferenceEquals(e.owner, owner) && (methodName == null || e.name == methodName)) e.cancelled = true;
            }
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (!Object.IsAlive(e.owner))
                {
                    e.cancelled = true;
                    continue;
                }
                if (Time.s_Time < e.time - 1e-6) continue;
                if (e.rate > 0f) e.time += e.rate;
                else e.cancelled = true;
                Invoke(e.owner, e.method, null);
            }
            s_Invokes.RemoveAll(e => e.cancelled);
        }

        // ================= animators =================

        static void RunAnimators()
        {
            foreach (Animator a in s_Animators.ToArray())
            {
                if (!a.m_Destroyed && a.isActiveAndEnabled) a.Tick();
            }
        }

        // An animation event: the named method of the scripts on the animator's GameObject, with the event's parameter.
        internal static void SendAnimationEvent(GameObject go, AnimationEventInfo ev)
        {
            if (go.m_Destroyed || !go.activeInHierarchy || string.IsNullOrEmpty(ev.functionName)) return;
            // A function name that no script handles is passed over silently here; Unity logs a
            // "has no receiver" error for such an event.
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_Destroyed) continue;
                foreach (MethodInfo m in Messages.Named(mb.GetType(), ev.functionName))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    object[] args = null;
                    if (ps.Length == 1)
                    {
                        Type p = ps[0].ParameterType;
                        if (p == typeof(int)) args = new object[] { ev.intParameter };
                        else if (p == typeof(float)) args = new object[] { ev.floatParameter };
                        else if (p == typeof(string)) args = new object[] { ev.stringParameter };
                        else if (p == typeof(bool)) args = new object[] { ev.intParameter != 0 };
                        else if (p.IsEnum) args = new object[] { Enum.ToObject(p, ev.intParameter) };
                        else if (!p.IsValueType) args = new object[] { null };
                        else continue;
                    }
                    Invoke(mb, m, args);
                    break;
                }
            }
        }

        // ================= physics =================

        static void StepPhysics(float dt)
        {
            // Only gravity, drag and velocity move a body here, with no rotation; colliders never
            // block or push one another, while Unity's physics resolves collisions.
            foreach (Rigidbody rb in s_Rigidbodies.ToArray())
            {
                if (rb.m_Destroyed || rb.isKinematic || !rb.m_GameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.m_Velocity += Physics.gravity * dt;
                if (rb.drag > 0f) rb.m_Velocity *= Math.Max(0f, 1f - rb.drag * dt);
                Transform t = rb.m_GameObject.m_Transform;
                t.position = t.position + rb.m_Velocity * dt;
            }
            CheckTriggers();
        }

        // OnTriggerEnter when two colliders start to overlap and at least one belongs to a Rigidbody.
        static void CheckTriggers()
        {
            // Any two overlapping colliders count, with no check of either one's trigger setting,
            // and only OnTriggerEnter is sent; Unity sends OnTriggerEnter only when one of the
            // pair is a trigger, sends OnCollisionEnter otherwise, and also has Stay and Exit
            // messages.
            List<Collider> live = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Collider c in s_Colliders)
            {
                if (c.m_Destroyed || !c.m_Enabled || !c.m_GameObject.activeInHierarchy) continue;
                live.Add(c);
                bodies.Add(c.attachedRigidbody);
            }
            if (!bodies.Exists(b => (object)b != null))
            {
                s_Overlaps.Clear();
                return;
            }
            int n = live.Count;
            float[] box = new float[n * 6];
            for (int i = 0; i < n; i++)
            {
                // Overlap is tested on axis-aligned bounds, so colliders whose boxes meet while
                // their shapes do not still count; Unity tests the real shapes.
                Bounds b = live[i].bounds;
                Vector3 min = b.min, max = b.max;
                box[i * 6] = min.x; box[i * 6 + 1] = min.y; box[i * 6 + 2] = min.z;
                box[i * 6 + 3] = max.x; box[i * 6 + 4] = max.y; box[i * 6 + 5] = max.z;
            }
            HashSet<long> now = new HashSet<long>();
            List<Collider> entered = new List<Collider>();
            for (int i = 0; i < n; i++)
            {
                if ((object)bodies[i] == null) continue;
                int a = i * 6;
                for (int j = 0; j < n; j++)
                {
                    if (i == j) continue;
                    int b = j * 6;
                    if (!(box[a] < box[b + 3] && box[a + 3] > box[b] && box[a + 1] < box[b + 4] && box[a + 4] > box[b + 1]
                        && box[a + 2] < box[b + 5] && box[a + 5] > box[b + 2])) continue;
                    if ((object)bodies[j] != null && j < i) continue;
                    if (ReferenceEquals(bodies[i], bodies[j])) continue;
                    int ia = live[i].m_InstanceID, ib = live[j].m_InstanceID;
                    long key = ((long)Math.Min(ia, ib) << 32) | (uint)Math.Max(ia, ib);
                    if (!now.Add(key)) continue;
                    if (!s_Overlaps.Contains(key))
                    {
                        entered.Add(live[i]);
                        entered.Add(live[j]);
                    }
                }
            }
            s_Overlaps = now;
            for (int k = 0; k < entered.Count; k += 2)
            {
                SendTrigger(entered[k], entered[k + 1]);
                SendTrigger(entered[k + 1], entered[k]);
            }
        }

        static void SendTrigger(Collider self, Collider other)
        {
            if (self.m_Destroyed || other.m_Destroyed) return;
            GameObject go = self.m_GameObject;
            SendTriggerTo(go, other);
            Rigidbody rb = self.attachedRigidbody;
            if ((object)rb != null && !ReferenceEquals(rb.m_GameObject, go)) SendTriggerTo(rb.m_GameObject, other);
        }

        static void SendTriggerTo(GameObject go, Collider other)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_Destroyed) continue;
                MethodInfo m = mb.messages.OnTriggerEnter;
                if (m != null) Invoke(mb, m, new object[] { other });
            }
        }
    }
}
