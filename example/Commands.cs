using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example;

/// <summary>
/// The input commands of shared/SCENES.md. Execute runs one line and returns what it prints
/// (the picture for `look`, a complaint for a bad line), or null. Frames: `button`, `hover`,
/// `press`, `release` and `key` run one, `click` two (pressed, released), `wait` as many as the
/// time takes; `mouse`, `axis`, `type` and `look` run none.
/// </summary>
public static class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static string Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return null;
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        try
        {
            return Run(command, arg);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            return "bad command: " + line + " (" + e.Message + ")";
        }
    }

    static string Run(string command, string arg)
    {
        switch (command)
        {
            case "button":
                Button button = Find<Button>(arg);
                if (button == null) return "no active button " + arg;
                EngineHost.ClickButton(button);
                return null;
            case "click":
            case "hover":
                GameObject target = FindTarget(arg);
                if (target == null) return "no active object " + arg;
                EngineHost.SetMousePosition(ScreenPoint(target));
                if (command == "click")
                {
                    EngineHost.PressMouse(0);
                    EngineHost.Step();
                    EngineHost.ReleaseMouse(0);
                }
                EngineHost.Step();
                return null;
            case "mouse":
                string[] xy = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                EngineHost.SetMousePosition(new Vector3(Number(xy[0]), Number(xy[1]), 0f));
                return null;
            case "press":
                EngineHost.PressMouse(arg.Length == 0 ? 0 : int.Parse(arg, Inv));
                EngineHost.Step();
                return null;
            case "release":
                EngineHost.ReleaseMouse(arg.Length == 0 ? 0 : int.Parse(arg, Inv));
                EngineHost.Step();
                return null;
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                EngineHost.Step();
                return null;
            case "axis":
                int last = arg.LastIndexOf(' ');
                EngineHost.SetAxis(arg.Substring(0, last).Trim(), Number(arg.Substring(last + 1)));
                return null;
            case "type":
                int split = arg.IndexOf(' ');
                string fieldName = split < 0 ? arg : arg.Substring(0, split);
                InputField field = Find<InputField>(fieldName);
                if (field == null) return "no active input field " + fieldName;
                field.text = split < 0 ? "" : arg.Substring(split + 1);
                return null;
            case "wait":
                EngineHost.Wait(Number(arg));
                return null;
            case "look":
                return Look();
            default:
                return "unknown command: " + command;
        }
    }

    static float Number(string s)
    {
        return float.Parse(s, NumberStyles.Float, Inv);
    }

    /// <summary>Every active object of the loaded scenes, parents before their children.</summary>
    public static IEnumerable<GameObject> All()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
            foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                foreach (GameObject go in Tree(root))
                    yield return go;
    }

    static IEnumerable<GameObject> Tree(GameObject go)
    {
        if (!go.activeInHierarchy) yield break;
        yield return go;
        foreach (Transform child in go.transform)
            foreach (GameObject below in Tree(child.gameObject))
                yield return below;
    }

    /// <summary>The first active object of that name in the loaded scenes, or null.</summary>
    public static GameObject Find(string name)
    {
        return All().FirstOrDefault(g => g.name == name);
    }

    /// <summary>The component T of an active object of that name, or null.</summary>
    public static T Find<T>(string name) where T : Component
    {
        return All().Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>For click and hover: of the objects with that name, one with a collider first.</summary>
    static GameObject FindTarget(string name)
    {
        List<GameObject> named = All().Where(g => g.name == name).ToList();
        return named.FirstOrDefault(g => g.GetComponent<Collider>() != null) ?? named.FirstOrDefault();
    }

    /// <summary>Where the object is on screen: its collider's centre through the main camera.</summary>
    public static Vector3 ScreenPoint(GameObject go)
    {
        Collider collider = go.GetComponent<Collider>();
        Vector3 world = collider != null ? collider.bounds.center : go.transform.position;
        return Camera.main != null ? Camera.main.WorldToScreenPoint(world) : world;
    }

    /// <summary>What the screen shows: a line an active object, indented under its parent.</summary>
    public static string Look()
    {
        var sb = new StringBuilder();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            sb.Append("[").Append(scene.name).Append("]\n");
            foreach (GameObject root in scene.GetRootGameObjects())
                Describe(root, 1, sb);
        }
        return sb.ToString().TrimEnd('\n');
    }

    static void Describe(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeSelf) return;
        sb.Append(' ', depth * 2).Append(go.name);
        foreach (string seen in Visible(go)) sb.Append("  ").Append(seen);
        sb.Append('\n');
        foreach (Transform child in go.transform)
            Describe(child.gameObject, depth + 1, sb);
    }

    static IEnumerable<string> Visible(GameObject go)
    {
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled) yield return "text \"" + text.text + "\"";
        InputField input = go.GetComponent<InputField>();
        if (input != null) yield return "input \"" + input.text + "\"";
        Image image = go.GetComponent<Image>();
        if (image != null && image.sprite != null) yield return "sprite " + image.sprite.name;
        if (image != null && image.fillAmount < 1f) yield return "fill " + N(image.fillAmount);
        Renderer mesh = go.GetComponent<Renderer>();
        if (mesh != null && mesh.enabled)
        {
            // The shared material: reading .material would give the renderer a copy of its own.
            Material material = mesh.sharedMaterial;
            yield return material == null ? "mesh" : "mesh " + ColorName(material.color);
            Color emission = material == null ? Color.black : material.GetColor("_EmissionColor");
            if (emission.r + emission.g + emission.b > 0f) yield return "emission " + ColorName(emission);
        }
        if (mesh != null || go.transform.localPosition != Vector3.zero)
            yield return "at (" + N(go.transform.position.x) + ", " + N(go.transform.position.y) + ", " + N(go.transform.position.z) + ")";
        Collider collider = go.GetComponent<Collider>();
        if (collider != null && collider.enabled) yield return "collider";
        Camera camera = go.GetComponent<Camera>();
        if (camera != null && camera.enabled) yield return "camera";
        Button button = go.GetComponent<Button>();
        if (button != null && !button.interactable) yield return "not interactable";
        Animator animator = go.GetComponent<Animator>();
        if (animator != null && !string.IsNullOrEmpty(animator.currentState)) yield return "state " + animator.currentState;
        Animation animation = go.GetComponent<Animation>();
        if (animation != null && animation.IsPlaying("UIJump")) yield return "plays UIJump";
    }

    static string N(float value)
    {
        return value.ToString("0.##", Inv);
    }

    static string ColorName(Color c)
    {
        string[] names = { "white", "black", "red", "green", "highlight", "ghost" };
        Color[] colors = { Color.white, Color.black, Color.red, Color.green, Scenes.Highlighted, Scenes.Ghost };
        for (int i = 0; i < names.Length; i++)
            if (Math.Abs(c.r - colors[i].r) + Math.Abs(c.g - colors[i].g) + Math.Abs(c.b - colors[i].b) < 0.01f)
                return names[i];
        return "(" + N(c.r) + ", " + N(c.g) + ", " + N(c.b) + ")";
    }
}
