/*
 * Reads commands from standard input and maps each to host calls: wait runs frames for a number of
 * seconds, axis sets an input axis, press taps a button for one frame, click calls a public method
 * by name on the current state, and screen prints every active label and slider. An exception from
 * any command is printed, and the loop goes on to the next line.
 */
using System;
using System.Globalization;
using UnityEngine;

// The host's part: boots scene 0, then runs frames on typed commands, one a line, until the input ends.
public static class Program {
    public static void Main() {
        Scenes.Register();
        Host.Start();
        // Runs 0.1 s, which is six frames at 60 a second, so Start and the first updates have run
        // before any input is read.
        Host.Run(0.1f);
        string line;
        while ((line = Console.ReadLine()) != null) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try {
                if (words.Length > 0) Command(words);
            } catch (Exception e) {
                // Reflection wraps an error thrown inside the invoked method in an outer
                // exception, so the inner message is shown when there is one.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    public static void Command(string[] words) {
        switch (words[0]) {
            case "wait":
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "axis":
                Host.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "press":
                Host.Press(words[1]);
                Host.Frame();
                break;
            case "click":
                StateBase state = GameRoot.instance.currentState;
                state.GetType().GetMethod(words[1]).Invoke(state, null);
                Host.Frame();
                break;
            case "screen":
                foreach (UILabel label in Host.All<UILabel>()) Console.WriteLine("[" + label.name + "] " + label.text);
                foreach (UISlider slider in Host.All<UISlider>()) Console.WriteLine("[" + slider.name + "] " + slider.value.ToString("F2", CultureInfo.InvariantCulture));
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }
}
