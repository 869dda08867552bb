using System;
using System.Collections.Generic;
using System.Reflection;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.UI.Triggerables;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The tutorial (Build(tutorial: true)): one guest that runs the tutorial sequence, and the
/// TutorialEventHandleManager with a dialog for each event. The player reads each dialog and
/// closes it the next frame.
/// </summary>
public static partial class Level
{
    private static TutorialEventHandleManager _tutorial;
    private static readonly HashSet<TriggerableDialog> _dialogsRead = new HashSet<TriggerableDialog>();
    private static readonly Dictionary<Guest, string> _tutorialSteps = new Dictionary<Guest, string>();
    private static bool _tutorialOver;

    /// <summary>
    /// The TutorialEventHandleManager with a dialog in each of its dialog fields (as the scene
    /// holds them): an inactive child named after the field, with a close button wired to it.
    /// </summary>
    public static TutorialEventHandleManager TutorialDialogs()
    {
        var holder = new GameObject("Tutorial");
        holder.SetActive(false);
        var manager = holder.AddComponent<TutorialEventHandleManager>();
        foreach (var field in typeof(TutorialEventHandleManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.FieldType != typeof(TriggerableDialog)) continue;
            var go = new GameObject(char.ToUpper(field.Name[1]) + field.Name.Substring(2));
            go.SetActive(false);
            go.transform.SetParent(holder.transform, false);
            var dialog = go.AddComponent<TriggerableDialog>();
            var button = new GameObject("Close").AddComponent<Button>();
            button.transform.SetParent(go.transform, false);
            button.onClick.AddListener(dialog.CloseDialog);
            field.SetValue(manager, dialog);
        }
        holder.SetActive(true);
        return manager;
    }

    static partial void ConfigureTutorial(SceneConfig config)
    {
        if (!config.IsTutorial) return;
        config.SpawnerConfig.MaximumAmountOfGuests = 1;
        // The sequence takes about 20 s; the tutorial ends with its exit step, not with the day.
        config.DayConfig.GameplayDurationInSeconds = 40;
        // The walk's time is drawn between the two: the minimum must not be above the maximum.
        config.GuestConfig.States.MinTimeWander = 2;
        // The one guest must not leave its sequence for a sunbed it walks by.
        config.GuestConfig.States.ChanceRestingOnChair = 0;
        config.GuestConfig.UseTutorialSequence = true;
        // The fire last: burned or put out, the guest leaves the sequence.
        config.GuestConfig.TutorialSequence = new[]
        {
            TutorialStates.EnterPark, TutorialStates.Idle, TutorialStates.Walking, TutorialStates.Swimming,
            TutorialStates.RestingOnChair, TutorialStates.OnFire, TutorialStates.ExitTutorial
        };
    }

    static partial void AddTutorial(SceneConfig config)
    {
        if (config.IsTutorial) _tutorial = TutorialDialogs();
    }

    static partial void AfterFrame()
    {
        if (_tutorial == null) return;
        foreach (var guest in Object.FindObjectsOfType<Guest>())
        {
            var step = ChairManager.Instance.List.Exists(s => s.Guest == guest) ? "rests on a sunbed"
                : guest.IsOnFire ? "is on fire" : guest.IsInPark ? "is in the park" : "walks to the gate";
            if (_tutorialSteps.TryGetValue(guest, out var was) && was == step) continue;
            _tutorialSteps[guest] = step;
            Console.WriteLine("{0:F1}s tutorial guest {1} {2}", Time.time, guest.name, step);
        }
        var showing = false;
        foreach (var dialog in _tutorial.GetComponentsInChildren<TriggerableDialog>(true))
        {
            if (!dialog.gameObject.activeSelf) continue;
            showing = true;
            if (_dialogsRead.Add(dialog))
                Console.WriteLine("{0:F1}s tutorial dialog: {1}", Time.time, dialog.name);
            else
                dialog.GetComponentInChildren<Button>().Click();
        }
        if (!showing && !_tutorialOver && MonoSingleton<GameManager>.Instance.Paused)
        {
            _tutorialOver = true;
            Console.WriteLine("{0:F1}s the tutorial is over: the game is paused", Time.time);
        }
    }
}
