/*
 * Drives the game from text commands. After Game.Start and one Game.Frames call, it reads standard
 * input line by line and splits each line into at most three words. Blank lines and lines whose
 * first word starts with # are skipped; the rest go to Run, which maps the first word onto an
 * Input, Ui or Game call. Every command that sets input or acts on the UI is followed by
 * Game.Frames(1). A failing command prints its exception message after "!" and the loop goes on.
 * "quit" or the end of input ends the loop, then Application.Quit is called and 0 is returned.
 */
using System;
using System.Globalization;
using Crossing;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the game and reads one command a line from standard input; see the README.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            Game.Start();
            // Prints each state change as "State: from -> to". It is added before the first Frames
            // call, so changes raised during that call are printed too.
            StateManager.Instance.OnChange.AddListener((from, to) => Console.WriteLine("State: " + from + " -> " + to));
            Game.Frames(1);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // The count of 3 keeps the rest of the line in the third word: "click New Game
                // Plus" gives "click", "New" and "Game Plus". RemoveEmptyEntries drops the gaps
                // left by repeated spaces.
                var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                if (words[0] == "quit") break;
                // A missing word (an index out of range on w[1]), an unparsable number, an unknown
                // key name or a control that can't be found all land here and are printed instead
                // of ending the loop.
                try
                {
                    Run(words);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
            // With no input left it runs a little and exits.
            if (line == null) Game.Frames(60);
            Application.Quit();
            return 0;
        }

        static void Run(string[] w)
        {
            switch (w[0])
            {
                case "frames":
                    // "frames" alone runs one frame; "frames 30" passes 30. The count is parsed
                    // with the current culture.
                    Game.Frames(w.Length > 1 ? int.Parse(w[1]) : 1);
                    break;
                case "axis":
                    // The value is parsed with the invariant culture, so "0.5" reads the same
                    // under any locale.
                    Input.SetAxis(w[1], float.Parse(w[2], CultureInfo.InvariantCulture));
                    Game.Frames(1);
                    break;
                case "key":
                    // Key names are matched case-insensitively, so "key space" presses Space. Only
                    // a third word exactly "up" releases the key; any other third word presses it.
                    Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w.Length < 3 || w[2] != "up");
                    Game.Frames(1);
                    break;
                case "click":
                    // Rejoins the last two words, so a two-word name such as "click Play Now"
                    // looks for "Play Now".
                    Ui.Click(w[1] + (w.Length > 2 ? " " + w[2] : ""));
                    Game.Frames(1);
                    break;
                case "type":
                    // The text may contain spaces; with no text the field is set to empty.
                    Ui.Type(w[1], w.Length > 2 ? w[2] : string.Empty);
                    Game.Frames(1);
                    break;
                case "press":
                case "release":
                    // Both commands share Ui.Press; the flag is true only for "press".
                    Ui.Press(w[1], w[0] == "press");
                    Game.Frames(1);
                    break;
                case "touch":
                    // A finger on the screen at x y, or lifted with no position.
                    if (w.Length > 2) Input.SetTouches(new Touch { position = new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)), phase = TouchPhase.Stationary });
                    else Input.SetTouches();
                    Game.Frames(1);
                    break;
                case "mouse":
                    // The left button held at x y, or let go with no position.
                    if (w.Length > 2) Input.SetMousePosition(new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0f));
                    // The button is held only when a position was given; a release leaves the
                    // mouse position where it was.
                    Input.SetKey(KeyCode.Mouse0, w.Length > 2);
                    Game.Frames(1);
                    break;
                case "tilt":
                    // The device's tilt: its acceleration's x, sideways.
                    Input.SetAcceleration(new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), 0f, 0f));
                    Game.Frames(1);
                    break;
                case "show":
                    // Prints without running a frame.
                    Console.WriteLine(Ui.Show());
                    break;
                default:
                    // An unknown command is printed rather than thrown, so it doesn't reach the
                    // catch in Main.
                    Console.WriteLine("! unknown command: " + w[0]);
                    break;
            }
        }
    }
}
