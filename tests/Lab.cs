using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using QFramework;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the app as the example host does: a fresh scene, the start object, commands.</summary>
public static class Lab
{
    /// <summary>
    /// Logs and the app's globals are static, which is why the assembly turns off parallel test
    /// runs.
    /// </summary>
    public static readonly List<string> Logs = new List<string>();
    public static string Root { get; }

    static Lab()
    {
        // Data paths resolve against ProjectRoot from the assembly metadata, not against the
        // working directory.
        Root = Path.GetFullPath(typeof(Lab).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ProjectRoot").Value);
        Application.dataPath = Path.Combine(Root, "Assets");
        Application.logMessageReceived += (text, _, _) => Logs.Add(text);
    }

    /// <summary>Forgets the previous run (objects and the actions they run, event handlers, logs) and boots the app on the given App.xml.</summary>
    public static void Start(string appXml = null)
    {
        foreach (var root in GameObject.AllRoots()) UnityEngine.Object.DestroyImmediate(root);
        // Both event systems are cleared by reflection so that handlers from earlier tests never
        // fire.
        foreach (var events in new object[] { TypeEventSystem.Global, StringEventSystem.Global })
            foreach (var f in events.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                (f.GetValue(events) as IDictionary)?.Clear();
        Logs.Clear();
        Global.appXmlPath = appXml == null ? Path.Combine(Root, "Data", "App.xml") : Path.Combine(Root, "tests", "Data", appXml);
        Host.Boot(Root);
    }

    /// <summary>Runs example commands ("click UIModeSelect/TechBtn", "wait 1", …).</summary>
    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Host.Do(line);
    }

    public static GameObject Find(string path) => Host.Find(path);
    public static T Find<T>(string path) => Host.Find(path).GetComponent<T>();
}
