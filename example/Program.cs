// The host example: loads the first scene, runs frames and plays from one command a line.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Player player = new Player();
        player.Boot();
        string line;
        // Ends when input runs out or when a script's Application.Quit sets Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces count as one, so "over  1   -3.5" gives three words; blank lines and
            // lines starting with "#" are skipped without an echo.
            string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            switch (a[0])
            {
                case "pref":
                    PlayerPrefs.SetInt(a[1], int.Parse(a[2]));
                    break;
                case "scene":
                    UnityEngine.SceneManagement.SceneManager.LoadScene(a[1]);
                    // LoadScene only queues the name. This frame builds and wakes the scene at its
                    // end, so later commands find its objects, though their Start waits for the
                    // next frame.
                    Engine.Frame();
                    break;
                case "wait":
                    Engine.Run(Number(a[1]));
                    break;
                case "drag":
                    player.Drag(int.Parse(a[1]));
                    break;
                case "over":
                    player.Over(Number(a[1]), Number(a[2]));
                    break;
                case "drop":
                    player.Drop();
                    break;
                case "click":
                    player.Click(a[1]);
                    break;
                case "show":
                    player.Show();
                    break;
                default:
                    Console.WriteLine("commands: pref KEY VALUE, scene NAME, wait SECONDS, drag SLOT, over X Y, drop, click METHOD, show");
                    break;
            }
        }
    }

    private static float Number(string s)
    {
        // Invariant culture reads "0.5" the same on any machine, even where the local decimal mark
        // is a comma.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
