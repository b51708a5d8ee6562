// The start: builds the scenes, loads `start` and plays the commands read from standard input
// until its end (README's commands: wait, tap, swipe, click, press, release, center, key, apppause,
// show). An optional argument seeds the random numbers.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Seed(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
        Scenes.Register();
        Host.LoadScene(GlobalConstants.SCENE_START);
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null) Session.Run(line);
        if (!Host.quit) Application.Quit();
    }
}
