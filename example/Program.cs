// The start: does the engine's part for the game's scripts in a console. It builds the scenes,
// runs frames, and takes a player's clicks, keys and moves from standard input, one a line.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Load("menu");
        Console.WriteLine(Commands.Screen());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Commands.Run(line));
        }
    }
}

public static class Commands
{
    /// <summary>
    /// Runs one command and gives the screen after it, or says what it could not do.
    /// </summary>
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return Screen();
        var arg = words.Length > 1 ? words[1] : "";
        float x, z;
        switch (words[0])
        {
            case "click":
                var button = Engine.Active<Button>().FirstOrDefault(b => b.name == arg);
                if (button == null) return "no active button " + arg;
                if (!button.interactable || !button.enabled) return arg + " is not interactable";
                button.onClick.Invoke();
                Engine.Frame();
                break;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(arg, out key) || !Enum.IsDefined(key)) return "unknown key " + arg;
                Engine.Press(key);
                break;
            case "goto":
                var player = Engine.Active<PlayerController>().FirstOrDefault();
                if (player == null) return "no player in this scene";
                if (words.Length < 3 || !float.TryParse(arg, out x) || !float.TryParse(words[2], out z)) return "goto takes X Z";
                player.transform.position = new Vector3(x, 0, z);
                Engine.Frame();
                break;
            case "wait":
                float seconds;
                if (!float.TryParse(arg, out seconds)) return "wait takes seconds";
                Engine.Run(seconds);
                break;
            case "menu":
                var item = string.Join(" ", words.Skip(2));
                var target = Engine.Objects.Where(g => g.name == arg).SelectMany(g => g.GetComponents<MonoBehaviour>())
                    .Select(c => (c, c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == item)))
                    .FirstOrDefault(t => t.Item2 != null);
                if (target.Item2 == null) return "no context menu " + item + " on " + arg;
                target.Item2.Invoke(target.Item1, BindingFlags.DoNotWrapExceptions, null, null, null);
                Engine.Frame();
                break;
            default:
                return "unknown command " + words[0];
        }
        return Screen();
    }

    /// <summary>
    /// The scene, each active Text and TextMesh, each active Button (off when it can't be
    /// clicked) and the time scale.
    /// </summary>
    public static string Screen()
    {
        var screen = new StringBuilder("scene: " + Engine.Scene + "\n");
        foreach (var text in Engine.Active<Text>()) screen.AppendLine(text.name + ": " + text.text);
        foreach (var text in Engine.Active<TextMesh>()) screen.AppendLine(text.name + ": " + text.text);
        var buttons = Engine.Active<Button>().Select(b => b.interactable && b.enabled ? b.name : b.name + " (off)");
        screen.AppendLine("buttons: " + string.Join(", ", buttons));
        return screen.Append("time scale: " + Time.timeScale).ToString();
    }
}
