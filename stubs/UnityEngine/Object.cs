// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object (name, identity,
// Instantiate as a deep copy, Destroy at the end of the frame, a destroyed object compares equal to null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        internal void NewInstanceID() { id = ++lastId; }
        internal bool m_Destroyed;
        internal bool m_DontDestroyOnLoad;
        string label = "";

        // every object made, weakly held, for the finders
        static readonly List<WeakReference<Object>> everything = new List<WeakReference<Object>>();

        public Object() { Track(this); }

        internal static void Track(Object o) { lock (everything) everything.Add(new WeakReference<Object>(o)); }

        /// <summary>Every live (not destroyed) object of the given type: scene objects, loaded assets and the rest.</summary>
        internal static List<Object> AllLive(Type type)
        {
            List<Object> found = new List<Object>();
            lock (everything)
            {
                everything.RemoveAll(w => !w.TryGetTarget(out Object o) || o.m_Destroyed);
                foreach (WeakReference<Object> w in everything)
                    if (w.TryGetTarget(out Object o) && type.IsInstanceOfType(o)) found.Add(o);
            }
            return found;
        }

        public virtual string name { get { return label; } set { label = value ?? ""; } }

        public int GetInstanceID() { return id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override int GetHashCode() { return id; }

        // a destroyed object counts as gone: it equals null, and tests false
        static bool Gone(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        static bool Same(Object a, Object b) { return Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b); }

        public override bool Equals(object other) { return (other == null || other is Object) && Same(this, other as Object); }

        public static implicit operator bool(Object o) { return !Gone(o); }
        public static bool operator ==(Object a, Object b) { return Same(a, b); }
        public static bool operator !=(Object a, Object b) { return !Same(a, b); }

        // ---- Instantiate: a deep copy of the object, its children, its components and their fields
        public static Object Instantiate(Object original)
        {
            return ObjectCopier.Copy(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return ObjectCopier.Copy(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        // ---- Destroy: at the end of the frame (or after t seconds of game time)
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (Gone(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (Gone(obj)) return;
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (Gone(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            else target.m_DontDestroyOnLoad = true;
        }

        // ---- Find: the live objects of the scene (active ones, as Unity finds them)
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineLoop.FindSceneObjects(type, false)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            // As in Unity, the array is of the type asked for, so callers may cast it (as T[]).
            List<Object> list = EngineLoop.FindSceneObjects(type, false);
            Object[] result = (Object[])Array.CreateInstance(type, list.Count);
            list.CopyTo(result);
            return result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> list = EngineLoop.FindSceneObjects(typeof(T), false);
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++) result[i] = (T)list[i];
            return result;
        }
    }
}
