/*
 * Drives guests through a level built by the shared Level helpers and checks the spawner, the
 * entrance queue, the activity picked from configured chances, sunbeds, the slide and the end of
 * the day. Park builds a scene with one fast guest, a short spawn delay and zero chances for
 * wandering, swimming and chairs, so each test switches on only what it needs. Every satisfaction
 * event is recorded in _satisfied. RunUntil steps the engine in 0.02 s frames until a condition
 * holds or time runs out, and GuestInPark uses it to wait for a guest that has entered and is
 * walking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Scripts.Tests
{
    public class GuestTests : World
    {
        /// <summary>
        /// Each GuestGetsSatisfiedEvent of the current test is stored here as a (guest name,
        /// satisfaction value) pair, filled in by the handler that Park attaches.
        /// </summary>
        private readonly List<(string guest, float value)> _satisfied = new List<(string, float)>();

        /// <summary>The level with the guests' part, one fast guest at a time and no activity chances set.</summary>
        private SceneConfig Park(Action<SceneConfig> configure = null)
        {
            // The handler is subscribed before the scene exists, so the satisfaction of the first
            // spawned guest is recorded too; calling Park twice in one test would record every
            // event twice.
            MonoSingleton<GuestEventManager>.Instance.GuestGetsSatisfiedEvent += (g, v) => _satisfied.Add((g.name, v));
            var config = Level.Scene(c =>
            {
                // Level.Guests fills in the guests' part first, the settings below override it,
                // and configure runs last so that a test's own values win.
                Level.Guests(c);
                c.SpawnerConfig.MaximumAmountOfGuests = 1;
                c.SpawnerConfig.SpawningDelay = 0.1f;
                c.GuestConfig.MovementConfig.GuestSpeed = 25;
                var s = c.GuestConfig.States;
                // Wandering, swimming and chairs get a chance of zero; a test that needs one of
                // these, or idle or the slide, sets it through configure.
                s.ChanceWandering = s.ChanceSwimming = s.ChanceRestingOnChair = 0;
                // One-second limits keep the timed states short, so state changes happen well
                // inside RunUntil's time limit.
                s.MaxTimeWander = s.MaxTimeIdle = s.MaxTimeSwim = 1;
                s.SecondsAtGate = 0.5f;
                configure?.Invoke(c);
            });
            Level.Sun();
            return config;
        }

        /// <summary>
        /// Returns every Guest found in the scene at the moment of the call, so the count changes
        /// as guests spawn or burn.
        /// </summary>
        private static List<Guest> Guests() => Object.FindObjectsOfType<Guest>().ToList();

        private static void RunUntil(Func<bool> done, float seconds = 20f)
        {
            // The condition is checked before each frame, so a condition that is already true
            // costs no frame. The default 20 s allows at most 1000 frames, and the final Assert
            // fails the test if time ran out first.
            for (float t = 0; t < seconds && !done(); t += 0.02f) Engine.Step(0.02f);
            Assert.True(done());
        }

        private static Guest GuestInPark()
        {
            // A guest counts only once it is in the park and its state has moved on to Walking,
            // which is after it has entered. With a maximum of one guest, the first one found in
            // the park is the only one.
            RunUntil(() => Guests().Any(g => g.IsInPark && g.StateController.CurrentState.GetState() == GuestStates.Walking));
            return Guests().First(g => g.IsInPark);
        }

        [Fact]
        public void TheManagerSpawnsDressedGuestsAtSpawnPointsEveryDelayUpToTheMaximum()
        {
            Park(c => { c.SpawnerConfig.SpawningDelay = 1; c.SpawnerConfig.MaximumAmountOfGuests = 2; });
            // The spawn delay is 1 s, so there is no guest at 0.9 s and exactly one within the
            // next 0.2 s.
            Run(0.9f);
            Assert.Empty(Guests());
            RunUntil(() => Guests().Any(), 0.2f);
            var guest = Assert.Single(Guests());
            Assert.True(guest.gameObject.activeSelf);
            // Spawn points lie at z = -20 and at x = 15 or -15, to whole units.
            Assert.Equal(-20f, guest.transform.position.z, 1);
            Assert.Equal(15f, Math.Abs(guest.transform.position.x), 0);
            // Three more seconds fill the maximum of two guests, and no third guest appears.
            Run(3f);
            Assert.Equal(2, Guests().Count);

            var factory = MonoSingleton<GuestManager>.Instance.GuestFactory;
            // The suit is the third material of the lifeguard_Mesh renderer, and both its texture
            // and its colour must come from the factory's lists.
            var suit = guest.transform.Find("lifeguard_Mesh").GetComponent<Renderer>().materials[2];
            Assert.Contains(suit.mainTexture, factory.SuitTextures);
            Assert.Contains(suit.color, factory.SuitColors);
            var head = guest.transform.FindTransformWithNameInChildren("Head");
            // The head must hold an instantiated Face(Clone).
            Assert.Contains(head.Cast<Transform>(), t => t.name == "Face(Clone)");
        }

        [Fact]
        public void AGuestsFacialHairTakesItsOwnHairOrAFreshColour()
        {
            var factory = Level.Factory();
            var hairs = new List<Material>();
            // Forty produced guests give the random looks enough tries to show both beard cases.
            for (int i = 0; i < 40; i++)
            {
                var head = factory.Produce().transform.FindTransformWithNameInChildren("Head").Cast<Transform>().ToList();
                // Look gives the material of the first head child whose name starts with the given
                // text, or null if there is no such child.
                Material Look(string name) => head.Where(t => t.name.StartsWith(name)).Select(t => t.GetComponent<Renderer>().material).FirstOrDefault();
                Material hair = Look("Hair"), beard = Look("Beard");
                // A beard on a guest with hair must use that same hair material; on a bald guest
                // it must be a material that no earlier guest's hair used.
                if (beard != null) Assert.True(hair == null ? !hairs.Contains(beard) : beard == hair);
                if (hair != null) hairs.Add(hair);
            }
        }

        [Fact]
        public void SpawningWaitsWhilePausedOrDisabledAndCountsBurnedGuests()
        {
            Park();
            var manager = MonoSingleton<GuestManager>.Instance;
            // Paused for a whole second, nothing spawns, although the spawn delay is only 0.1 s.
            MonoSingleton<GameManager>.Instance.Paused = true;
            Run(1f);
            Assert.Empty(Guests());
            MonoSingleton<GameManager>.Instance.Paused = false;
            var guest = GuestInPark();

            // A heat of 100 sets the guest on fire within 0.1 s, and that raises
            // BurnedGuestCounter to 1.
            guest.HeatController.HeatLevel = 100f;
            Run(0.1f);
            Assert.True(guest.IsOnFire);
            Assert.Equal(1, manager.BurnedGuestCounter);
            // BurnedToDeath takes the counter back to 0, and 0.2 s later Guests() finds two
            // guests.
            manager.BurnedToDeath(guest);
            Assert.Equal(0, manager.BurnedGuestCounter);
            Run(0.2f);
            Assert.Equal(2, Guests().Count);

            // ResetCounters clears a counter that was set by hand.
            manager.BurnedGuestCounter = 3;
            manager.ResetCounters();
            Assert.Equal(0, manager.BurnedGuestCounter);
            // With spawning disabled, a further death is followed by no new guest for a whole
            // second.
            manager.SpawningEnabled = false;
            manager.BurnedToDeath(Guests().Last());
            Run(1f);
            Assert.Equal(2, Guests().Count);
        }

        [Fact]
        public void GuestsQueueAtTheGateAndTheFirstEntersThePark()
        {
            int joined = 0, entered = 0;
            MonoSingleton<GuestEventManager>.Instance.GuestJoinedQueueEvent += (g, e) => joined++;
            MonoSingleton<GuestEventManager>.Instance.GuestEntersParkEvent += (g, e) => entered++;
            // There are two guests and 2 s at the gate, so the second is still in line when the
            // first enters.
            var config = Park(c => { c.SpawnerConfig.MaximumAmountOfGuests = 2; c.GuestConfig.States.SecondsAtGate = 2; });
            Run(0.02f);
            var gate = config.Entrance[0];
            RunUntil(() => gate.GuestsInLine.Count == 2);
            Guest first = gate.GuestsInLine[0], second = gate.GuestsInLine[1];
            // The second in line waits one StepInLine behind the gate, against its forward
            // direction. For example, a gate at the origin facing +z with a StepInLine of 2 gives
            // (0, 0, -2).
            Assert.Equal(gate.transform.position - gate.transform.forward * gate.StepInLine, second.Agent.destination);

            RunUntil(() => first.IsInPark);
            // Once the first guest enters, the line holds only the second. That guest moves up to
            // the gate's own position but is not yet in the park.
            Assert.Equal(new[] { second }, gate.GuestsInLine);
            Assert.Equal(gate.transform.position, second.Agent.destination);
            Assert.False(second.IsInPark);

            RunUntil(() => first.StateController.CurrentState.GetState() == GuestStates.Walking);
            // On entering, the guest ends up at least DistanceFowardAtEnter from the gate, with
            // one unit of tolerance.
            Assert.True(Vector3.Distance(first.transform.position, gate.transform.position) >= config.GuestConfig.States.DistanceFowardAtEnter - 1);
            // Both guests joined the queue but only one entered, and entering gave the EntersPark
            // satisfaction value.
            Assert.Equal(2, joined);
            Assert.Equal(1, entered);
            Assert.Contains((first.name, config.GuestConfig.Satisfaction.EntersPark), _satisfied);
        }

        [Fact]
        public void RemovingAGuestMovesOnlyThoseBehindItUp()
        {
            var config = Park(c => c.SpawnerConfig.MaximumAmountOfGuests = 3);
            // The test waits until every guest has an Agent, because the gate sets destinations on
            // it.
            RunUntil(() => Guests().Count == 3 && Guests().All(g => g.Agent != null));
            var gate = config.Entrance[0];
            var guests = Guests();
            // The line is rebuilt by hand in the order Guests() found them, so the test knows who
            // stands where.
            gate.GuestsInLine.Clear();
            guests.ForEach(gate.AddGuest);
            // The first guest gets a marker destination, to show that removing someone behind it
            // leaves its destination untouched.
            guests[0].Agent.SetDestination(Vector3.one);

            gate.RemoveGuest(guests[1]);
            Assert.Equal(new[] { guests[0], guests[2] }, gate.GuestsInLine);
            Assert.Equal(Vector3.one, guests[0].Agent.destination);
            // The former third is now second and is sent one StepInLine behind the gate.
            Assert.Equal(-gate.transform.forward * gate.StepInLine, guests[2].Agent.destination);
            // Removing a guest that is no longer in line changes nothing.
            gate.RemoveGuest(guests[1]);
            Assert.Equal(2, gate.GuestsInLine.Count);
        }

        [Fact]
        public void TheControllerPicksTheActivityOfTheOnlyChanceSet()
        {
            // Only ChanceIdle is set, so idle is the activity picked, and the agent stands still
            // during it.
            var config = Park(c => c.GuestConfig.States.ChanceIdle = 1);
            var guest = GuestInPark();
            RunUntil(() => guest.StateController.CurrentState.GetState() == GuestStates.Idle);
            Assert.Equal(Vector3.zero, guest.Agent.velocity);

            // Each change of chance in the live config switches the activity picked next: first
            // swimming, then wandering, which shows as Walking.
            config.GuestConfig.States.ChanceIdle = 0;
            config.GuestConfig.States.ChanceSwimming = 1;
            RunUntil(() => guest.StateController.CurrentState.GetState() == GuestStates.Swimming);
            config.GuestConfig.States.ChanceSwimming = 0;
            config.GuestConfig.States.ChanceWandering = 1;
            RunUntil(() => guest.StateController.CurrentState.GetState() == GuestStates.Walking);
        }

        [Fact]
        public void ARandomPositionLiesInTheActionDistanceOrNearASamplePosition()
        {
            var config = Park();
            var movement = config.GuestConfig.MovementConfig;
            var origin = new Vector3(3, 0, 4);
            // Without sample points, each random position lies between the minimum and maximum
            // action distance from the given origin, within 0.01.
            for (int i = 0; i < 20; i++)
                Assert.InRange(Vector3.Distance(origin, Calculator.GetRandomPosition(null, 0, origin).position),
                    movement.MinimumActionDistance - 0.01f, movement.MaximumActionDistance + 0.01f);

            // With SamplePoint taken from sample positions at (50, 0, 50) and 3 passed in, each
            // result lies 1 to 5 units from that point instead of near the origin.
            movement.SamplePoint = Level.SamplePositions(new Vector3(50, 0, 50));
            Run(0.02f);
            for (int i = 0; i < 20; i++)
                Assert.InRange(Vector3.Distance(new Vector3(50, 0, 50), Calculator.GetRandomPosition(null, 3, origin).position), 0.99f, 5.01f);
        }

        [Fact]
        public void AGuestRestsOnTheNearestFreeSunbedAndFreesItAfterwards()
        {
            var events = MonoSingleton<GuestEventManager>.Instance;
            var stood = false;
            events.GuestStoodUpEvent += g => stood = true;
            // A chair chance of 100 with the others at zero sends the guest to rest, and the rest
            // lasts 1 to 2 s.
            var config = Park(c => { c.GuestConfig.States.ChanceRestingOnChair = 100; c.GuestConfig.States.MinTimeChair = 1; c.GuestConfig.States.MaxTimeChair = 2; });
            // There are three sunbeds: a near one marked as taken, a free one a little further
            // away, and a far one. The guest must pick the free one.
            var taken = Level.SunbedAt(new Vector3(2, 0, 14), 0);
            var free = Level.SunbedAt(new Vector3(-4, 0, 16), 90);
            Level.SunbedAt(new Vector3(30, 0, 40), 0);
            taken.IsOccupied = true;
            var guest = GuestInPark();

            RunUntil(() => free.Guest == guest);
            Assert.True(free.IsOccupied);
            // Once the GaatStaan animator flag is set, the guest stands at the bed's
            // start-animation point with its agent off, and it has not yet had the LayDown
            // satisfaction.
            RunUntil(() => guest.Animator.GetBool("GaatStaan"));
            Assert.Equal(free.GuestStartAnimTransform.position, guest.transform.position);
            Assert.False(guest.Agent.enabled);
            Assert.DoesNotContain((guest.name, config.GuestConfig.Satisfaction.LayDown), _satisfied);

            // Standing up frees the bed, turns the agent back on and returns the guest to Walking,
            // and only now is LayDown given.
            RunUntil(() => stood);
            Assert.False(free.IsOccupied);
            Assert.Null(free.Guest);
            Assert.True(guest.Agent.enabled);
            Assert.Equal(GuestStates.Walking, guest.StateController.CurrentState.GetState());
            Assert.Contains((guest.name, config.GuestConfig.Satisfaction.LayDown), _satisfied);
        }

        [Fact]
        public void AGuestCatchingFireWhileTurningToItsSunbedLeavesItFree()
        {
            Park(c => c.GuestConfig.States.ChanceRestingOnChair = 100);
            // The bed is turned by 180 degrees, and the fire is set as soon as the bed has been
            // claimed.
            var sunbed = Level.SunbedAt(new Vector3(2, 0, 14), 180);
            var guest = GuestInPark();
            RunUntil(() => sunbed.IsOccupied);
            guest.HeatController.HeatLevel = 100;
            // Fire during the approach must release the bed and turn the agent back on.
            RunUntil(() => guest.IsOnFire && guest.Agent.enabled);
            Assert.False(sunbed.IsOccupied);
            Assert.Null(sunbed.Guest);
        }

        [Fact]
        public void WithEveryBedTakenTheGuestWalksOnUnsatisfied()
        {
            var config = Park(c => c.GuestConfig.States.ChanceRestingOnChair = 1);
            // The only bed is taken, so the search ends with the CantFindBed satisfaction and the
            // guest keeps walking.
            Level.SunbedAt(new Vector3(2, 0, 14), 0).IsOccupied = true;
            var guest = GuestInPark();
            RunUntil(() => _satisfied.Contains((guest.name, config.GuestConfig.Satisfaction.CantFindBed)));
            Assert.Equal(GuestStates.Walking, guest.StateController.CurrentState.GetState());
        }

        [Fact]
        public void AGuestRidesTheSlideWithItsAgentOffAndIsSatisfiedAtTheEnd()
        {
            var config = Park(c => c.GuestConfig.States.ChanceUseSlide = 1);
            var slide = Level.SlideAt(new Vector3(5, 0, 15));
            Run(0.02f);
            // The slide registers itself with SlideManager within one frame.
            Assert.Equal(new[] { slide }, MonoSingleton<SlideManager>.Instance.Slides);
            var guest = GuestInPark();

            RunUntil(() => guest.StateController.CurrentState is UseSlideState ride && ride.IsOnSlide);
            var state = (UseSlideState)guest.StateController.CurrentState;
            // Halfway through SecondsToSlide, the guest is still sliding with its agent off, at
            // least one unit past Top and one short of End along z.
            Run(slide.SecondsToSlide / 2);
            Assert.True(state.IsOnSlide);
            Assert.False(guest.Agent.enabled);
            Assert.InRange(guest.transform.position.z, slide.Top.position.z + 1, slide.End.position.z - 1);

            // At the end, the guest stands at End's z with its agent back on. A tenth of a second
            // later it has the UsedSlide satisfaction and a new state.
            RunUntil(() => !state.IsOnSlide);
            Assert.Equal(slide.End.position.z, guest.transform.position.z, 1);
            Assert.True(guest.Agent.enabled);
            Run(0.1f);
            Assert.Contains((guest.name, config.GuestConfig.Satisfaction.UsedSlide), _satisfied);
            Assert.NotSame(state, guest.StateController.CurrentState);
        }

        [Fact]
        public void AtDayEndEveryGuestStopsAndNoneSpawns()
        {
            // An empty handler on OnLevelOverEvent, because the day-end test without one shows
            // that the day then ends without DayEndedEvent.
            MonoSingleton<GameTimeManager>.Instance.OnLevelOverEvent += () => { };
            // The day lasts 6 s, with a 1.5 s spawn delay and room for 20 guests, so spawning
            // would go on if the day's end did not stop it.
            var config = Park(c => { c.DayConfig.GameplayDurationInSeconds = 6; c.SpawnerConfig.MaximumAmountOfGuests = 20; c.SpawnerConfig.SpawningDelay = 1.5f; });
            var guest = GuestInPark();
            RunUntil(() => MonoSingleton<GameTimeManager>.Instance.CurrentTimeOfDay >= config.DayConfig.DayStopTimeInMinutes);
            // After the stop time, one more tenth of a second passes before the positions are
            // recorded.
            Run(0.1f);
            var at = Guests().Select(g => g.transform.position).ToList();
            Run(2f);
            // Two seconds later, no guest has moved or been added, every agent's speed is 0, the
            // animator is stopped and the body is kinematic.
            Assert.Equal(at, Guests().Select(g => g.transform.position));
            Assert.All(Guests(), g => Assert.Equal(0, g.Agent.speed));
            Assert.Equal(0, guest.Animator.speed);
            Assert.True(guest.Body.isKinematic);
            Assert.Equal(at.Count, Guests().Count);
        }
    }
}
