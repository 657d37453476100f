// The host: does what the Unity player does. It loads the scenes, runs 60 frames a second in real
// time and passes on the commands it reads, one a line, from standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game loop. A background thread reads standard input into a queue. The main loop takes
/// queued commands once game time reaches the point a previous wait set, runs one frame of 1/60 s,
/// then sleeps off any lead game time has over the real clock. Run splits each command into its
/// first word and the rest, and it prints failures instead of stopping. The loop ends on quit, when
/// the application quits, or when input has closed and no wait is pending.
/// </summary>
public static class Program
{
    const float FrameTime = 1 / 60f;

    public static void Main()
    {
        BlockingCollection<string> commands = new BlockingCollection<string>();
        // Input is read on its own thread so the frame loop never blocks on it; as a background
        // thread it does not keep the process alive once Main returns.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            // Marks the end of input, so IsCompleted turns true once the queue has also emptied.
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        Scenes.Boot();
        float waitUntil = 0;
        Stopwatch clock = Stopwatch.StartNew();
        while (!Application.quitting)
        {
            string command;
            // Several commands may run in one frame, but after a wait the later ones stay queued
            // while frames pass: wait 2 at game time 1 holds them until game time 3.
            while (Time.time >= waitUntil && commands.TryTake(out command))
            {
                if (command.Trim() == "quit") return;
                waitUntil = Run(command, waitUntil);
            }
            // Leaves only once input has closed, the queue is empty and any wait has run out.
            if (commands.IsCompleted && Time.time >= waitUntil) return;
            Engine.Frame(FrameTime);
            // Game time in milliseconds less real time: at game time 0.5 s with 480 ms elapsed it
            // sleeps 20 ms, and when frames fall behind it does not sleep at all.
            int ahead = (int)(Time.time * 1000 - clock.ElapsedMilliseconds);
            if (ahead > 0) Thread.Sleep(ahead);
        }
    }

    /// <summary>Runs one command; returns the game time until which the next one waits.</summary>
    public static float Run(string command, float waitUntil)
    {
        string[] words = command.Trim().Split(' ');
        // Everything after the first word and its space: for "axis Mouse X 0.5" it is "Mouse X
        // 0.5", which the axis case splits at its last space into the name "Mouse X" and the value
        // 0.5.
        string rest = words.Length > 1 ? command.Trim().Substring(words[0].Length + 1) : "";
        try
        {
            switch (words[0])
            {
                case "click":
                    Click(words[1], words[2]);
                    break;
                case "type":
                    // The text after the object name, so "type Info hello world" sets "hello
                    // world"; with no text given it sets an empty string.
                    string text = words.Length > 2 ? rest.Substring(words[1].Length + 1) : "";
                    Find(words[1]).GetComponent<Text>().text = text;
                    break;
                case "key":
                    Input.Press(rest);
                    break;
                case "release":
                    Input.Release(rest);
                    break;
                case "axis":
                    Input.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')), Number(words[words.Length - 1]));
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                    break;
                case "load":
                    SceneManager.LoadScene(rest);
                    break;
                case "wait":
                    return Time.time + Number(rest);
                case "show":
                    foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                        if (rest.Length == 0 || t.gameObject.name == rest) Show(t);
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // Invoke wraps a clicked method's exception, so the inner one's message is shown; a
            // command short of words also lands here as an index error.
            Console.WriteLine("Cannot run '" + command + "': " + (e.InnerException ?? e).Message);
        }
        return waitUntil;
    }

    static float Number(string word)
    {
        // Invariant culture keeps the decimal point as the separator whatever the machine's
        // locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) throw new ArgumentException("no active object " + name);
        return go;
    }

    /// <summary>Calls a public method on a component of the object, as a UI button does.</summary>
    static void Click(string objectName, string methodName)
    {
        foreach (Component c in Find(objectName).GetComponents<Component>())
        {
            // Only a method without parameters matches, and the first component that has one is
            // the one called.
            MethodInfo method = c.GetType().GetMethod(methodName, Type.EmptyTypes);
            if (method != null && method.IsPublic)
            {
                method.Invoke(c, null);
                return;
            }
        }
        throw new ArgumentException(objectName + " has no method " + methodName);
    }

    static void Show(Transform t)
    {
        string line = string.Format("{0} pos {1} rot {2} scale {3}", t.gameObject.name, t.position, t.rotation.eulerAngles, t.localScale);
        if (t is RectTransform rect) line += " size " + rect.sizeDelta;
        Text text = t.GetComponent<Text>();
        if (text != null) line += string.Format(" text \"{0}\" alpha {1:F2}", text.text, text.color.a);
        Image image = t.GetComponent<Image>();
        if (image != null) line += string.Format(" image {0} alpha {1:F2}", image.sprite == null ? "none" : image.sprite.name, image.color.a);
        Console.WriteLine(line);
    }
}
