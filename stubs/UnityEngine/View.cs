// Stand-in for Unity's prefab assets: a prefab is a small text "view" file turned into a GameObject
// template (an asset: never active, never in a scene) that Instantiate copies.
//
// Format, one object a line, two spaces of indent a level:
//   [-]Name [Component Component ...] Component.member=value ...
// '-' makes the object inactive; '#' starts a comment line. A value is text ("quoted" when it holds
// spaces, \n for a line break), a number, true/false, an enum name, x,y[,z[,w]] for vectors and
// colours, @path for a GameObject/component under the view's root (or @ for the root itself), or,
// for an asset field (Sprite, Texture, AudioClip…), comma-separated Resources names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class View
    {
        static readonly Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>Builds the prefab from a view file, or null when the file does not exist.</summary>
        public static GameObject LoadPrefab(string file)
        {
            if (cache.TryGetValue(file, out var cached) && cached) return cached;
            // A missing file logs an error and gives null; Unity's Resources.Load gives null for a
            // missing asset without logging.
            if (!File.Exists(file)) { Debug.LogError("Resources: no view " + file); return null; }
            GameObject root = null;
            var stack = new List<GameObject>();
            var assignments = new List<(GameObject go, string comp, string member, string value)>();
            foreach (var raw in File.ReadAllLines(file))
            {
                if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                var depth = (raw.Length - raw.TrimStart().Length) / 2;
                var tokens = Tokens(raw.Trim());
                var name = tokens[0];
                var inactive = name.StartsWith("-");
                if (inactive) name = name.Substring(1);
                var go = new GameObject(name, false, true) { asset = true };
                if (inactive) go.SetActive(false);
                if (depth == 0) root = go;
                else
                {
                    var parent = stack[depth - 1].transform;
                    go.transform.parentTransform = parent;
                    parent.children.Add(go.transform);
                }
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                foreach (var tok in tokens.Skip(1))
                {
                    var eq = tok.IndexOf('=');
                    if (eq < 0) { go.AddComponent(FindType(tok)); continue; }
                    var dot = tok.IndexOf('.');
                    assignments.Add((go, tok.Substring(0, dot), tok.Substring(dot + 1, eq - dot - 1), tok.Substring(eq + 1)));
                }
            }
            foreach (var a in assignments)
            {
                var comp = a.go.GetComponent(FindType(a.comp));
                if (comp == null) throw new FormatException($"{file}: {a.go.name} has no {a.comp}");
                SetMember(comp, a.member, a.value, root);
            }
            cache[file] = root;
            return root;
        }

        static List<string> Tokens(string line) =>
            Regex.Matches(line, "[^\\s\"]+=\"(?:[^\"\\\\]|\\\\.)*\"|\\S+").Select(m => m.Value).ToList();

        /// <summary>A component type by its name.</summary>
        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                .Where(x => typeof(Component).IsAssignableFrom(x) && (x.Name == name || x.FullName == name))
                .OrderBy(x => x.Assembly == typeof(View).Assembly ? 1 : 0)
                .FirstOrDefault() ?? throw new FormatException("view: unknown component " + name);
            return types[name] = t;
        }

        /// <summary>Sets a field or property of a component from its view text.</summary>
        public static void SetMember(object target, string member, string value, GameObject root)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(member, flags);
                if (f != null) { f.SetValue(target, Parse(value, f.FieldType, root)); return; }
                var p = t.GetProperty(member, flags);
                if (p != null && p.CanWrite) { p.SetValue(target, Parse(value, p.PropertyType, root)); return; }
            }
            throw new FormatException($"view: {target.GetType().Name} has no member {member}");
        }

        /// <summary>Turns a view value into a value of the member's type.</summary>
        public static object Parse(string value, Type type, GameObject root)
        {
            if (value.StartsWith("\"")) value = Regex.Unescape(value.Substring(1, value.Length - 2));
            var inv = CultureInfo.InvariantCulture;
            float[] Floats() => value.Split(',').Select(x => float.Parse(x, inv)).ToArray();
            if (type == typeof(string)) return value.Replace("\\n", "\n");
            if (type == typeof(int)) return int.Parse(value, inv);
            if (type == typeof(float)) return float.Parse(value, inv);
            if (type == typeof(double)) return double.Parse(value, inv);
            if (type == typeof(bool)) return bool.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(Vector2)) { var v = Floats(); return new Vector2(v[0], v[1]); }
            if (type == typeof(Vector3)) { var v = Floats(); return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0); }
            if (type == typeof(Vector4)) { var v = Floats(); return new Vector4(v[0], v[1], v[2], v[3]); }
            if (type == typeof(Color)) { var v = Floats(); return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1); }
            if (value.StartsWith("@"))
            {
                var path = value.Substring(1);
                var go = path.Length == 0 ? root : root.transform.Find(path)?.gameObject ?? throw new FormatException("view: no object " + path);
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            if (type.IsArray)
            {
                var et = type.GetElementType();
                var items = value.Split(',').Select(x => Parse(x, et, root)).ToArray();
                var arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in value.Split(',')) list.Add(Parse(x, type.GetGenericArguments()[0], root));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value, type);
            throw new FormatException($"view: cannot read {value} as {type.Name}");
        }
    }
}
