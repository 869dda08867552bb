using System;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

/// <summary>
/// The start: builds one level (or, with the argument "tutorial", the tutorial level) and runs the
/// engine loop at a fixed frame length through the day, printing the game's log.
/// </summary>
public static partial class Level
{
    public static void Main(string[] args)
    {
        var config = Build(args.Length > 0 && args[0] == "tutorial");
        var clock = MonoSingleton<GameTimeManager>.Instance;
        // The day, then a few seconds for what follows its end.
        float limit = config.DayConfig.GameplayDurationInSeconds * 3 + 10;
        for (float t = 0; t < limit && clock.CurrentTimeOfDay < config.DayConfig.DayStopTimeInMinutes; t += 0.02f)
        {
            Engine.Step(0.02f);
            AfterFrame();
        }
        for (int i = 0; i < 250; i++)
        {
            Engine.Step(0.02f);
            AfterFrame();
        }
        Console.WriteLine("Day over at {0:F0} minutes, sun colour {1}", clock.CurrentTimeOfDay,
            config.DayConfig.SunLight != null ? config.DayConfig.SunLight.GetComponent<Light>().color.ToString() : "none");
        PrintResults();
    }
}
