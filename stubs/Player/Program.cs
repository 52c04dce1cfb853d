// Stand-in for the Unity player: loads the first scene, runs frames and reads typed commands.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Player
{
    public const string FirstScene = "UIGameLogo";

    static readonly string scenesFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");

    /// <summary>Builds a scene from Scenes/NAME.json (prefab format); a battle level is BattleLevel.json plus the roots of its
    /// own NAME.json if there is one (what that level adds: a mode's component, the PVP arena's birth points). False when
    /// the table has no such scene.</summary>
    public static bool LoadScene(string name)
    {
        string file = Path.Combine(scenesFolder, name + ".json");
        string[] parts = IsBattleLevel(name) ? new[] { Path.Combine(scenesFolder, "BattleLevel.json"), file } : new[] { file };
        if (!File.Exists(parts[0]))
            return false;
        foreach (string part in parts)
            if (File.Exists(part))
                foreach (System.Text.Json.JsonElement root in System.Text.Json.JsonDocument.Parse(File.ReadAllText(part)).RootElement.EnumerateArray())
                    Prefab.Spawn(root.GetRawText());
        return true;
    }

    /// <summary>A battle level is any level name the level configs give, and the 1v1 arena the PVP match loads.</summary>
    static bool IsBattleLevel(string name)
    {
        if (name == "Level_PVP_RT_1V1_1")
            return true;
        foreach (string data in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Data"), "*.json"))
        {
            if (File.ReadAllText(data).Contains("\"" + name + "\""))
                return true;
        }
        return false;
    }

    public static void Start()
    {
        // The Unity player loads the game's assemblies before the first scene.
        System.Reflection.Assembly.Load("Assembly-CSharp");
        System.Reflection.Assembly.Load("NGUI");
        PlayerLoop.sceneLoader = LoadScene;
        Application.LoadLevel(FirstScene);
        PlayerLoop.Frame();
    }

    /// <summary>Runs one command line; returns false when the player should stop.</summary>
    public static bool Command(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return true;
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "wait":
                PlayerLoop.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "click":
                GameObject go = FindHittable(arg, output);
                if (go == null)
                    break;
                UICamera.Notify(go, "OnPress", true);
                UICamera.Notify(go, "OnPress", false);
                UICamera.Notify(go, "OnClick", null);
                PlayerLoop.Frame();
                break;
            case "slide":
                string[] slid = arg.Split(' ', 2);
                GameObject bar = FindHittable(slid[0], output);
                UISlider slider = bar == null ? null : bar.GetComponent<UISlider>();
                if (slider == null || slid.Length < 2)
                {
                    if (bar != null)
                        output.WriteLine(slid[0] + " is no slider, or no value given");
                    break;
                }
                slider.value = float.Parse(slid[1], System.Globalization.CultureInfo.InvariantCulture);
                PlayerLoop.Frame();
                break;
            case "type":
                string[] typed = arg.Split(' ', 2);
                UIInput input = Array.Find(Object.FindObjectsOfType<UIInput>(), i => i.name == typed[0] && i.gameObject.activeInHierarchy);
                GameObject field = input == null ? null : input.gameObject;
                if (input == null)
                {
                    output.WriteLine("no active input named " + typed[0]);
                    break;
                }
                field.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
                input.value = typed.Length > 1 ? typed[1] : "";
                field.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
                PlayerLoop.Frame();
                break;
            case "hold":
            case "release":
                bool down = parts[0] == "hold";
                if (arg == "")
                    Input.SetMouseButton(0, down);
                else
                {
                    // A named object is pressed and stays pressed over waits; its release over it is a click.
                    GameObject pressed = FindHittable(arg, output);
                    if (pressed == null)
                        break;
                    UICamera.Notify(pressed, "OnPress", down);
                    if (!down)
                        UICamera.Notify(pressed, "OnClick", null);
                }
                PlayerLoop.Frame();
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                PlayerLoop.Frame();
                break;
            case "show":
                output.Write(Show());
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("unknown command: " + parts[0]);
                break;
        }
        return !PlayerLoop.quitRequested;
    }

    /// <summary>The active object of that name; "Parent/NAME" picks one of several of that name by its parent's
    /// name, "NAME#N" the Nth of them (from 1).</summary>
    static GameObject FindActive(string name)
    {
        int n = 1, nth, mark = name.LastIndexOf('#');
        if (mark > 0 && int.TryParse(name.Substring(mark + 1), out nth))
        {
            n = nth;
            name = name.Substring(0, mark);
        }
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            bool named = t.name == name || (t.parent != null && t.parent.name + "/" + t.name == name);
            if (named && t.gameObject.activeInHierarchy && --n == 0)
                return t.gameObject;
        }
        return null;
    }

    /// <summary>The active object of that name that a touch can hit: NGUI's raycast misses one whose collider is off.</summary>
    static GameObject FindHittable(string name, TextWriter output)
    {
        GameObject go = FindActive(name);
        if (go == null)
            output.WriteLine("no active object named " + name);
        else if (go.GetComponent<Collider>() != null && !go.GetComponent<Collider>().enabled)
        {
            output.WriteLine(name + " has its collider off: the touch misses it");
            return null;
        }
        return go;
    }

    /// <summary>What the screen shows: active labels' text, sprite names, the fill of filled sprites, sliders' values and
    /// button names, one a line.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (UIWidget w in Object.FindObjectsOfType<UIWidget>())
        {
            if (!w.gameObject.activeInHierarchy || !w.enabled)
                continue;
            UILabel label = w as UILabel;
            UISprite sprite = w as UISprite;
            if (label != null && !string.IsNullOrEmpty(label.text))
                sb.AppendLine("label " + w.name + ": " + label.text);
            else if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
                sb.AppendLine("sprite " + w.name + ": " + sprite.spriteName);
            if (sprite != null && sprite.type == UISprite.Type.Filled)
                sb.AppendLine("fill " + w.name + ": " + Fraction(sprite.fillAmount));
        }
        foreach (UISlider s in Object.FindObjectsOfType<UISlider>())
        {
            if (s.gameObject.activeInHierarchy)
                sb.AppendLine("slider " + s.name + ": " + Fraction(s.value));
        }
        foreach (UIButton b in Object.FindObjectsOfType<UIButton>())
        {
            if (b.gameObject.activeInHierarchy)
                sb.AppendLine("button " + b.name);
        }
        return sb.ToString();
    }

    static string Fraction(float value)
    {
        return value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Command(line, Console.Out))
                break;
        }
        Application.Quit();
        PlayerLoop.Frame();
    }
}
