// Stand-in for the Unity player: runs the game's start, then frames at real-time pace, turning typed
// commands (from a file or standard input) into keyboard, mouse and UI input, and prints a text view.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the game without a window: resets the engine, builds the start scene, runs a tenth of a
/// second and prints the screen, then runs one command per input line. Blank lines and lines
/// starting with # are skipped, and a failing command prints its line and message while the run
/// goes on.
/// </summary>
public static class Program
{
    const float frame = 1f / 60f;
    static Vector3? aimPoint;
    static string aimUnit;

    public static int Main(string[] args)
    {
        TextReader commands = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Engine.Reset();
        GameStart.Build();
        Run(0.1f);
        Screen();
        string line;
        while ((line = commands.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            try
            {
                Command(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + line + ": " + e.Message);
            }
        }
        return 0;
    }

    static void Command(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Run(Number(words[1]));
                break;
            case "key":
                Hold(held => Input.SetKey(Enum.Parse<KeyCode>(words[1], true), held), words);
                break;
            case "mouse":
                Hold(held => Input.SetMouseButton(int.Parse(words[1]), held), words);
                break;
            case "aim":
                aimUnit = words.Length == 2 ? words[1] : null;
                aimPoint = aimUnit == null ? new Vector3(Number(words[1]), 0, Number(words[2])) : (Vector3?)null;
                Run(frame);
                break;
            case "drag":
                Drag(int.Parse(words[1]), new Vector3(Number(words[2]), Number(words[3]), 0));
                break;
            case "scroll":
                Input.mouseScrollDelta = new Vector2(0, Number(words[1]));
                Run(frame);
                break;
            case "click":
                Find<Button>(words[1]).onClick.Invoke();
                Run(frame);
                break;
            case "type":
                Find<InputField>(words[1]).text = string.Join(" ", words.Skip(2));
                Run(frame);
                break;
            case "choose":
                Find<Dropdown>(words[1]).value = int.Parse(words[2]);
                Run(frame);
                break;
            case "screen":
                Screen();
                break;
            default:
                Console.WriteLine("! unknown command " + words[0] + " (wait, key, mouse, aim, drag, scroll, click, type, choose, screen)");
                break;
        }
    }

    // Holds an input for the given seconds, or presses and releases it over two frames.
    static void Hold(Action<bool> set, string[] words)
    {
        set(true);
        Run(words.Length > 2 ? Number(words[2]) : frame);
        set(false);
        Run(frame);
    }

    // Holds a mouse button while the mouse moves by a screen offset (pixels), then releases it; the mouse stays there.
    static void Drag(int button, Vector3 offset)
    {
        aimPoint = null;
        aimUnit = null;
        Input.SetMouseButton(button, true);
        Run(frame);
        Input.mousePosition += offset;
        Run(frame);
        Input.SetMouseButton(button, false);
        Run(frame);
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static void Run(float seconds)
    {
        // Seconds are rounded to the nearest frame: wait 0.1 runs while t is below 0.1 minus half
        // a frame (about 0.092), so it runs 6 frames, and half a frame or less runs none.
        for (float t = 0; t < seconds - frame / 2; t += frame)
        {
            // An aimed unit is looked up by name each frame, so the mouse follows it; once it is
            // no longer found, the mouse keeps its last seen position.
            ActionUnit target = aimUnit == null ? null : global::Main.allEnemies.FirstOrDefault(u => u.gameObject.name == aimUnit);
            if (target != null)
            {
                aimPoint = target.transform.position;
            }
            if (aimPoint.HasValue && Camera.main != null)
            {
                Input.mousePosition = Camera.main.WorldToScreenPoint(aimPoint.Value);
            }
            Engine.Frame(frame);
        }
    }

    static T Find<T>(string name) where T : Component
    {
        T found = global::Main.canvas.GetComponentsInChildren<T>().FirstOrDefault(c => c.gameObject.name == name);
        if (found == null)
        {
            throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
        }
        return found;
    }

    // The medal a text is coloured with (a level label by its background), as the level timer's colours.
    static string Medal(Text text)
    {
        Color c = text.transform.parent.GetComponent<LevelMenuLabel>() != null ? text.transform.parent.GetComponent<Image>().color : text.color;
        return c == LevelTimer.goldTimeColor ? " (gold)" : c == LevelTimer.silverTimeColor ? " (silver)" : c == LevelTimer.bronzeTimeColor ? " (bronze)" : "";
    }

    static void Screen()
    {
        Console.WriteLine("== screen, time " + Time.time.ToString("F1", CultureInfo.InvariantCulture));
        foreach (UIPage page in global::Main.canvas.GetComponentsInChildren<UIPage>())
        {
            Console.WriteLine("page " + page.gameObject.name);
            foreach (Text text in page.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
            {
                Console.WriteLine("  text " + text.gameObject.name + ": " + text.text + Medal(text));
            }
            foreach (Component c in page.GetComponentsInChildren<Component>().Where(c => c is Button || c is InputField || c is Dropdown))
            {
                string value = c is InputField f ? " \"" + f.text + "\"" : c is Dropdown d ? " " + d.value + " of " + d.options.Count : "";
                Console.WriteLine("  " + c.GetType().Name.ToLower() + " " + c.gameObject.name + value);
            }
            foreach (SelectableList list in page.GetComponentsInChildren<SelectableList>())
            {
                Selectable selected = list.GetSelected();
                Console.WriteLine("  selected " + (selected is Level level ? level.name : selected is LevelEditorPrefabUI block ? block.blockName : selected?.ToString() ?? "none"));
            }
        }
        // Shown outside the pages: the one-player error page.
        HashSet<Text> pageTexts = global::Main.canvas.GetComponentsInChildren<UIPage>().SelectMany(p => p.GetComponentsInChildren<Text>()).ToHashSet();
        foreach (Text text in global::Main.canvas.GetComponentsInChildren<Text>().Where(t => !pageTexts.Contains(t) && !string.IsNullOrEmpty(t.text)))
        {
            Console.WriteLine("text " + text.gameObject.name + ": " + text.text);
        }
        if (global::Main.ingame)
        {
            HashSet<Unit> units = new HashSet<Unit>(global::Main.allEnemies);
            units.UnionWith(global::Main.spawnedUnits);
            units.Add(global::Main.player);
            FieldInfo health = typeof(Unit).GetField("health", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (Unit unit in units.Where(u => u != null))
            {
                Vector3 p = unit.transform.position;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "unit {0} {1} at ({2:F1}, {3:F1}, {4:F1}) health {5}{6}",
                    unit.gameObject.name, unit.team, p.x, p.y, p.z, health.GetValue(unit), unit.dead ? " dead" : ""));
            }
        }
    }
}
