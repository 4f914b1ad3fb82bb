using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Valve.VR;
using Virtualis;
using Virtualis.PatientManager;
using Virtualis.PatientManager.Settings;
using VirtualisDevelopment.Parameters;

/// <summary>
/// The typed-command player: starts a play session from the program's options, then turns each
/// command into keys, clicks, choices, controller moves and trigger presses, and runs the frames.
/// </summary>
public class Player
{
    string parametersFile;
    int parametersDueAfterFrame = -1;
    bool sceneLoaded;

    /// <summary>Options: --scene NAME, --autostart [MS], --gpv3 FILE, --language NAME.</summary>
    public void Start(params string[] options)
    {
        string scene = "Menu", language = null;
        parametersFile = null;
        for (int i = 0; i + 1 < options.Length; i++)
        {
            switch (options[i])
            {
                case "--scene": scene = options[++i]; break;
                case "--gpv3": parametersFile = options[++i]; break;
                case "--language": language = options[++i]; break;
            }
        }
        EngineHost.NewPlaySession(typeof(Variables).Assembly);
        GPv3.Reset();
        CommonSettings.Language = language;
        foreach (string option in options)
        {
            CommandLineArgs.Add(option);
        }
        Scenes.Register();
        // The platform sends its parameters once the Exercise scene has run its first frame.
        EngineHost.SceneLoaded += name =>
        {
            sceneLoaded = true;
            parametersDueAfterFrame = name == "Exercise" && parametersFile != null ? Time.frameCount + 1 : -1;
        };
        EngineHost.LoadScene(scene);
    }

    public bool HasQuit => EngineHost.HasQuit;

    /// <summary>Applies one command, then runs one frame (wait and hold run their own).</summary>
    public void Run(string command)
    {
        string[] words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || HasQuit)
        {
            return;
        }
        try
        {
            switch (words[0])
            {
                case "wait":
                    Frames(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return;
                case "hold":
                    KeyCode held = Input.KeyFromName(words[1]);
                    EngineHost.PressKey(held);
                    Frames(float.Parse(words[2], CultureInfo.InvariantCulture));
                    EngineHost.ReleaseKey(held);
                    return;
                case "key":
                    KeyCode key = Input.KeyFromName(words[1]);
                    EngineHost.PressKey(key);
                    Frame();
                    EngineHost.ReleaseKey(key);
                    return;
                case "show":
                    string name = string.Join(" ", words.Skip(1));
                    Console.WriteLine(name == "RenderSettings" ? "RenderSettings skybox=" + Format(RenderSettings.skybox) : Show(Object(name)));
                    return;
            }
            Apply(words);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        Frame();
    }

    /// <summary>Ends the program as the engine does when it stops.</summary>
    public void End() => EngineHost.Quit();

    void Apply(string[] words)
    {
        switch (words[0])
        {
            case "click":
                GameObject clicked = Object(words[1]);
                Selectable control = clicked.GetComponent<Selectable>();
                if (!clicked.activeInHierarchy || control == null || !control.interactable)
                {
                    Console.WriteLine(words[1] + " can't be clicked now");
                }
                else if (control is Toggle toggle)
                {
                    toggle.isOn = !toggle.isOn;
                }
                else
                {
                    ((Button)control).onClick.Invoke();
                }
                break;
            case "select":
                Object(words[1]).GetComponent<Dropdown>().value = int.Parse(words[2]);
                break;
            case "set":
                Object(words[1]).GetComponent<SliderBlockV2>().RawValue = float.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            case "type":
                InputField field = Object(words[1]).GetComponent<InputField>();
                field.text = string.Join(" ", words.Skip(2));
                field.onEndEdit.Invoke(field.text);
                break;
            case "point":
                Transform controller = Object(Hand(words[1]) == SteamVR_Input_Sources.LeftHand ? "Controller (left)" : "Controller (right)").transform;
                Vector3 target = words.Length == 5
                    ? new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture), float.Parse(words[4], CultureInfo.InvariantCulture))
                    : Object(words[2]).transform.position;
                controller.position += target - controller.GetChild(1).position;
                break;
            case "trigger":
                if (words[2] == "down") Scenes.Trigger.RaiseStateDown(Hand(words[1]));
                else Scenes.Trigger.RaiseStateUp(Hand(words[1]));
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
    }

    static SteamVR_Input_Sources Hand(string word) => word == "left" ? SteamVR_Input_Sources.LeftHand : SteamVR_Input_Sources.RightHand;

    static GameObject Object(string path) => EngineHost.Find(path, true) ?? throw new ArgumentException("No object named " + path);

    void Frames(float seconds)
    {
        for (int i = (int)Math.Round(seconds / EngineHost.FrameStep); i > 0 && !HasQuit; i--)
        {
            Frame();
        }
    }

    /// <summary>A frame; a scene loaded at its end also runs its first frame before the next command.</summary>
    void Frame()
    {
        sceneLoaded = false;
        EngineHost.RunFrame();
        if (sceneLoaded && !HasQuit)
        {
            Frame();
            return;
        }
        if (parametersDueAfterFrame >= 0 && Time.frameCount >= parametersDueAfterFrame && !HasQuit)
        {
            parametersDueAfterFrame = -1;
            GPv3.LoadParameters(parametersFile);
            Communication.OnInitialization.Invoke();
        }
    }

    /// <summary>What an object shows: active, position, rotation, scale, then each component's state
    /// and the children's names.</summary>
    public static string Show(GameObject g)
    {
        Transform t = g.transform;
        var text = new StringBuilder(g.name + (g.activeInHierarchy ? " active" : " inactive") + " position " + t.position.ToString("F3")
            + " rotation " + t.eulerAngles.ToString("F1") + " scale " + t.localScale.ToString("F3"));
        foreach (Component c in g.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            text.Append("\n  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
            bool script = c.GetType().Assembly == typeof(Variables).Assembly;
            for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (FieldInfo f in type.GetFields(members).Where(f => f.IsPublic || script && f.IsDefined(typeof(SerializeField))))
                {
                    Append(text, f.Name, f.GetValue(c));
                }
                foreach (PropertyInfo p in type.GetProperties(members).Where(p => p.GetMethod != null && p.GetMethod.IsPublic && p.GetIndexParameters().Length == 0))
                {
                    Append(text, p.Name, p.GetValue(c));
                }
            }
        }
        if (t.childCount > 0)
        {
            text.Append("\n  children: " + string.Join(", ", t.Cast<Transform>().Select(child => child.name)));
        }
        return text.ToString();
    }

    static void Append(StringBuilder text, string name, object value)
    {
        string shown = Format(value);
        if (shown != null)
        {
            text.Append(" " + name + "=" + shown);
        }
    }

    static string Format(object value)
    {
        switch (value)
        {
            case null: return null;
            case UnityEngine.Object o: return o == null ? null : o is Component || o is GameObject ? o.name : o.ToString();
            case string s: return "\"" + s + "\"";
            case float f: return f.ToString("0.####", CultureInfo.InvariantCulture);
            case Vector3 v: return v.ToString("F3");
            case Delegate _: return null;
            case IEnumerable items: return "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]";
        }
        return value.GetType().Name.Contains("Event") ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
