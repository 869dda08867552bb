/*
 * Exercises the tutorial flow. A dialog manager opens one child dialog per kind of guest, player
 * or level event and pauses the game until that dialog's button is pressed. A tutorial guest walks
 * through a configured sequence of states. The dialog test fires every event twice to show that
 * each dialog appears only on its first occurrence. The guest tests build a small level with one
 * guest and a sunbed under an open parasol, then sample the guest frame by frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Scripts.Tests
{
    public class TutorialTests : World
    {
        private static GameManager Game => MonoSingleton<GameManager>.Instance;

        [Fact]
        public void EachDialogShowsOnItsFirstEventOnlyPausingTheGameAndItsButtonClosesIt()
        {
            var manager = Level.TutorialDialogs();
            // The last event loads the Tutorial scene. Keeping the manager across that load lets
            // its dialog be checked afterwards.
            Object.DontDestroyOnLoad(manager.gameObject);
            Engine.Step(0.02f);
            var guests = MonoSingleton<GuestEventManager>.Instance;
            var players = MonoSingleton<PlayerEventManager>.Instance;
            var events = new (string dialog, Action fire)[]
            {
                ("GuestJoinedQueueDialog", () => guests.FireGuestJoinedQueueEvent(null, null)),
                ("GuestEnteredParkDialog", () => guests.FireGuestEntersParkEvent(null, null)),
                ("GuestCaughtFireDialog", () => guests.FireGuestCaughtFireEvent(null)),
                ("GuestBurnedDialog", () => guests.FireGuestBurnedToCrispEvent(null)),
                ("GuestSlappedDialog", () => guests.FireGuestGetSlappedEvent(null, null)),
                ("GuestLuredDialog", () => guests.FireGuestGetsLuredEvent(null, null)),
                ("GuestExtinghuisedDialog", () => guests.FireGuestGetsExtinghuisedEvent(null)),
                ("GuestClosedParasolDialog", () => guests.FireGuestClosesParasolEvent(null, null)),
                ("PlayerPickedUpPickupDialog", () => players.FirePlayerPickedUpPickupableEvent(null, null)),
                ("PlayerDroppedPickupableDialog", () => players.FirePlayerDroppedPickupableEvent(null, null)),
                ("PlayerUsedPickupDialog", () => players.FirePlayerUsesPickupableEvent(null, null)),
                ("PlayerUsedActionToolDialog", () => players.FirePlayerUsesActionToolEvent(null, null)),
                ("PlayerUsedAlarmToolDialog", () => players.FirePlayerUsesAlarmToolEvent(null, null)),
                ("PlayerUsedInteractableDialog", () => players.FirePlayerUsesInteractableEvent(null, null)),
                ("PlayerEntersPickupableTriggerDialog", () => players.FirePlayerEnteredPickupTriggerEvent(null, null)),
                ("PlayerLeftPickupableTriggerDialog", () => players.FirePlayerLeavesPickupableTriggerEvent(null, null)),
                ("PlayerEntersInteractableTriggerDialog", () => players.FirePlayerEntersInteractableTriggerEvent(null, null)),
                ("PlayerLeftInteractableTriggerDialog", () => players.FirePlayerLeavesInteractableTriggerEvent(null, null)),
                ("LevelLoadedEventDialog", () => UnityEngine.SceneManagement.SceneManager.LoadScene("Tutorial")),
            };
            // For each row, the first fire shows the named child dialog and pauses with timeScale
            // 0. The button hides it and restores timeScale 1. A second fire of the same event
            // shows nothing and leaves the game running.
            foreach (var (name, fire) in events)
            {
                var dialog = manager.transform.Find(name).gameObject;
                fire();
                Assert.True(dialog.activeSelf, name);
                Assert.True(Game.Paused);
                Assert.Equal(0f, Time.timeScale);

                dialog.GetComponentInChildren<Button>().Click();
                Assert.False(dialog.activeSelf);
                Assert.False(Game.Paused);
                Assert.Equal(1f, Time.timeScale);

                fire();
                Assert.False(dialog.activeSelf, name);
                Assert.False(Game.Paused);
            }
        }

        [Fact]
        public void AnEventWhoseDialogIsMissingLeavesTheGameRunning()
        {
            var manager = Level.TutorialDialogs();
            // The dialog child is removed before the first frame; its event then pauses nothing.
            Object.DestroyImmediate(manager.transform.Find("GuestCaughtFireDialog").gameObject);
            Engine.Step(0.02f);
            MonoSingleton<GuestEventManager>.Instance.FireGuestCaughtFireEvent(null);
            Assert.False(Game.Paused);
        }

        /// <summary>A tutorial level with one fast guest that never heats up, and a sunbed whose parasol is open.</summary>
        private static Sunbed TutorialLevel(params TutorialStates[] sequence)
        {
            Level.Scene(c =>
            {
                Level.Guests(c);
                c.IsTutorial = true;
                // A single guest spawns 0.1 s in and moves fast, so the steps pass quickly.
                c.SpawnerConfig.MaximumAmountOfGuests = 1;
                c.SpawnerConfig.SpawningDelay = 0.1f;
                c.GuestConfig.MovementConfig.GuestSpeed = 25;
                // Heat never rises and fire only kills after 100 s, so the guest burns only when
                // the sequence says so and outlasts the test's 40 s.
                c.GuestConfig.TemperatureConfig.HeatIncreaseSpeed = 0;
                c.GuestConfig.TemperatureConfig.SecondsTillFireKills = 100;
                var s = c.GuestConfig.States;
                // There is no chance of picking a chair. Durations are fixed at 1 s idle or on a
                // chair and 2 s wandering or swimming, which makes the timing predictable.
                s.ChanceRestingOnChair = 0;
                s.SecondsAtGate = 0.5f;
                s.MinTimeIdle = s.MaxTimeIdle = s.MinTimeChair = s.MaxTimeChair = 1;
                s.MinTimeWander = s.MaxTimeWander = s.MinTimeSwim = s.MaxTimeSwim = 2;
                c.GuestConfig.UseTutorialSequence = true;
                c.GuestConfig.TutorialSequence = sequence;
            });
            Level.Sun();
            var sunbed = Level.SunbedAt(new Vector3(4, 0, 14), 0);
            // With the parasol open, the test can see the guest close it when it takes the sunbed.
            Level.ParasolOver(sunbed).CurrentState = Parasol.ParasolState.Opened;
            return sunbed;
        }

        [Fact]
        public void ATutorialGuestRunsTheSequenceStepByStepAndItsExitPausesTheGame()
        {
            var sunbed = TutorialLevel(TutorialStates.EnterPark, TutorialStates.Idle, TutorialStates.RestingOnChair,
                TutorialStates.OnFire, TutorialStates.Walking, TutorialStates.Swimming, TutorialStates.RestingOnChair,
                TutorialStates.ExitTutorial);
            var steps = new List<string>();
            var times = new Dictionary<string, float>();
            MonoSingleton<GuestEventManager>.Instance.GuestClosesParasolEvent += (g, p) => steps.Add("parasol closed");
            // Steps 20 ms frames for at most 40 s, stopping once the game pauses. Each frame the
            // lone guest is classified with the checks in priority order. A step is recorded only
            // when it differs from the last one, together with the time it began.
            for (float t = 0; t < 40 && !Game.Paused; t += 0.02f)
            {
                Engine.Step(0.02f);
                var guest = Object.FindObjectsOfType<Guest>().SingleOrDefault();
                if (guest == null) continue;
                var step = Game.Paused ? "paused" : sunbed.Guest == guest ? "on sunbed" : guest.IsOnFire ? "on fire"
                    : guest.IsInPark ? "in park" : "to gate";
                if (steps.LastOrDefault() == step) continue;
                steps.Add(step);
                times[step] = Time.time;
            }

            Assert.Equal(new[] { "to gate", "in park", "on sunbed", "parasol closed", "on fire", "paused" }, steps);
            // Burning, it walks and swims for their 2 seconds each, then goes to the sunbed but does not lie down.
            Assert.InRange(times["paused"] - times["on fire"], 5f, 8f);
            // The expected result leaves the parasol closed by the guest and the guest counted
            // once as burned.
            Assert.Equal(Parasol.ParasolState.Closed, sunbed.Parasol.CurrentState);
            Assert.Equal(1, MonoSingleton<GuestManager>.Instance.BurnedGuestCounter);
        }

        [Fact]
        public void OutsideATutorialLevelTheTutorialSequenceEndsAtOnce()
        {
            TutorialLevel(TutorialStates.EnterPark, TutorialStates.ExitTutorial);
            // IsTutorial is switched off after the level is built. Over 5 s the guest never enters
            // the park, and the sequence's exit does not pause the game.
            MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.IsTutorial = false;
            Run(5f);
            var guest = Object.FindObjectsOfType<Guest>().Single();
            Assert.False(guest.IsInPark);
            Assert.False(Game.Paused);
        }
    }
}
