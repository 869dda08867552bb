using System;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using UnityEngine;

/// <summary>
/// The host's part: builds one level in code, as a scene would hold it. Each part of the level
/// has its own file (Level.*.cs) with its Configure (before the level wakes) and Add (after).
/// </summary>
public static partial class Level
{
    public static Camera MainCamera { get; private set; }

    public static SceneConfig Build(bool tutorial = false)
    {
        MainCamera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        MainCamera.transform.position = new Vector3(0, 12, -10);
        MainCamera.transform.LookAt(Vector3.zero);
        var config = Scene(c =>
        {
            c.LevelNumber = 1;
            c.IsTutorial = tutorial;
            c.DayConfig.GameplayDurationInSeconds = 20;
            ConfigureGuests(c);
            ConfigureHeat(c);
            ConfigurePlayer(c);
            ConfigurePickups(c);
            ConfigureScore(c);
            ConfigureTutorial(c);
        });
        Sun();
        AddGuests(config);
        AddHeat(config);
        AddPlayer(config);
        AddPickups(config);
        AddScore(config);
        AddTutorial(config);
        return config;
    }

    /// <summary>The level's GameObject with its SceneConfig, configured before it wakes.</summary>
    public static SceneConfig Scene(Action<SceneConfig> configure)
    {
        var level = new GameObject("Level");
        level.SetActive(false);
        var config = level.AddComponent<SceneConfig>();
        configure(config);
        level.SetActive(true);
        return config;
    }

    /// <summary>The sun: made after the level, so its DayNightCycle registers after SceneConfig.Start.</summary>
    public static DayNightCycle Sun()
    {
        var sun = new GameObject("Sun").AddComponent<DayNightCycle>();
        sun.transform.rotation = Quaternion.Euler(60, 30, 0);
        return sun;
    }

    static partial void ConfigureGuests(SceneConfig config);
    static partial void ConfigureHeat(SceneConfig config);
    static partial void ConfigurePlayer(SceneConfig config);
    static partial void ConfigurePickups(SceneConfig config);
    static partial void ConfigureScore(SceneConfig config);
    static partial void ConfigureTutorial(SceneConfig config);
    static partial void AddGuests(SceneConfig config);
    static partial void AddHeat(SceneConfig config);
    static partial void AddPlayer(SceneConfig config);
    static partial void AddPickups(SceneConfig config);
    static partial void AddScore(SceneConfig config);
    static partial void AddTutorial(SceneConfig config);
    /// <summary>Runs after every frame of the example's loop.</summary>
    static partial void AfterFrame();
    /// <summary>Prints what the level shows at its end.</summary>
    static partial void PrintResults();
}
