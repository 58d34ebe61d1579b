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
        const int MaxDepth = 3;

        internal static GameObject Prefab(string name, string viewFile = null)
        {
            GameObject go = new GameObject(name, true);
            if (viewFile != null && System.IO.File.Exists(viewFile))
            {
                // The prefab's plainest view: the class names of its root's components, one a line;
                // "child/path: A B" adds components to a part the root's fields made.
                foreach (string line in System.IO.File.ReadAllLines(viewFile))
                {
                    int colon = line.IndexOf(':');
                    // "part/field: ...": a field of that part's components, as the root's below
                    GameObject owner = go;
                    string key = colon > 0 ? line.Substring(0, colon).Trim() : string.Empty;
                    int slash = key.LastIndexOf('/');
                    if (slash > 0 && go.transform.Find(key.Substring(0, slash)) != null && go.transform.Find(key.TrimEnd('[', ']')) == null)
                    {
                        owner = go.transform.Find(key.Substring(0, slash)).gameObject;
                        key = key.Substring(slash + 1);
                    }
                    if (colon > 2 && key.EndsWith("[]"))
                    {
                        // "field[]: a=1 b=x": one more item of the root's array or list field, with those values
                        Append(owner, key.TrimEnd('[', ']'), line.Substring(colon + 1));
                        continue;
                    }
                    int count;
                    if (colon > 0 && int.TryParse(line.Substring(colon + 1).Trim(), out count))
                    {
                        // "field: N": the root's array or list field holds N items (a number field: is N)
                        Resize(owner, key, count);
                        continue;
                    }
                    if (colon > 0 && Text(owner, key, line.Substring(colon + 1).Trim())) continue; // "field: text" on a string field: its value
                    Transform at = colon < 0 ? go.transform : go.transform.Find(line.Substring(0, colon).Trim()) ?? FieldPart(go, line.Substring(0, colon).Trim());
                    if (at == null && line.Substring(colon + 1).Trim().Length == 0) at = Child(go.transform, line.Substring(0, colon).Trim()); // "a/b:" an empty child at that path
                    if (at == null) { Debug.LogError("prefab " + name + ": no part " + line); continue; }
                    foreach (string cls in line.Substring(colon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (cls == "inactive") { at.gameObject.SetActive(false); continue; } // "part: inactive": the part is saved inactive
                        Type c = EngineLoop.FindTypeByName(cls, typeof(Component));
                        if (c != null) AddWithFields(at.gameObject, c, colon < 0 ? 0 : 1);
                        else Debug.LogError("prefab " + name + ": no component " + cls);
                    }
                }
                return go;
            }
            Type t = EngineLoop.FindTypeByName(name, typeof(MonoBehaviour));
            if (t != null) AddWithFields(go, t, 0);
            return go;
        }

        /// <summary>The part of a root's field the fill rule left empty (e.g. a page with a static
        /// "instance" of its own): an empty child named after the field, which the field refers to.</summary>
        static Transform FieldPart(GameObject go, string field)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null || f.GetValue(c) != null || !typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract) continue;
                Component part = Part(go, field, f.FieldType, 0, false, c) as Component;
                if (part == null) return null;
                f.SetValue(c, part);
                return part.transform;
            }
            return null;
        }

        /// <summary>A string field of that name on the root's components takes the text (an enum field a
        /// member's name, a vector field "x,y,z").</summary>
        static bool Text(GameObject go, string field, string text)
        {
            string[] xyz = text.Split(',');
            foreach (Component c in go.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null) continue;
                object value = f.FieldType == typeof(string) ? text
                    : f.FieldType.IsEnum && Enum.IsDefined(f.FieldType, text) ? Enum.Parse(f.FieldType, text)
                    : f.FieldType == typeof(Vector3) && xyz.Length == 3 ? (object)new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2])) : null;
                if (value == null) continue;
                f.SetValue(c, value);
                return true;
            }
            return false;
        }

        static float Number(string text) { return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); }

        /// <summary>An empty child at the path (e.g. "frame/content"), each missing part on the way made.</summary>
        static Transform Child(Transform at, string path)
        {
            foreach (string part in path.Split('/'))
            {
                Transform next = at.Find(part);
                if (next == null)
                {
                    next = new GameObject(part, true).transform;
                    next.SetParent(at, false);
                }
                at = next;
            }
            return at;
        }

        /// <summary>The array or list field of that name on the root's components gets count items.</summary>
        static void Resize(GameObject go, string field, int count)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null) continue;
                Type ft = f.FieldType;
                if (ft.IsPrimitive) { f.SetValue(c, Convert.ChangeType(count, ft)); return; } // "field: N" on a number field: its value
                Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                System.Collections.IList items = ft.IsArray ? Array.CreateInstance(et, count) : (System.Collections.IList)Activator.CreateInstance(ft);
                System.Collections.IList old = (System.Collections.IList)f.GetValue(c);
                for (int i = 0; i < count; i++)
                {
                    object item = old != null && i < old.Count ? old[i] : Part(go, field + i, et, 0, false, c); // the items the fill rule made stay
                    if (ft.IsArray) items[i] = item;
                    else items.Add(item);
                }
                for (int i = count; old != null && i < old.Count; i++)
                    if (old[i] is Component || old[i] is GameObject) Object.DestroyImmediate(old[i] is Component ? ((Component)old[i]).gameObject : (GameObject)old[i]); // fewer items: the parts left over go
                f.SetValue(c, items);
                return;
            }
            Debug.LogError("prefab " + go.name + ": no field " + field);
        }

        /// <summary>Appends to the array or list field of that name on the root's components one item
        /// (a part, or a [Serializable] object filled as the rule fills one) whose fields take the
        /// "name=value" pairs given.</summary>
        static void Append(GameObject go, string field, string values)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null) continue;
                Type ft = f.FieldType;
                Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                System.Collections.IList old = (System.Collections.IList)f.GetValue(c);
                int n = old == null ? 0 : old.Count;
                object item;
                if (IsPart(et)) item = Part(go, field + n, et, 0, false, c);
                else
                {
                    item = Activator.CreateInstance(et, true);
                    GameObject holder = new GameObject(field + n, true);
                    holder.transform.SetParent(go.transform, false);
                    FillFields(item, et, typeof(object), holder, 1);
                }
                foreach (string pair in values.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    FieldInfo m = eq > 0 ? et.GetField(pair.Substring(0, eq), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
                    if (m == null) { Debug.LogError("prefab " + go.name + ": no field " + pair); continue; }
                    string v = pair.Substring(eq + 1);
                    m.SetValue(item, m.FieldType.IsEnum ? Enum.Parse(m.FieldType, v) : Convert.ChangeType(v, m.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                }
                System.Collections.IList items = ft.IsArray ? Array.CreateInstance(et, n + 1) : (System.Collections.IList)Activator.CreateInstance(ft);
                for (int i = 0; i < n; i++)
                {
                    if (ft.IsArray) items[i] = old[i];
                    else items.Add(old[i]);
                }
                if (ft.IsArray) items[n] = item;
                else items.Add(item);
                f.SetValue(c, items);
                return;
            }
            Debug.LogError("prefab " + go.name + ": no field " + field);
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
            FillFields(c, type, typeof(MonoBehaviour), go, depth);
            return c;
        }

        /// <summary>
        /// Fills the serialized fields of target (a component, or a [Serializable] object inside one)
        /// as a saved prefab would have them: a Component or GameObject field refers to the
        /// template's own component of that type where the object or one above it has one, else to
        /// an empty child with that component; a list or array of them holds one such child (the
        /// template item a list copies); a [Serializable] object is never null.
        /// </summary>
        static void FillFields(object target, Type type, Type stopAt, GameObject go, int depth)
        {
            for (Type bt = type; bt != null && bt != stopAt && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!ObjectCopier.IsSerialized(f)) continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(target);
                    Type et = ft.IsArray ? ft.GetElementType()
                        : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    if (et != null)
                    {
                        if (value == null && !IsPart(et))
                        {
                            // a saved array or list is never null: an empty one
                            f.SetValue(target, ft.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(ft));
                            continue;
                        }
                        if (!IsPart(et) || (value != null && ((System.Collections.ICollection)value).Count > 0)) continue;
                        object item = Part(go, f.Name + "0", et, depth, false, target);
                        if (item == null) continue;
                        if (ft.IsArray)
                        {
                            Array arr = Array.CreateInstance(et, 1);
                            arr.SetValue(item, 0);
                            f.SetValue(target, arr);
                        }
                        else
                        {
                            System.Collections.IList list = (System.Collections.IList)(value ?? Activator.CreateInstance(ft));
                            list.Add(item);
                            f.SetValue(target, list);
                        }
                    }
                    else if (value == null && IsPart(ft))
                    {
                        object part = Part(go, f.Name, ft, depth, true, target);
                        if (part != null) f.SetValue(target, part);
                    }
                    else if (value == null && typeof(Component).IsAssignableFrom(ft))
                    {
                        // a scene singleton is no new part, but the template's own one where the object or one above carries it
                        for (Transform up = go.transform; up != null && f.GetValue(target) == null; up = up.parent)
                            if (up.gameObject.GetComponent(ft) != null && !ReferenceEquals(up.gameObject.GetComponent(ft), target)) f.SetValue(target, up.gameObject.GetComponent(ft));
                    }
                    else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft)
                        && !typeof(Delegate).IsAssignableFrom(ft) && !typeof(System.Collections.IEnumerable).IsAssignableFrom(ft) && depth < MaxDepth)
                    {
                        object inner = value;
                        if (inner == null)
                        {
                            try { inner = Activator.CreateInstance(ft, true); }
                            catch (Exception) { continue; }
                            f.SetValue(target, inner);
                        }
                        FillFields(inner, ft, typeof(object), go, depth + 1);
                    }
                }
        }

        static bool IsPart(Type t)
        {
            if (t != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract)) return false;
            // a scene singleton (a class with a static "instance" of its own type, e.g. MainThread) is no part of a prefab
            return !Array.Exists(t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic), s => s.FieldType == t && s.Name.IndexOf("instance", StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>The object a field of type t refers to: the template's own component of that type on go
        /// or above (when shared is allowed; never the field's owner itself), else a new empty child named
        /// after the field.</summary>
        static object Part(GameObject go, string name, Type t, int depth, bool shared, object owner)
        {
            if (shared && t != typeof(GameObject) && t != typeof(Transform))
                for (Transform up = go.transform; up != null; up = up.parent)
                {
                    Component own = up.gameObject.GetComponent(t);
                    if (own != null && !ReferenceEquals(own, owner)) return own;
                }
            GameObject child = new GameObject(name, true);
            child.transform.SetParent(go.transform, false);
            if (t == typeof(GameObject)) return child;
            if (t == typeof(Transform)) return child.transform;
            return AddWithFields(child, t, depth + 1);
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
