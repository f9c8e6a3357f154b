using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part: sets the data folder and the input settings, builds the scenes on request,
/// runs frames and carries out typed commands.
/// </summary>
public class GameHost
{
    /// <summary>The axes and buttons of the input settings.</summary>
    public static readonly string[] InputNames = {
        "Fire1", "Fire2", "Cancel", "Submit", "Pause", "Alt", "Gamepad_X", "Gamepad_LB", "Gamepad_RB",
        "HorizontalUI", "VerticalUI", "Vertical", "Speed Boost", "POW_SLOT_1", "POW_SLOT_2", "Debug", "Left", "Right" };

    public TextWriter Out = Console.Out;
    public bool Finished { get { return finished || Engine.quitRequested; } }
    bool finished;

    public GameHost(string dataPath)
    {
        Engine.Reset();
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        Input.Declare(InputNames);
        Engine.sceneBuilder = Scenes.Build;
    }

    /// <summary>Loads the first scene, as the engine does at start.</summary>
    public void Start()
    {
        Engine.LoadScene(Scenes.SPLASH);
    }

    /// <summary>Carries out one command line.</summary>
    public void Run(string line)
    {
        string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        try
        {
            switch (w[0])
            {
                case "wait": Engine.Run(Num(w[1])); return;
                case "hold": Input.SetAxis(string.Join(" ", w, 1, w.Length - 2), Num(w[w.Length - 1])); Engine.Step(); return;
                case "press":
                    // A press is one frame down, then one frame up, so two presses count as two.
                    KeyCode key;
                    if (Array.IndexOf(InputNames, w[1]) < 0 && Enum.TryParse(w[1], out key)) Input.PressKey(key);
                    else Input.Press(w[1]);
                    Engine.Step(); Engine.Step();
                    return;
                case "set":
                    Engine.RunStarts();
                    GameObject control = Find(w[1]);
                    if (control == null) { Out.WriteLine("no such object: " + w[1]); return; }
                    SetValue(control, string.Join(" ", w, 2, w.Length - 2));
                    Engine.Step();
                    return;
                case "screen": Out.Write(Screen()); return;
                case "quit": finished = true; return;
                case "click": case "down": case "up": case "drag":
                    // Pointer input reaches a scene after its pending Starts, as in the engine's Update.
                    Engine.RunStarts();
                    GameObject target = Find(w[1]);
                    if (target == null) { Out.WriteLine("no such object: " + w[1]); return; }
                    // A tap lasts a frame: down, one frame, then up and the click.
                    if (w[0] == "click") { Pointer.Down(target); Engine.Step(); Pointer.Click(target); }
                    else if (w[0] == "down") { Pointer.Enter(target); Pointer.Down(target); }
                    else if (w[0] == "up") { Pointer.Up(target); Pointer.Exit(target); }
                    else Pointer.Drag(target, new Vector2(Num(w[2]), Num(w[3])));
                    Engine.Step();
                    return;
            }
            Out.WriteLine("unknown command: " + line.Trim());
        }
        catch (IndexOutOfRangeException) { Out.WriteLine("missing argument: " + line.Trim()); }
        catch (FormatException) { Out.WriteLine("not a number: " + line.Trim()); }
        catch (ArgumentException e) { Out.WriteLine(e.Message); }
    }

    /// <summary>Sets a control's value as a person would: a slider, a toggle, a text field or a drop-down's option.</summary>
    void SetValue(GameObject control, string value)
    {
        Slider slider = control.GetComponent<Slider>();
        Toggle toggle = control.GetComponent<Toggle>();
        InputField field = control.GetComponent<InputField>();
        Dropdown dropdown = control.GetComponent<Dropdown>();
        if (slider != null) slider.value = Num(value);
        else if (toggle != null) toggle.isOn = value == "on" || value == "true" || value == "1";
        else if (field != null) field.text = value;
        else if (dropdown != null)
        {
            int index = dropdown.options.FindIndex(o => o.text == value);
            dropdown.value = index >= 0 ? index : int.Parse(value);
        }
        else Out.WriteLine("not a control: " + control.name);
    }

    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>An active object by path ("a/b/c") or by name, searched from the scene's roots.</summary>
    public static GameObject Find(string nameOrPath)
    {
        foreach (GameObject root in Engine.SceneObjects())
        {
            if (!root.activeInHierarchy) continue;
            GameObject found = FindIn(root.transform, nameOrPath);
            if (found != null) return found;
        }
        return null;
    }

    static GameObject FindIn(Transform t, string nameOrPath)
    {
        if (!t.gameObject.activeInHierarchy) return null;
        if (t.name == nameOrPath) return t.gameObject;
        int slash = nameOrPath.IndexOf('/');
        if (slash > 0 && t.name == nameOrPath.Substring(0, slash))
        {
            Transform child = t.Find(nameOrPath.Substring(slash + 1));
            if (child != null && child.gameObject.activeInHierarchy) return child.gameObject;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject found = FindIn(t.GetChild(i), nameOrPath);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>The scene's name, then the text of every active Text, in hierarchy order.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder("[" + Engine.activeScene + "]\n");
        foreach (GameObject root in Engine.SceneObjects())
            foreach (Text text in root.GetComponentsInChildren<Text>())
                if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
                    sb.Append(text.text.Replace("\n", " ")).Append('\n');
        return sb.ToString();
    }
}
