// Stand-in for Unity's prefab assets: a view is restored from res/prefabs/NAME.txt, one object a
// line, "PATH [Component ...] [member=value ...]" (PATH "." is the root; "#" starts a comment).
// The root carries the component named NAME, and each serialized field of it that has the name of
// an object under the root is bound to that object, as Unity restores a prefab's references.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Views
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static string ResFolder => Path.Combine(AppContext.BaseDirectory, "res");

        /// <summary>The view named name as an asset (not in the scene), or null when there is none.</summary>
        internal static GameObject Load(string name)
        {
            var file = Path.Combine(ResFolder, "prefabs", name + ".txt");
            if (!File.Exists(file)) return null;
            var root = new GameObject(name, false);
            var rootType = FindType(name);
            if (rootType != null) root.AddComponent(rootType);
            var sets = new List<(GameObject go, List<Component> on, string member, string value)>();
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var tokens = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
                var go = tokens[0] == "." ? root : Make(root, tokens[0]);
                var on = new List<Component>();
                foreach (var token in tokens.Skip(1))
                {
                    var eq = token.IndexOf('=');
                    if (eq > 0)
                    {
                        sets.Add((go, on, token.Substring(0, eq), token.Substring(eq + 1)));
                        continue;
                    }

                    var type = FindType(token) ?? throw new InvalidDataException($"{file}: no component {token}");
                    on.Add(go.GetComponent(type) ?? go.AddComponent(type));
                }
            }

            if (rootType != null) Bind(root.GetComponent(rootType), root);
            foreach (var (go, on, member, value) in sets)
            {
                if (member == "active")
                {
                    go.SetActive(bool.Parse(value));
                    continue;
                }

                var target = on.Concat(go.components).FirstOrDefault(c => Member(c.GetType(), member) != null)
                             ?? throw new InvalidDataException($"{file}: no member {member} on {go.name}");
                var m = Member(target.GetType(), member);
                var t = m is FieldInfo f ? f.FieldType : ((PropertyInfo) m).PropertyType;
                var v = Convert(value, t, root);
                if (m is FieldInfo field) field.SetValue(target, v);
                else ((PropertyInfo) m).SetValue(target, v);
            }

            return root;
        }

        private static GameObject Make(GameObject root, string path)
        {
            var t = root.transform;
            foreach (var part in path.Split('/'))
            {
                var next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part, false).transform;
                    next.parent = t;
                }

                t = next;
            }

            return t.gameObject;
        }

        private static void Bind(Component panel, GameObject root)
        {
            for (var type = panel.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            foreach (var f in type.GetFields(Members | BindingFlags.DeclaredOnly))
            {
                if (!typeof(Object).IsAssignableFrom(f.FieldType) || !(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) continue;
                // References are matched by object name, breadth first. With two descendants of
                // one name, the shallower one is bound, or the earlier one at the same depth,
                // whereas a Unity prefab stores each reference explicitly.
                var found = Descendant(root.transform, f.Name);
                if (found != null) f.SetValue(panel, Reference(found.gameObject, f.FieldType));
            }
        }

        private static Transform Descendant(Transform root, string name)
        {
            var queue = new Queue<Transform>(root.children);
            while (queue.Count > 0)
            {
                var t = queue.Dequeue();
                if (t.gameObject.name == name) return t;
                foreach (var c in t.children) queue.Enqueue(c);
            }

            return null;
        }

        private static object Reference(GameObject go, Type type) =>
            type == typeof(GameObject) ? go : go.GetComponent(type);

        private static MemberInfo Member(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = (MemberInfo) t.GetField(name, Members | BindingFlags.DeclaredOnly) ??
                        t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
                if (m != null) return m;
            }

            return null;
        }

        private static object Convert(string value, Type type, GameObject root)
        {
            if (type.IsArray)
            {
                var items = value.Length == 0 ? new string[0] : value.Split(',');
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (var i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], type.GetElementType(), root), i);
                return array;
            }

            // Each sprite is a new blank Sprite carrying only the name, not an asset as in a Unity
            // prefab. Two mentions of one name give two distinct objects.
            if (type == typeof(Sprite)) return new Sprite {name = value};
            if (typeof(Object).IsAssignableFrom(type))
            {
                var t = value == "." ? root.transform : root.transform.Find(value) ?? throw new InvalidDataException($"no object {value} in {root.name}");
                return Reference(t.gameObject, type);
            }

            if (type == typeof(Vector3))
            {
                var p = value.Split(':').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                return new Vector3(p[0], p[1], p.Length > 2 ? p[2] : 0);
            }

            if (type.IsEnum) return Enum.Parse(type, value);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out var type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try { return a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
                }).FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
                types[name] = type;
            }

            return type;
        }
    }
}
