using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does Unity's part for the scripts on the engine stand-in. It builds a scene, sets the
/// script's fields given as name=value, runs its frames and takes one input line at a time: a key name
/// presses that key for a frame, "wait S" runs S seconds of frames, and any other word calls that public
/// method of the scene's script, with the words after it as its arguments.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        MonoBehaviour script = args.Length > 0 ? Scenes.Build(args[0]) : null;

        if (!script)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- culling|culling2d|menu|missions [field=value ...]");
            return 2;
        }

        foreach (string setting in args.Skip(1))
            Set(script, setting);

        Host.RunFrame();
        PrintState(script);
        string line;

        while (!Host.Quitting && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);

            if (words.Length == 0)
                continue;

            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);

            try
            {
                if (Enum.GetNames(typeof(KeyCode)).Contains(words[0]))
                {
                    Host.Press(Enum.Parse<KeyCode>(words[0]));
                    Host.RunFrame();
                }
                else if (words[0] == "wait" && words.Length > 1)
                    Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                else if (words[0].Contains('='))
                    Set(script, words[0]);
                else
                    Call(script, words);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }

            PrintState(script);
        }

        return 0;
    }

    /// <summary>
    /// Sets a public field of the script, as the inspector would; "null" clears a reference
    /// </summary>
    static void Set(MonoBehaviour script, string setting)
    {
        string[] pair = setting.Split('=', 2);
        FieldInfo field = script.GetType().GetField(pair[0]);
        field.SetValue(script, pair[1] == "null" ? null : Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Calls a public method of the script, as a clicked button would, and prints what it returns
    /// </summary>
    static void Call(MonoBehaviour script, string[] words)
    {
        MethodInfo method = script.GetType().GetMethod(words[0]);

        if (method == null)
        {
            Console.WriteLine("no key, wait or public method " + words[0]);
            return;
        }

        object[] arguments = method.GetParameters()
            .Select((parameter, i) => Convert.ChangeType(words[i + 1], parameter.ParameterType, CultureInfo.InvariantCulture))
            .ToArray();
        object result = method.Invoke(script, arguments);

        if (method.ReturnType != typeof(void))
            Console.WriteLine(words[0] + ": " + Describe(result));
    }

    static string Describe(object value)
    {
        if (value is Component component)
            return component.gameObject.name;

        if (value is IEnumerable list)
            return "[" + string.Join(", ", list.Cast<object>().Select(Describe)) + "]";

        return value == null ? "null" : value.ToString();
    }

    /// <summary>
    /// Prints what a player would see: each rendered object and each object of the menu's canvas
    /// </summary>
    static void PrintState(MonoBehaviour script)
    {
        if (script is ECL_CullingSphere sphere)
            Console.WriteLine("  active camera: " + Describe(sphere.GetActiveCamera()) + " (id " + sphere.GetActiveCameraID() + ")");

        if (script is MissionFourSelection)
            Console.WriteLine("  GlobalScripts.CurrLevelIndex: " + GlobalScripts.CurrLevelIndex);

        foreach (GameObject go in Host.Objects)
        {
            Renderer renderer = go.GetComponent<Renderer>();
            Button button = go.GetComponent<Button>();
            Transform parent = go.transform.parent;

            if (!renderer && !(parent && parent.gameObject.name == "Canvas"))
                continue;

            string state = go.name + ": " + (go.activeSelf ? "shown" : "hidden");

            if (renderer)
                state += ", renderer " + (renderer.enabled ? "on" : "off") + ", alpha " + renderer.material.color.a.ToString("0.00", CultureInfo.InvariantCulture);

            if (button)
                state += (button.interactable ? ", interactable" : ", locked") + ", lock " + (button.transform.GetChild(0).gameObject.activeSelf ? "shown" : "hidden");

            Console.WriteLine("  " + state);
        }
    }
}
