// The host's start: reads the options, boots the managers, loads "List" as if a map had been chosen,
// plays the steps and prints the screen.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        var map = DataBase.MAPLIST.ISLAND;
        string save = null;
        int i = 0;
        // Options must come first: the loop stops at the first argument not starting with "--",
        // leaving i on the first step.
        for (; i < args.Length && args[i].StartsWith("--"); i++)
        {
            // ++i consumes the option's value; parsing ignores case, so "jungle" works.
            if (args[i] == "--map") map = Enum.Parse<DataBase.MAPLIST>(args[++i], true);
            else if (args[i] == "--lang") Application.systemLanguage = Enum.Parse<SystemLanguage>(args[++i], true);
            else if (args[i] == "--save") save = args[++i];
            else if (args[i] == "--pen") Host.penMode = true;
            else throw new ArgumentException("unknown option " + args[i]);
        }

        Host.Boot();
        // The save is applied after Boot, once DataBase exists and has loaded its table, and
        // before List is built.
        if (save != null) Singleton<DataBase>.GetInstance.StringToGameData(save);
        Singleton<DataBase>.GetInstance.curMap = map;
        SceneManager.LoadScene("List");
        // One frame lets the freshly built List scene start before the steps.
        PlayerLoop.Run(1);

        while (i < args.Length)
        {
            string step = args[i++];
            // A missing name is reported and its arguments skipped: three for drag, one otherwise.
            if ((step == "tap" || step == "down" || step == "up" || step == "drag") && Host.Find(args[i]) == null)
            {
                Console.WriteLine("no active object is named " + args[i]);
                i += step == "drag" ? 3 : 1;
            }
            else if (step == "tap") Host.Tap(args[i++]);
            else if (step == "down") Host.Down(args[i++]);
            else if (step == "up") Host.Up(args[i++]);
            else if (step == "drag")
            {
                Host.Drag(args[i], float.Parse(args[i + 1], CultureInfo.InvariantCulture), float.Parse(args[i + 2], CultureInfo.InvariantCulture));
                i += 3;
            }
            else if (step == "back") Host.Back();
            else if (step == "wait") PlayerLoop.Run((int)Math.Round(double.Parse(args[i++], CultureInfo.InvariantCulture) * 60));
            else throw new ArgumentException("unknown step " + step);
            // Taps, presses, lifts and drags are each followed by one frame so their effects
            // settle.
            if (step != "back" && step != "wait") PlayerLoop.Run(1);
        }

        Host.PrintScreen(Console.Out);
    }
}
