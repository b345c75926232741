// The start: sets the build, builds the scene, runs the frames and feeds the commands read from
// standard input, one a line, as the engine and the player would.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    // Sent by the key box's text input and the options' buttons.
    static readonly string[] ButtonMessages = { "set_Text", "LoadBackground", "LoadTileset", "ClearBoards" };

    public static void Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--platform")
            {
                NorvitiaPlatform.platformType = (NorvitiaPlatform.PlatformType)Enum.Parse(typeof(NorvitiaPlatform.PlatformType), args[i + 1], true);
            }
            else if (args[i] == "--registration")
            {
                NorvitiaPlatform.registrationType = (NorvitiaPlatform.RegistrationType)Enum.Parse(typeof(NorvitiaPlatform.RegistrationType), args[i + 1], true);
            }
            else if (args[i] == "--tk2d-platform")
            {
                tk2dSystem.CurrentPlatform = args[i + 1];
            }
        }

        SceneMain scene = Scene.Build();
        FrameLoop.Run(0.1f);

        string line;
        while (!FrameLoop.HasQuit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Command(scene, line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
        }
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    public static void Command(SceneMain scene, string[] words)
    {
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "tap":
                Vector3 position = words.Length == 3 ? new Vector3(Number(words[1]), Number(words[2]), 0) : scene.CameraGame.WorldToScreenPoint(Found(words[1]).transform.position);
                scene.gameObject.SendMessage("OnTap", new TapGesture { Position = position });
                break;
            case "drag":
                scene.gameObject.SendMessage("OnDrag", new DragGesture { DeltaMove = new Vector2(Number(words[1]), Number(words[2])) });
                break;
            case "pinch":
                scene.gameObject.SendMessage("OnPinch", new PinchGesture { Delta = Number(words[1]) });
                break;
            case "click":
                Click(scene, Found(words[1]), words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                break;
            case "key":
                FrameLoop.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                break;
            case "wait":
                FrameLoop.Run(Number(words[1]));
                break;
            case "look":
                Console.Write(Scene.Look(words.Length > 1 ? Found(words[1]) : null));
                break;
            case "pause":
                FrameLoop.Pause(true);
                break;
            case "resume":
                FrameLoop.Pause(false);
                break;
            case "resize":
                Screen.SetResolution((int)Number(words[1]), (int)Number(words[2]), Screen.fullScreen);
                break;
            case "fullscreen":
                Screen.fullScreen = !Screen.fullScreen;
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                return;
        }
        FrameLoop.Step();
    }

    static GameObject Found(string name)
    {
        GameObject go = Scene.Find(name);
        if (go == null)
        {
            throw new ArgumentException("no active object " + name);
        }
        return go;
    }

    //---------------------------------------------------------
    // What a button does: a message to its target, the argument made the method's type. Only
    // what a button of the game sends; a nag covers all but the upgrade panel and message box.
    //---------------------------------------------------------
    static void Click(SceneMain scene, GameObject target, string method, string arg)
    {
        if (!method.StartsWith("Button") && !ButtonMessages.Contains(method))
        {
            throw new ArgumentException("no button sends " + method);
        }
        string path = Scene.Path(target) + "/";
        if (scene.TheUpgradeBehaviour.IsShowingNag() && !path.StartsWith(Scene.Path(scene.TransformPanelRightUpgrade.gameObject) + "/") &&
            !path.StartsWith(Scene.Path(scene.TransformPanelMessageBox.gameObject) + "/"))
        {
            throw new ArgumentException("the upgrade panel covers " + target.name);
        }

        object value = arg;
        foreach (MonoBehaviour c in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(mi => mi.Name == method && mi.GetParameters().Length == 1);
            if (m != null && arg != null)
            {
                Type t = m.GetParameters()[0].ParameterType;
                value = t.IsEnum ? Enum.Parse(t, arg, true) : Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
            }
        }
        target.SendMessage(method, value);
    }
}
