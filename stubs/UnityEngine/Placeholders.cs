// Stand-in for the Unity engine: missing art is a blank placeholder. A prefab that is asked for is an empty
// template GameObject (an asset, not in the scene) named after it; where a MonoBehaviour class of the loaded
// assemblies has that name, the template carries that component, and each of its serialized fields that holds
// a Component or GameObject gets an empty child named after the field with that component (recursively, to a
// small depth), so a screen can open. A prefab whose class differs from its name ships a view file
// naming its root's components. Other assets (materials, textures, sounds, ...) are empty objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int MaxDepth = 2;

        internal static GameObject Prefab(string name, string viewFile = null)
        {
            GameObject go = new GameObject(name, true);
            if (viewFile != null && System.IO.File.Exists(viewFile))
            {
                // The prefab's plainest view: the class names of its root's components, one a line.
                foreach (string line in System.IO.File.ReadAllLines(viewFile))
                {
                    Type c = line.Trim().Length == 0 ? null : EngineLoop.FindTypeByName(line.Trim(), typeof(Component));
                    if (c != null) AddWithFields(go, c, 0);
                    else if (line.Trim().Length > 0) Debug.LogError("prefab " + name + ": no component " + line.Trim());
                }
                return go;
            }
            Type t = EngineLoop.FindTypeByName(name, typeof(MonoBehaviour));
            if (t != null) AddWithFields(go, t, 0);
            return go;
        }

        /// <summary>The component of the given type on the template, with children for its fields.</summary>
        internal static Component AddWithFields(GameObject go, Type type, int depth)
        {
            Component c = go.GetComponent(type);
            if (c == null)
            {
                try { c = go.AddComponent(type); }
                catch (Exception e) { Debug.LogException(e); return null; }
                if (c == null) return null;
            }
            if (depth >= MaxDepth || !(c is MonoBehaviour)) return c;
            for (Type bt = type; bt != null && bt != typeof(MonoBehaviour); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!ObjectCopier.IsSerialized(f) || f.GetValue(c) != null) continue;
                    if (ft != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract)) continue;
                    // a scene singleton (a class with a static "instance" of its own type, e.g. MainThread) is no part of a prefab
                    if (Array.Exists(ft.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic), s => s.FieldType == ft && s.Name.IndexOf("instance", StringComparison.OrdinalIgnoreCase) >= 0)) continue;
                    GameObject child = new GameObject(f.Name, true);
                    child.transform.SetParent(go.transform, false);
                    if (ft == typeof(GameObject)) f.SetValue(c, child);
                    else if (ft == typeof(Transform)) f.SetValue(c, child.transform);
                    else f.SetValue(c, AddWithFields(child, ft, depth + 1));
                }
            return c;
        }

        /// <summary>An empty asset of the given type (material, texture, clip, ...), named after the path.</summary>
        internal static Object Asset(Type type, string name, string viewFile = null)
        {
            if (type == typeof(Object) || type == typeof(GameObject)) return Prefab(name, viewFile);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = Prefab(name, viewFile);
                return type.IsAbstract ? go.GetComponent(type) : AddWithFields(go, type, 0);
            }
            if (type.IsAbstract) return null;
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException)
            {
                o = (Object)RuntimeHelpers.GetUninitializedObject(type);
                o.NewInstanceID();
                Object.Track(o);
            }
            o.name = name;
            return o;
        }
    }
}
