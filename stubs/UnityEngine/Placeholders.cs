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
                // "child/path: A B" adds components to a part the root's fields made. A line's field
                // belongs to the part its path names before the last "/", else to the root.
                foreach (string line in System.IO.File.ReadAllLines(viewFile))
                {
                    int colon = line.IndexOf(':'), arrow = line.IndexOf("->");
                    if (colon < 0 && arrow > 0)
                    {
                        // "a/b -> c/d": the part a/b moves under c/d (a list template under its grid);
                        // "a/b ->": it becomes a prefab of its own, which its field refers to
                        Transform moved = go.transform.Find(line.Substring(0, arrow).Trim());
                        string to = line.Substring(arrow + 2).Trim();
                        if (moved == null) { Debug.LogError("prefab " + name + ": no part " + line); continue; }
                        moved.SetParent(to.Length == 0 ? null : go.transform.Find(to) ?? Child(go.transform, to), false);
                        continue;
                    }
                    string path = colon < 0 ? "" : line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
                    Transform owner = path.IndexOf('/') < 0 ? go.transform : go.transform.Find(path.Substring(0, path.LastIndexOf('/')));
                    string field = path.Substring(path.LastIndexOf('/') + 1);
                    if (owner != null && field.EndsWith("[]"))
                    {
                        // "field[]: a=1 b=x": one more item of the array or list field, with those values
                        Append(owner.gameObject, field.TrimEnd('[', ']'), value);
                        continue;
                    }
                    if (colon > 0 && owner != null && Named(owner.gameObject, field, value)) continue; // "field: name" on an asset field (an animation's clip): an empty asset of that name
                    int count;
                    if (colon > 0 && owner != null && int.TryParse(value, out count))
                    {
                        // "field: N": the array or list field holds N items (a number field: is N)
                        Resize(owner.gameObject, field, count);
                        continue;
                    }
                    bool classes = Array.TrueForAll(value.Split(' '), c => EngineLoop.FindTypeByName(c, typeof(Component)) != null); // "name: UILabel" is a part, not a text
                    if (colon > 0 && owner != null && value.StartsWith("@") && Refer(owner.gameObject, field, value.Substring(1), go.transform)) continue; // "field: @a/b": the part a/b
                    if (colon > 0 && owner != null && !classes && Text(owner.gameObject, field, value)) continue; // "field: text" on a string field or property (a label's text): its value
                    if (colon > 0 && owner != null && value == "null" && Empty(owner.gameObject, field)) continue; // "field: null": the view has no such part
                    // the part at the path, or the part of a field the rule left empty, or an empty child at that path
                    Transform at = colon < 0 ? go.transform : go.transform.Find(path) ?? (owner == null ? null : FieldPart(owner.gameObject, field)) ?? Child(go.transform, path);
                    List<Component> added = new List<Component>();
                    foreach (string cls in value.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        Type c = EngineLoop.FindTypeByName(cls, typeof(Component));
                        if (cls == "inactive") at.gameObject.SetActive(false); // the part is saved inactive
                        else if (cls == "off") added.ForEach(a => { if (a is Behaviour) ((Behaviour)a).enabled = false; }); // the line's components are saved switched off (a tween that a sequence plays)
                        else if (c != null && owner != null && Subclass(owner.gameObject, field, at.gameObject, c)) continue;
                        else if (c != null) added.Add(AddWithFields(at.gameObject, c, colon < 0 ? 0 : 1));
                        else Debug.LogError("prefab " + name + ": no component " + cls);
                    }
                }
                return go;
            }
            Type t = EngineLoop.FindTypeByName(name, typeof(MonoBehaviour));
            if (t != null) AddWithFields(go, t, 0);
            return go;
        }

        /// <summary>The part of a field the fill rule left empty (e.g. a page with a static "instance" of
        /// its own, or one past the fill's depth) or pointed at a part above: an empty child named after the
        /// field, which the field refers to.</summary>
        static Transform FieldPart(GameObject go, string field)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Component above = f == null ? null : f.GetValue(c) as Component; // or the rule pointed it at a part above (a list in a list's item)
                if (f == null || (f.GetValue(c) != null && (above == null || above.gameObject == go || !go.transform.IsChildOf(above.transform))) || (f.FieldType != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract))) continue;
                object part = Part(go, field, f.FieldType, 0, false, c);
                if (part == null) return null;
                f.SetValue(c, part);
                return part is GameObject ? ((GameObject)part).transform : ((Component)part).transform;
            }
            return null;
        }

        /// <summary>A Component or GameObject field of that name on the part's components refers to the part at
        /// path (made where absent), to its component of the field's type (added where absent, filled as the rule fills one).</summary>
        static bool Refer(GameObject go, string field, string path, Transform root)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null) continue;
                Transform part = root.Find(path) ?? Child(root, path);
                f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)part.gameObject : part.gameObject.GetComponent(f.FieldType) ?? AddWithFields(part.gameObject, f.FieldType, 1));
                return true;
            }
            return false;
        }

        /// <summary>The Component or GameObject field of that name on the part's components is left empty, the part
        /// the fill rule made for it gone.</summary>
        static bool Empty(GameObject go, string field)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null || !(f.GetValue(c) is Object)) continue;
                Object.DestroyImmediate(f.GetValue(c) is Component ? ((Component)f.GetValue(c)).gameObject : (Object)f.GetValue(c));
                f.SetValue(c, null);
                return true;
            }
            return false;
        }

        /// <summary>A string field or property of that name on the part's components (a label's text) takes the text
        /// (a vector field "x,y,z").</summary>
        static bool Text(GameObject go, string field, string text)
        {
            string[] xyz = text.Split(',');
            foreach (Component c in go.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                PropertyInfo p = f == null ? c.GetType().GetProperty(field, BindingFlags.Instance | BindingFlags.Public) : null;
                if (f != null && f.FieldType == typeof(string)) f.SetValue(c, text);
                else if (f != null && f.FieldType == typeof(Vector3) && xyz.Length == 3) f.SetValue(c, new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2])));
                else if (p != null && p.PropertyType == typeof(string) && p.CanWrite) p.SetValue(c, text);
                else continue;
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

        /// <summary>An asset field (not a part) of that name on the part's components takes an empty asset of that name.</summary>
        static bool Named(GameObject go, string field, string name)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null || !typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(c, Asset(f.FieldType, name));
                return true;
            }
            return false;
        }

        /// <summary>"field: Class" where the field holds a part's component of a base class of Class (a
        /// saved field refers to a subclass's component): the part's component becomes one of Class,
        /// keeping the parts it had; the fields Class adds are filled as the rule fills them.</summary>
        static bool Subclass(GameObject owner, string field, GameObject at, Type type)
        {
            foreach (Component c in owner.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Component old = f == null ? null : f.GetValue(c) as Component;
                if (old == null || old.gameObject != at || !type.IsSubclassOf(old.GetType())) continue;
                Component sub = at.AddComponent(type);
                for (Type bt = old.GetType(); bt != typeof(MonoBehaviour); bt = bt.BaseType)
                    foreach (FieldInfo of in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        of.SetValue(sub, of.GetValue(old));
                f.SetValue(c, sub);
                Object.DestroyImmediate(old);
                FillFields(sub, type, old.GetType(), at, 1);
                return true;
            }
            return false;
        }

        /// <summary>The array or list field of that name on the part's components gets count items, the
        /// ones it holds first (parts it no longer holds go).</summary>
        static void Resize(GameObject go, string field, int count)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null) continue;
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum) { f.SetValue(c, ft.IsEnum ? Enum.ToObject(ft, count) : Convert.ChangeType(count, ft)); return; } // "field: N" on a number or enum field: its value
                Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                System.Collections.IList old = (System.Collections.IList)f.GetValue(c);
                System.Collections.IList items = ft.IsArray ? Array.CreateInstance(et, count) : (System.Collections.IList)Activator.CreateInstance(ft);
                for (int i = 0; i < count; i++)
                {
                    object item = old != null && i < old.Count ? old[i] : Item(go, field + i, et, c);
                    if (ft.IsArray) items[i] = item;
                    else items.Add(item);
                }
                for (int i = count; old != null && i < old.Count; i++)
                    if (old[i] is Object) Object.DestroyImmediate(old[i] is Component ? ((Component)old[i]).gameObject : (Object)old[i]); // a part no longer held
                f.SetValue(c, items);
                return;
            }
            Debug.LogError("prefab " + go.name + ": no field " + field);
        }

        /// <summary>Appends to the array or list field of that name on the part's components one item
        /// whose fields take the "name=value" pairs given (a button's onClick entry: "m_script=@a/b
        /// m_methodName=OnX" calls OnX of the part a/b's script).</summary>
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
                bool whole = values.StartsWith("@") && values.IndexOf('=') < 0; // "field[]: @a/b": the item is the part a/b (a tab's content)
                object item = whole ? At(go.transform.root, values, et) : Item(go, field + n, et, c);
                foreach (string pair in whole ? new string[0] : values.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    Set(item, et, pair, '=', go.transform.root);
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

        /// <summary>The field of the item that "name=value" names takes the value: "@a/b" is the part at a/b of
        /// the prefab (its GameObject or its component of the field's type); a list field's value is its
        /// items, "|" between them, each "name:value" pairs with "," between them (a UIItemEx element's states).</summary>
        static void Set(object item, Type et, string pair, char eq, Transform root)
        {
            int at = pair.IndexOf(eq);
            FieldInfo m = at > 0 ? et.GetField(pair.Substring(0, at), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
            if (m == null) { Debug.LogError("prefab " + root.name + ": no field " + pair); return; }
            string v = pair.Substring(at + 1);
            Type ft = m.FieldType;
            if (v.StartsWith("@"))
                m.SetValue(item, At(root, v, ft));
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList items = (System.Collections.IList)Activator.CreateInstance(ft);
                foreach (string one in v.Split('|'))
                {
                    object o = Activator.CreateInstance(ft.GetGenericArguments()[0], true);
                    foreach (string p in one.Split(',')) Set(o, o.GetType(), p, ':', root);
                    items.Add(o);
                }
                m.SetValue(item, items);
            }
            else m.SetValue(item, ft.IsEnum ? Enum.Parse(ft, v) : Convert.ChangeType(v, ft, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>"@a/b": the part at a/b of the prefab ("@" the root), its GameObject or its component of that type.</summary>
        static object At(Transform root, string v, Type ft)
        {
            Transform part = v.Length == 1 ? root : root.Find(v.Substring(1)) ?? Child(root, v.Substring(1));
            return ft == typeof(GameObject) ? (object)part.gameObject : part.gameObject.GetComponent(ft);
        }

        /// <summary>A new item of a list or array: a part, or a [Serializable] object filled as the rule
        /// fills one.</summary>
        static object Item(GameObject go, string name, Type et, object owner)
        {
            if (IsPart(et)) return Part(go, name, et, 0, false, owner);
            object item = Activator.CreateInstance(et, true);
            GameObject holder = new GameObject(name, true);
            holder.transform.SetParent(go.transform, false);
            FillFields(item, et, typeof(object), holder, 1);
            return item;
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
        /// template's own component of that type where the root or one above the object has one, else to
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
                        && !typeof(Delegate).IsAssignableFrom(ft) && !typeof(System.Collections.IEnumerable).IsAssignableFrom(ft) && depth < MaxDepth
                        && ft.Name != "AnchorPoint") // a widget's anchors are saved unset: a target of their own would pin it to a point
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

        /// <summary>The object a field of type t refers to: the template's own component of that type on the
        /// root or above go (when shared is allowed; a part's own object is not searched, so a list item's
        /// own UIItemEx is not its state's), else a new empty child named after the field.</summary>
        static object Part(GameObject go, string name, Type t, int depth, bool shared, object owner)
        {
            if (shared && t != typeof(GameObject) && t != typeof(Transform))
                for (Transform up = go.transform.parent ?? go.transform; up != null; up = up.parent)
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
            if (type == typeof(Texture)) type = typeof(Texture2D); // a picture loads as a Texture2D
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
