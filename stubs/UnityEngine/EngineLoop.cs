// Stand-in for the Unity engine: the frame loop and the scene. This is the stand-in's own host API (not
// Unity's): the player program and the tests call Step to run one frame in Unity's order, RunUntil to run
// frames until a condition holds, Focus when the player leaves the program and comes back, and Reset to destroy
// every object and start clean.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float DefaultDeltaTime = 1f / 30f;

        /// <summary>Set by Application.Quit: the player program stops running frames.</summary>
        public static bool QuitRequested { get; set; }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_DelayedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Messages = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<string, List<Type>> s_TypesByName = new Dictionary<string, List<Type>>();
        static readonly HashSet<Assembly> s_IndexedAssemblies = new HashSet<Assembly>();

        /// <summary>Runs one frame: Start of new behaviours, trigger contacts, Update, coroutines, Invoke timers, LateUpdate,
        /// end-of-frame coroutines, then the Destroys asked for.</summary>
        public static void Step(float deltaTime = DefaultDeltaTime)
        {
            Time.Advance(deltaTime);
            for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
                if (s_DelayedDestroy[i].Value <= Time.time)
                {
                    if (!s_PendingDestroy.Contains(s_DelayedDestroy[i].Key)) s_PendingDestroy.Add(s_DelayedDestroy[i].Key);
                    s_DelayedDestroy.RemoveAt(i);
                }

            RunStarts();
            // Only trigger contacts are stepped. No FixedUpdate message is sent, whereas Unity's
            // player loop calls FixedUpdate on its fixed timestep. OnGUI is never called either.
            Physics.StepTriggers();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) CallMessage(mb, "Update");
            RunCoroutines(false);
            RunInvokes();
            RunStarts();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) CallMessage(mb, "LateUpdate");
            RunCoroutines(true);

            while (s_PendingDestroy.Count > 0)
            {
                Object[] list = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Objects.RemoveAll(o => o.m_Destroyed);
        }

        /// <summary>Steps frames until cond() is true (checked before each frame); false if maxFrames ran out.</summary>
        public static bool RunUntil(Func<bool> cond, int maxFrames = 1000, float deltaTime = DefaultDeltaTime)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Step(deltaTime);
            }
            return cond();
        }

        /// <summary>The player quits, as Unity's does: OnApplicationQuit to every behaviour of the scene (the game
        /// lets go of its sockets and threads there).</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Awoken && !mb.m_Destroyed) CallMessage(mb, "OnApplicationQuit");
        }

        /// <summary>The player loses or gets back the focus, as Unity's does when another program (a store's page
        /// the game opened) comes to the front and the player returns: OnApplicationFocus(hasFocus) to every
        /// behaviour of the scene.</summary>
        public static void Focus(bool hasFocus)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                MethodInfo m = mb.m_Awoken && !mb.m_Destroyed ? FindMessage(mb.GetType(), "OnApplicationFocus", 1) : null;
                if (m != null) Invoke(mb, m, new object[] { hasFocus });
            }
        }

        /// <summary>Destroys every object of the scene, stops every coroutine and timer, and sets the clocks to zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_DelayedDestroy.Clear();
            Physics.ResetTriggers();
            QuitRequested = false;
            Time.Reset();
        }

        // ---------------------------------------------------------------- scene
        internal static void RegisterObject(GameObject go) { s_Objects.Add(go); }

        /// <summary>Brings a copied hierarchy (built as an asset) into the scene: Awake/OnEnable where active.</summary>
        internal static void AddToScene(GameObject root)
        {
            MarkInScene(root);
            if (root.activeInHierarchy) Activate(root);
        }

        static void MarkInScene(GameObject go)
        {
            go.m_IsAsset = false;
            s_Objects.Add(go);
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)c);
            foreach (Transform child in go.transform.m_Children) MarkInScene(child.gameObject);
        }

        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>(s_Objects.Count);
            foreach (GameObject go in s_Objects) if (!go.m_Destroyed) list.Add(go);
            return list;
        }

        internal static List<Object> FindSceneObjects(Type type, bool includeInactive)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.LiveComponents())
                    if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list;
        }

        /// <summary>A concrete class of the loaded assemblies with that name (or full name) deriving from baseType.</summary>
        internal static Type FindTypeByName(string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (assemblies.Length != s_IndexedAssemblies.Count)
                foreach (Assembly asm in assemblies)
                {
                    if (!s_IndexedAssemblies.Add(asm)) continue;
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    catch (Exception) { continue; }
                    foreach (Type t in types)
                    {
                        if (t == null || t.IsAbstract || t.IsGenericTypeDefinition || !typeof(Object).IsAssignableFrom(t)) continue;
                        AddToIndex(t.Name, t);
                        if (t.FullName != t.Name) AddToIndex(t.FullName, t);
                    }
                }
            List<Type> list;
            if (s_TypesByName.TryGetValue(name, out list))
                foreach (Type t in list)
                    if (baseType.IsAssignableFrom(t)) return t;
            return null;
        }

        static void AddToIndex(string name, Type t)
        {
            List<Type> list;
            if (!s_TypesByName.TryGetValue(name, out list)) s_TypesByName[name] = list = new List<Type>();
            list.Add(t);
        }

        // ---------------------------------------------------------------- messages
        internal static MethodInfo FindMessage(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            MethodInfo found;
            if (s_Messages.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (paramCount < 0 || m.GetParameters().Length == paramCount))
                    { found = m; break; }
                if (found != null) break;
            }
            s_Messages[key] = found;
            return found;
        }

        static object Invoke(Component target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(m.IsStatic ? null : target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            catch (Exception e) { Debug.LogException(e, target); }
            return null;
        }

        static void CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, 0);
            if (m == null) return;
            object r = Invoke(mb, m, null);
            IEnumerator routine = r as IEnumerator;
            // Any message that returns an IEnumerator runs as a coroutine here, Update and
            // LateUpdate included, whereas Unity runs only some messages, such as Start, as
            // coroutines and does not run Update as one.
            if (routine != null && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine, name);
        }

        internal static bool SendMessageTo(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (Component c in go.LiveComponents())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                MethodInfo m1 = FindMessage(mb.GetType(), name, 1);
                MethodInfo m0 = FindMessage(mb.GetType(), name, 0);
                MethodInfo m = value != null ? (m1 ?? m0) : (m0 ?? m1);
                if (m == null) continue;
                any = true;
                object arg = value;
                if (m.GetParameters().Length == 1)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                    if (arg != null && !pt.IsInstanceOfType(arg))
                    {
                        Debug.LogError(mb.GetType().Name + "." + name + " takes a " + pt.Name + ", not what was sent");
                        continue;
                    }
                }
                object r = Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
                IEnumerator routine = r as IEnumerator;
                if (routine != null && !mb.m_Destroyed && go.activeInHierarchy) StartCoroutine(mb, routine, name);
            }
            return any;
        }

        // ---------------------------------------------------------------- life cycle
        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.m_IsAsset) return;
            s_Behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_EnableCalled = true;
                CallMessage(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.m_EnableCalled)
            {
                mb.m_EnableCalled = false;
                CallMessage(mb, "OnDisable");
            }
            foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop();
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb);
            else if (mb.m_EnableCalled)
            {
                mb.m_EnableCalled = false;
                CallMessage(mb, "OnDisable");
            }
        }

        internal static void ChangeActive(GameObject go, bool value)
        {
            bool wasActive = go.activeInHierarchy;
            go.m_ActiveSelf = value;
            RefreshActivation(go, wasActive);
        }

        internal static void RefreshActivation(GameObject go, bool wasActive)
        {
            if (go.m_IsAsset || go.m_Destroyed) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go);
            else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.LiveComponents())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && go.activeInHierarchy) Wake(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.LiveComponents())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) Sleep(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
        }

        static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    again = true;
                    CallMessage(mb, "Start");
                }
            }
        }

        // ---------------------------------------------------------------- destroy
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f) s_DelayedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                CallOnDestroy(go);
                Transform p = go.transform.parent;
                if (p != null) p.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                MarkDestroyed(go);
            }
            else if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    Sleep(mb);
                    if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
                    mb.m_Invokes.Clear();
                }
                comp.m_Destroyed = true;
                if (comp.gameObject != null) comp.gameObject.m_Components.Remove(comp);
            }
            else obj.m_Destroyed = true;
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.LiveComponents())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                foreach (Coroutine co in mb.m_Coroutines.ToArray()) co.Stop();
                if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) CallOnDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) mb.m_Invokes.Clear();
            }
            go.m_Destroyed = true;
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine on " + owner.name + ": its object is inactive, so nothing runs");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            owner.m_Coroutines.Add(c);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void RemoveCoroutine(Coroutine c)
        {
            s_Coroutines.Remove(c);
            if (c.m_Owner != null) c.m_Owner.m_Coroutines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            c.m_Wait = null;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null && !(y is CustomYieldInstruction)) { c.m_Stack.Push(nested); continue; }
                Coroutine other = y as Coroutine;
                if (other != null)
                {
                    if (other.m_Done) continue;
                    other.m_Waiters.Add(c);
                    c.m_Wait = other;
                    return;
                }
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null) c.m_ResumeAt = Time.time + w.m_Seconds;
                c.m_Wait = y;
                c.m_YieldFrame = Time.frameCount;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            RemoveCoroutine(c);
            foreach (Coroutine waiter in c.m_Waiters.ToArray())
                if (!waiter.m_Done && waiter.m_Wait == c && IsRunnable(waiter)) Advance(waiter);
            c.m_Waiters.Clear();
        }

        static bool IsRunnable(Coroutine c)
        {
            MonoBehaviour o = c.m_Owner;
            return o != null && !o.m_Destroyed && o.gameObject != null && o.gameObject.activeInHierarchy;
        }

        static bool IsReady(Coroutine c, bool endOfFrame)
        {
            object w = c.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || w is Coroutine || Time.frameCount <= c.m_YieldFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.m_ResumeAt;
            CustomYieldInstruction custom = w as CustomYieldInstruction;
            if (custom != null)
            {
                try { return !custom.keepWaiting; }
                catch (Exception e) { Debug.LogException(e); return true; }
            }
            AsyncOperation op = w as AsyncOperation;
            if (op != null) return op.isDone;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (!IsRunnable(c)) { if (c.m_Owner == null || c.m_Owner.m_Destroyed) c.Stop(); continue; }
                if (IsReady(c, endOfFrame)) Advance(c);
            }
        }

        // ---------------------------------------------------------------- Invoke timers
        // As Unity's, a timer runs on while its object is inactive or its behaviour disabled.
        internal static void AddInvoke(MonoBehaviour mb, string methodName, float time, float repeatRate)
        {
            mb.m_Invokes.Add(new InvokeTimer { methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Invokes.Count == 0 || mb.m_Destroyed) continue;
                foreach (InvokeTimer t in mb.m_Invokes.ToArray())
                {
                    if (t.time > Time.time || !mb.m_Invokes.Contains(t)) continue;
                    if (t.repeatRate > 0f) t.time += t.repeatRate;
                    else if (t.repeatRate == 0f) t.time = Time.time + 0.0001f;
                    else mb.m_Invokes.Remove(t);
                    MethodInfo m = FindMessage(mb.GetType(), t.methodName, 0);
                    if (m == null)
                    {
                        Debug.LogError("Invoke: " + mb.GetType().Name + " has no method " + t.methodName);
                        mb.m_Invokes.Remove(t);
                        continue;
                    }
                    Invoke(mb, m, null);
                    if (mb.m_Destroyed) break;
                }
            }
        }
    }
}
