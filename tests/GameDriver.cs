using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helper: builds the scene through the game's start, in a fresh save folder, then drives it through the
/// stand-in's input and frames, as the player program does. Script exceptions are collected in Errors.
/// </summary>
public static class GameDriver
{
    /// <summary>
    /// 60 frames per second. Run(0.1f) is 6 frames.
    /// </summary>
    public const float Frame = 1f / 60f;
    public static StringWriter Errors;

    public static void Start()
    {
        StartWithCustomLevel(null, null);
    }

    // Starts as Start() does, with a custom level already in the save folder (as the editor would have saved it).
    public static void StartWithCustomLevel(string name, string text)
    {
        Engine.Reset();
        ResetStatics();
        // A new folder per test, so levels saved by one test never reach another.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "fruit-tests", Guid.NewGuid().ToString("N"));
        if (name != null)
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, name + ".txt"), text);
        }
        Errors = new StringWriter();
        // Script exceptions written to the error stream land in Errors. Tests assert it stays
        // empty.
        Console.SetError(Errors);
        GameStart.Build();
        // One frame runs the start-up work before the test acts.
        Run(Frame);
    }

    // A fresh process would start with the game's statics at their first values; so does each test. Collections
    // start empty, so they are emptied (keeping their comparers); other values are kept as they were first read.
    static List<(FieldInfo field, object value)> firstStatics;

    static void ResetStatics()
    {
        if (firstStatics == null)
        {
            // The first values are recorded once, on the first call. Open generic types are
            // skipped because their static fields can't be read. Const and readonly fields are
            // left alone because they can't be set back.
            firstStatics = typeof(Main).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
        }
        foreach ((FieldInfo field, object value) in firstStatics)
        {
            // Strings and arrays are IEnumerable but have no parameterless Clear, so GetMethod
            // would return null for them.
            if (value is IEnumerable && !(value is string) && !(value is Array))
            {
                // The same collection is emptied rather than replaced, so its comparer stays.
                value.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(value, null);
            }
            // Puts the first object back, in case the game put a new object in the field.
            field.SetValue(null, value);
        }
    }

    public static void Run(float seconds)
    {
        // Half a frame of slack keeps float rounding from adding a frame. Run(Frame) runs exactly
        // one.
        for (float t = 0; t < seconds - Frame / 2; t += Frame)
        {
            Engine.Frame(Frame);
        }
    }

    public static void Hold(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        Run(seconds);
        Input.SetKey(key, false);
        // One frame after release lets the game see the key go up.
        Run(Frame);
    }

    public static void Press(KeyCode key)
    {
        Hold(key, Frame);
    }

    public static void Mouse(int button, float seconds)
    {
        Input.SetMouseButton(button, true);
        Run(seconds);
        Input.SetMouseButton(button, false);
        Run(Frame);
    }

    public static void Aim(Vector3 ground)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(ground);
    }

    public static T Find<T>(string name) where T : Component
    {
        T found = Main.canvas.GetComponentsInChildren<T>().FirstOrDefault(c => c.gameObject.name == name);
        // GetComponentsInChildren skips inactive objects, so a hidden page's controls fail here.
        Assert.True(found != null, "no active " + typeof(T).Name + " named " + name);
        return found;
    }

    public static void Click(string button)
    {
        // Invokes the listeners directly, as a click would, then gives them a frame to take
        // effect.
        Find<Button>(button).onClick.Invoke();
        Run(Frame);
    }

    public static string[] ActivePages()
    {
        return Main.canvas.GetComponentsInChildren<UIPage>().Select(p => p.gameObject.name).ToArray();
    }
}
