using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part: loads the first scene, runs frames and turns typed commands into the
/// player's input.
/// </summary>
public static class Host
{
    public const float frame_length = 0.02f;

    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        EngineHost.RunFrame(frame_length);
    }

    /// <summary>
    /// The tile of a square such as "e2": files a-h are columns 0-7, ranks 1-8 rows 0-7.
    /// </summary>
    public static GameObject Tile(string square)
    {
        return Object.FindObjectsOfType<BoardLogic>()[0].GetTileAt((uint)((square[1] - '1') * 8 + square[0] - 'a'));
    }

    /// <summary>
    /// Runs one command; false when it asks to end the program.
    /// </summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1].Trim() : null;
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "click":
                    Input.mousePosition = Camera.main.WorldToScreenPoint(Tile(rest).transform.position);
                    EngineHost.RunFrame(frame_length);
                    Input.Press(0);
                    break;
                case "mouse":
                    string[] xy = rest.Split(' ');
                    Input.mousePosition = new Vector3(Number(xy[0]), Number(xy[1]), 0);
                    break;
                case "key":
                    Input.Press(Enum.Parse<KeyCode>(rest));
                    break;
                case "axis":
                    int split = rest.LastIndexOf(' ');
                    Input.SetAxis(rest.Substring(0, split).Trim('"'), Number(rest.Substring(split + 1)));
                    break;
                case "wait":
                    for (int frames = (int)Math.Round(Number(rest) / frame_length); frames > 1; frames--)
                    {
                        EngineHost.RunFrame(frame_length);
                    }
                    break;
                case "button":
                    Button(rest.Split(' ', 2));
                    break;
                case "menu":
                    ContextMenu(rest);
                    break;
                default:
                    Console.WriteLine("commands: click e2 | mouse X Y | key Escape | axis NAME VALUE | wait SECONDS | button NAME [ARG] | menu ITEM | quit");
                    return true;
            }
        }
        catch (Exception e) when (e is NullReferenceException || e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            Console.WriteLine("cannot run '" + line.Trim() + "' here: " + e.Message);
            return true;
        }
        EngineHost.RunFrame(frame_length);
        return true;
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// What a UI button or slider does: calls that public method of the scene's MainMenu or
    /// UI_Controller, its argument converted to the parameter's type.
    /// </summary>
    private static void Button(string[] name_and_argument)
    {
        foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>().Where(s => s is MainMenu || s is UI_Controller))
        {
            MethodInfo method = script.GetType().GetMethod(name_and_argument[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (method != null)
            {
                object[] arguments = method.GetParameters()
                    .Select(p => Convert.ChangeType(name_and_argument[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                EngineHost.Guard(() => method.Invoke(script, arguments));
                return;
            }
        }
        Console.WriteLine("no button " + name_and_argument[0] + " in this scene");
    }

    /// <summary>
    /// What the editor's context menu does: calls the method that carries that item.
    /// </summary>
    private static void ContextMenu(string item)
    {
        foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>())
        {
            foreach (MethodInfo method in script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.GetCustomAttribute<UnityEngine.ContextMenu>()?.menu_item == item)
                {
                    EngineHost.Guard(() => method.Invoke(script, null));
                }
            }
        }
    }
}
