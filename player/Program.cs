// The start: builds scene 0 and plays the game from commands, one a line (see README).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // AutoFlush pushes every written line to standard output straight away, so nothing is left
        // in the buffer when Run returns.
        var output = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
        return Run(Console.In, output, args);
    }

    /// <summary>The command loop; the tests call it with a script and a writer.</summary>
    public static int Run(TextReader input, TextWriter output, string[] args)
    {
        string data = "data";
        float speed = 1;
        bool online = true;
        // Options are read as name and value pairs, so a trailing name with no value is dropped;
        // any other name is skipped together with the value after it.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--speed") speed = Number(args[i + 1]);
            else if (args[i] == "--network") online = OnOff(args[i + 1]);
        }
        Engine.Out = output;
        Engine.Speed = speed;
        Scenes.Register();
        Engine.Start(data, typeof(GameManager).Assembly, Scenes.Package, online);
        string line;
        // QuitRequested is checked before each read, so a quit raised during the last command's
        // frames ends the loop without reading another line. End of input also ends it.
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            // Runs of spaces collapse, so "  touch 10   20 " gives touch, 10 and 20. A blank line
            // gives no words and is skipped.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                if (!Command(words)) break;
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Engine.Print("error", "bad command: " + line.Trim());
            }
        }
        return 0;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// Any word other than on or off throws FormatException, which the loop reports as a bad
    /// command.
    /// </summary>
    static bool OnOff(string s) => s == "on" ? true : s == "off" ? false : throw new FormatException();

    /// <summary>Runs one command and the frames it takes; false ends the loop.</summary>
    static bool Command(string[] w)
    {
        switch (w[0])
        {
            case "wait": Engine.Run(Number(w[1])); break;
            case "touch": Engine.Touch(Number(w[1]), Number(w[2])); break;
            case "drag": Engine.Drag(Number(w[1]), Number(w[2])); break;
            case "release": Engine.Release(); break;
            // Key names match regardless of case, so "key escape" gives KeyCode.Escape. An unknown
            // name throws ArgumentException.
            case "key": Engine.Key(Enum.Parse<KeyCode>(w[1], true)); break;
            // Every word after click is joined back with single spaces, so the name may contain
            // spaces.
            case "click": Engine.Click(string.Join(" ", w, 1, w.Length - 1)); break;
            case "gui": Engine.Gui(Number(w[1]), Number(w[2])); break;
            case "pause": Engine.Pause(true); break;
            case "resume": Engine.Pause(false); break;
            case "network": Engine.Network(OnOff(w[1])); break;
            case "install": Engine.Install(w[1]); break;
            // Words after the second argument are joined into the text, and null is passed when
            // there are none.
            case "message": Engine.Message(w[1], w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : null); break;
            case "level":
                // Saves the level number under SelectedLevelNumber before scene 2, the game scene,
                // is loaded.
                PlayerPrefs.SetInt("SelectedLevelNumber", int.Parse(w[1]));
                Engine.Load(2);
                break;
            case "load": Engine.Load(int.Parse(w[1])); break;
            case "show": Engine.Show(); Engine.Frame(); break;
            case "quit": return false;
            // Like show, an unknown command still runs one frame.
            default: Engine.Print("error", "unknown command: " + w[0]); Engine.Frame(); break;
        }
        return true;
    }
}
