// The start: sets the engine stand-in going, points the app at the server stand-in, builds the scene's roots and
// turns the user's taps (lines of text) into clicks, calls and typing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class AppStart
{
    /// <summary>The roots a scene file would hold: the objects FindObjMgr finds, on "Main Camera".</summary>
    public static GameObject Launch(string server, string dataFolder, int width = 1125, int height = 2436)
    {
        Engine.Init(dataFolder, width, height);
        server = server.TrimEnd('/');
        ConstantMgr.domain = server;
        // The older screens name their hosts outright; the start points every one of them at the server stand-in.
        foreach (FieldInfo f in typeof(Constant).GetFields(BindingFlags.Public | BindingFlags.Static))
            if (f.FieldType == typeof(string) && !f.IsLiteral && f.GetValue(null) is string url)
                f.SetValue(null, url.Replace("https://shop.example", server).Replace("http://test.studio.example", server));
        Constant.webIP = Constant.TestwebIP = new[] { new Uri(server).Host };
        GameObject camera = null;
        Engine.LoadScene(() =>
        {
            camera = new GameObject("Main Camera");
            camera.AddComponent<Global>();
            camera.AddComponent<Constant>();
            camera.AddComponent<main>();
            camera.AddComponent<mainMgr>();
            camera.AddComponent<ConstantMgr>();
        }, () =>
        {
            // As in the scene, the app's panels (what shows and closes itself) wait hidden until the app opens them.
            foreach (GameObject go in Tree(camera).Skip(1))
                if (go.GetComponents<MonoBehaviour>().Any(mb => mb.GetType().GetMethod("toShow") != null && mb.GetType().GetMethod("toClose") != null))
                    go.SetActive(false);
        });
        return camera;
    }

    /// <summary>Carries out one line of input; false on quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#"))
            return true;
        switch (parts[0])
        {
            case "quit":
                return false;
            case "wait":
                Engine.RunFor(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "show":
                Show(output);
                break;
            case "click":
                GameObject go = AllObjects().FirstOrDefault(o => o.activeInHierarchy && o.name == line.Trim().Substring(6));
                if (go == null)
                    output.WriteLine("no active object named " + line.Trim().Substring(6));
                else
                    UICamera.Click(go);
                break;
            case "call":
                Call(parts[1], parts.Length > 2 ? parts[2] : "", output);
                break;
            case "input":
                Input(parts[1], parts.Length > 2 ? parts[2] : "", output);
                break;
            default:
                output.WriteLine("unknown command: " + parts[0]);
                break;
        }
        Engine.RunFor(0.1f);
        return true;
    }

    static IEnumerable<GameObject> AllObjects()
    {
        return Engine.RootObjects().SelectMany(Tree);
    }

    static IEnumerable<GameObject> Tree(GameObject go)
    {
        yield return go;
        foreach (Transform child in go.transform)
            foreach (GameObject o in Tree(child.gameObject))
                yield return o;
    }

    /// <summary>The component of that type, an active one first (the one the user can see).</summary>
    static Component Find(string typeName, TextWriter output)
    {
        Type type = typeof(ConstantMgr).Assembly.GetType(typeName) ?? typeof(UILabel).Assembly.GetType(typeName);
        if (type == null)
        {
            output.WriteLine("no type " + typeName);
            return null;
        }
        Component[] all = AllObjects().SelectMany(o => o.GetComponents<Component>()).Where(c => type.IsInstanceOfType(c)).ToArray();
        Component found = all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault();
        if (found == null)
            output.WriteLine("no " + typeName + " in the scene");
        return found;
    }

    static void Call(string target, string args, TextWriter output)
    {
        int dot = target.LastIndexOf('.');
        Component c = Find(target.Substring(0, dot), output);
        if (c == null)
            return;
        string[] values = args.Length == 0 ? new string[0] : args.Split(' ');
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == target.Substring(dot + 1) && x.GetParameters().Count(p => !p.IsOptional) <= values.Length && x.GetParameters().Length >= values.Length);
        if (m == null)
        {
            output.WriteLine("no method " + target + " taking " + values.Length + " arguments");
            return;
        }
        object[] call = m.GetParameters().Select((p, i) => i < values.Length ? Convert(values[i], p.ParameterType) : p.DefaultValue).ToArray();
        try
        {
            object result = m.Invoke(c, call);
            if (result is System.Collections.IEnumerator routine)
                ((MonoBehaviour)c).StartCoroutine(routine);
        }
        catch (TargetInvocationException e)
        {
            output.WriteLine(target + " threw " + e.InnerException);
        }
    }

    static object Convert(string value, Type type)
    {
        if (type == typeof(string))
            return value;
        if (type.IsEnum)
            return Enum.Parse(type, value);
        if (type == typeof(GameObject))
            return AllObjects().FirstOrDefault(o => o.name == value);
        return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    static void Input(string target, string text, TextWriter output)
    {
        int dot = target.LastIndexOf('.');
        Component c = Find(target.Substring(0, dot), output);
        if (c == null)
            return;
        FieldInfo f = c.GetType().GetField(target.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        UIInput input = f == null ? null : f.GetValue(c) as UIInput;
        if (input == null)
        {
            output.WriteLine("no UIInput field " + target);
            return;
        }
        input.value = text;
    }

    /// <summary>The stand-in's screen: every active object that shows a text, with its path.</summary>
    public static void Show(TextWriter output)
    {
        foreach (GameObject root in Engine.RootObjects())
            Show(root, "", output);
    }

    static void Show(GameObject go, string path, TextWriter output)
    {
        if (!go.activeSelf)
            return;
        path = path + "/" + go.name;
        // A panel of the app's (a component that shows and closes itself) is named when it is up.
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            if (mb.GetType().Assembly == typeof(ConstantMgr).Assembly && mb.GetType().GetMethod("toClose") != null)
                output.WriteLine(path + " [" + mb.GetType().Name + "]");
        UILabel label = go.GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(label.text))
            output.WriteLine(path + ": " + label.text.Replace("\n", "\\n"));
        UIInput input = go.GetComponent<UIInput>();
        if (input != null && !string.IsNullOrEmpty(input.value))
            output.WriteLine(path + " [input]: " + input.value);
        foreach (Transform child in go.transform)
            Show(child.gameObject, path, output);
    }
}
