// The host's part: plays Unity's role for the app in a console. It builds the first scene (the start
// object and the persistent cameras), runs frames, and reads commands from stdin or a script file.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GCSeries.Core.Input;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    static int Main(string[] args)
    {
        var root = new DirectoryInfo(Directory.GetCurrentDirectory());
        while (root != null && !File.Exists(Path.Combine(root.FullName, "Data", "App.xml"))) root = root.Parent;
        if (root == null) { Console.Error.WriteLine("Data/App.xml not found above the current folder"); return 1; }
        Host.Boot(root.FullName);
        var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while (!Application.isQuitting && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { if (!Host.Do(line)) break; }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        return 0;
    }
}

/// <summary>Unity's role: the first scene and the commands a person (or a test) gives.</summary>
public static class Host
{
    const float Frame = 1f / 30f;

    /// <summary>Points the app at the project folder (Data/ lives there), builds the first scene and runs its first frames.</summary>
    public static void Boot(string projectRoot)
    {
        Application.dataPath = Path.Combine(projectRoot, "Assets");
        Application.persistentDataPath = Path.Combine(projectRoot, "example", "bin", "prefs");
        new GameObject("Main Camera", typeof(Camera), typeof(FreeCameraController)) { tag = "MainCamera" };
        new GameObject("Show3DCamera", typeof(Camera), typeof(Show3DCamera));
        var draw = new GameObject("DrawCamera", typeof(Camera));
        draw.SetActive(false); // DrawController's line template (an inspector value) is set before it wakes
        var line = new GameObject("Line", typeof(LineRenderer));
        line.transform.SetParent(draw.transform, false);
        draw.AddComponent<DrawController>().lineRenderer = line.GetComponent<LineRenderer>();
        draw.AddComponent<ScreenShotPainter>();
        draw.SetActive(true);
        new GameObject("AppStart", typeof(AppStart));
        PlayerLoop.Run(0.5f, Frame);
        Camera.main.transform.SetParent(QFramework.UIRoot.Instance.transform.Find("ZFrame"), false); // the camera sits in the zSpace rig
    }

    /// <summary>Runs one command line, then a few frames; false on quit.</summary>
    public static bool Do(string line)
    {
        var go = Run(line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries));
        PlayerLoop.Run(0.2f, Frame);
        return go;
    }

    static bool Run(string[] c)
    {
        float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        switch (c[0])
        {
            case "new":
                var made = Create(c[1]);
                foreach (var comp in c.Skip(2).SelectMany(s => s.Split(' '))) made.AddComponent(View.FindType(comp));
                break;
            case "set":
                var parts = c[2].Split(' ', 2);
                var dot = parts[0].IndexOf('.');
                View.SetMember(Find(c[1]).GetComponent(View.FindType(parts[0][..dot])), parts[0][(dot + 1)..], parts[1], Find(c[1]));
                break;
            case "click": EventSystem.current.Click(Find(c[1])); break;
            case "input":
                var field = Find(c[1]);
                EventSystem.current.Click(field);
                field.GetComponent<TMP_InputField>().text = c.Length > 2 ? c[2] : "";
                EventSystem.current.SetSelectedGameObject(null);
                break;
            case "slide": Find(c[1]).GetComponent<Slider>().value = F(c[2]); break;
            case "touch": SendMouseEvents.Click(Find(c[1])); break;
            case "hold":
                SendMouseEvents.Press(Find(c[1]));
                PlayerLoop.Run(F(c[2]), Frame);
                SendMouseEvents.Release();
                break;
            case "hover": ZMouse.HoverMouse(c.Length > 1 ? Find(c[1]) : null); break;
            case "key":
                var key = Enum.Parse<KeyCode>(c[1]);
                Input.SetKey(key, true);
                PlayerLoop.Tick(Frame);
                Input.SetKey(key, false);
                break;
            case "mouse": // mouse move x y | mouse down|up button | mouse drag dx dy
                var m = c[2].Split(' ');
                if (c[1] == "move") Input.mousePosition = new Vector3(F(m[0]), F(m[1]));
                else if (c[1] == "drag") { Input.SetAxis("Mouse X", F(m[0])); Input.SetAxis("Mouse Y", F(m[1])); }
                else Input.SetMouseButton(int.Parse(m[0]), c[1] == "down");
                break;
            case "wait": PlayerLoop.Run(F(c[1]), Frame); break;
            case "show":
                foreach (var go in c.Length > 1 ? new[] { Find(c[1]) } : GameObject.AllRoots())
                    Print(go.transform, 0);
                break;
            case "platform": Application.platform = Enum.Parse<RuntimePlatform>(c[1]); break; // e.g. WebGLPlayer
            case "onload": // onload <command>: runs it as the next scene loads, before the module starts (the scene's own objects)
                var later = string.Join(" ", c.Skip(1)).Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                Action<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> once = null;
                once = (_, _) => { UnityEngine.SceneManagement.SceneManager.sceneLoaded -= once; Run(later); };
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += once;
                break;
            case "quit": return false;
            default: Console.WriteLine("unknown command " + c[0]); break;
        }
        return true;
    }

    /// <summary>An object by hierarchy path, from a root ("Lab/Table") or below any root ("UIModuleSelect/Content").</summary>
    public static GameObject Find(string path)
    {
        var parts = path.Split('/');
        foreach (var r in GameObject.AllRoots())
        {
            var t = r.name == parts[0] ? Walk(r.transform, parts.Skip(1)) : Walk(r.transform, parts);
            if (t != null) return t.gameObject;
        }
        throw new ArgumentException("no object " + path);
    }

    /// <summary>Follows a path by child names; a name no child has picks the child whose Label reads it (list items).</summary>
    static Transform Walk(Transform t, System.Collections.Generic.IEnumerable<string> parts)
    {
        foreach (var part in parts)
        {
            t = t.Find(part) ?? t.Cast<Transform>().FirstOrDefault(c => c.Find("Label")?.GetComponent<TMP_Text>()?.text == part);
            if (t == null) return null;
        }
        return t;
    }

    static GameObject Create(string path)
    {
        Transform parent = null;
        foreach (var part in path.Split('/'))
        {
            var next = parent == null ? GameObject.AllRoots().FirstOrDefault(g => g.name == part)?.transform : parent.Find(part);
            if (next == null)
            {
                next = new GameObject(part).transform;
                next.SetParent(parent, false);
            }
            parent = next;
        }
        return parent.gameObject;
    }

    static void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf) return;
        var info = "";
        if (t.GetComponent<TMP_InputField>() is TMP_InputField f) info += $" [input: {f.text}]";
        else if (t.GetComponent<TMP_Text>() is TMP_Text txt && !string.IsNullOrEmpty(txt.text)) info += $" \"{txt.text.Replace("\n", "\\n")}\"";
        if (t.GetComponent<Toggle>() is Toggle tg) info += tg.isOn ? " [x]" : " [ ]";
        if (t.GetComponent<Slider>() is Slider s) info += $" [{s.value:0.##}]";
        if (t.GetComponent<Button>() is Button b && !b.interactable) info += " (disabled)";
        Console.WriteLine(new string(' ', depth * 2) + t.name + info);
        foreach (Transform child in t) Print(child, depth + 1);
    }
}
