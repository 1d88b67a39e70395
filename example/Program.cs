// The host's frame loop: loads scene 0, then plays one line of typed input at a time.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    public const float FrameTime = 0.02f;

    /// <summary>
    /// A line is a number of frames (1 if none), axes held through them (Horizontal=V, Vertical=V,
    /// Wheel=V) and keys or Fire1 pressed on the first.
    /// </summary>
    public static void Play(string line)
    {
        int frames = 1;
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] axis = word.Split('=');
            if (axis.Length == 2)
            {
                Input.axes[axis[0] == "Wheel" ? "Mouse ScrollWheel" : axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            }
            else if (word == "Fire1")
            {
                Input.buttons.Add(word);
            }
            else if (int.TryParse(word, out int count))
            {
                frames = count;
            }
            else if (Enum.TryParse(word, out KeyCode key))
            {
                Input.keys.Add(key);
            }
            else
            {
                Console.WriteLine("unknown input: " + word);
            }
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(FrameTime);
        }
        Input.axes.Clear();
    }

    public static void Main(string[] args)
    {
        Scenes.Register(args.Contains("spawndoors"));
        Engine.Load(0);
        Console.WriteLine(Scenes.Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length > 0 && !line.StartsWith("#"))
            {
                Play(line);
                Console.WriteLine(Scenes.Describe());
            }
        }
    }
}
