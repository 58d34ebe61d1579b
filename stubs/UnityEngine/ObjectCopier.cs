// Stand-in for the Unity engine: what Object.Instantiate does. A GameObject is copied deeply: the object,
// its children, their components and the components' serialized fields (fields that point at an object
// inside the copied hierarchy point at its copy; other engine objects are shared; values, arrays, lists and
// [Serializable] classes are copied). The copy then enters the scene and gets Awake/OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCopier
    {
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Copy(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // Objects that are neither GameObjects nor components get a shallow memberwise
                // copy here, so arrays and other reference fields stay shared with the original,
                // unlike Unity, which copies their serialized data.
                Object clone = (Object)s_MemberwiseClone.Invoke(original, null);
                clone.NewInstanceID();
                Object.Track(clone);
                clone.m_DontDestroyOnLoad = false;
                clone.name = original.name + "(Clone)";
                return clone;
            }

            GameObject copy = CopyHierarchy(srcGo, srcGo.name + "(Clone)", out Dictionary<Object, Object> map);
            Transform src = srcGo.transform, dst = copy.transform;
            if (src.parent != null)
            {
                dst.localPosition = src.position;
                dst.localRotation = src.rotation;
                dst.localScale = src.lossyScale;
            }
            if (parent != null) dst.SetParent(parent, worldSpace);
            if (position.HasValue) dst.position = position.Value;
            if (rotation.HasValue) dst.rotation = rotation.Value;
            EngineLoop.AddToScene(copy);
            return map[original];
        }

        /// <summary>Copies a hierarchy as an asset (not yet in the scene); map holds original -> copy.</summary>
        internal static GameObject CopyHierarchy(GameObject src, string name, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject copy = CreateCopies(src, null, map);
            copy.name = name;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component sc = pair.Key as Component;
                if (sc == null || sc is Transform) continue;
                CopyFields(sc, (Component)pair.Value, map);
            }
            return copy;
        }

        static GameObject CreateCopies(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.isStatic = src.isStatic;
            map[src] = go;
            Transform st = src.transform, dt = go.transform;
            map[st] = dt;
            if (parent != null)
            {
                dt.m_Parent = parent;
                parent.m_Children.Add(dt);
            }
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            foreach (Component c in src.LiveComponents())
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = go;
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)cc).m_Enabled = b.m_Enabled;
                go.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.m_Children.ToArray())
                if (!child.m_Destroyed) CreateCopies(child.gameObject, dt, map);
            return go;
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine || IsSerialized(f)) list.Add(f);
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        /// <summary>A field the engine would serialize: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
            {
                bool copied;
                object old = f.GetValue(src);
                object v = CopyValue(old, map, 0, out copied);
                if (copied) f.SetValue(dst, v);
                else if (f.DeclaringType.Assembly == typeof(Object).Assembly) f.SetValue(dst, old);
            }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        /// <summary>The value for the copy; copied is false where the engine would not serialize the value
        /// (the copy then keeps its own initial value).</summary>
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth, out bool copied)
        {
            copied = true;
            // A null value stays null here, even for a [Serializable] class field, where Unity's
            // serializer puts a new instance instead.
            if (v == null) return null;
            Object o = v as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            // The runtime type decides how a value is copied, so a subclass instance keeps its own
            // fields, whereas Unity serializes a plain field by its declared type.
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            // Reference values nested more than seven levels deep are dropped here, and the copy
            // keeps its own initial value; Unity's serializer stops at ten levels.
            if (depth > 6) { copied = false; return null; }
            Array arr = v as Array;
            if (arr != null)
            {
                // Multidimensional arrays get a shallow clone here, though Unity does not
                // serialize them at all.
                if (arr.Rank != 1) return arr.Clone();
                Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1, out _), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(CopyValue(e, map, depth + 1, out _));
                return list;
            }
            if (IsSerializableClass(t))
            {
                object n;
                try { n = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(f)) continue;
                        bool c;
                        object fv = CopyValue(f.GetValue(v), map, depth + 1, out c);
                        if (c) f.SetValue(n, fv);
                    }
                return n;
            }
            copied = false;
            return null;
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}
