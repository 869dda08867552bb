/*
 * Checks the player's movement, camera, towel slap, whistle, interactables and mouse-only cursor
 * by stepping a built level. Play sets the control scheme, builds a scene with guest spawning off
 * and a 2 second alarm tool wait, and starts the player at the origin after the given countdown.
 * Tests drive input with Press, Click, PointAt and WalkUntil, then assert on the player's
 * transform, the player and guest event managers and the guests' state controllers. Whistle tests
 * must let the 2 second wait pass before pressing W, so they run at least 2.1 seconds of steps
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.UI.Hud;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Xunit;

namespace Scripts.Tests
{
    public class PlayerTests : World
    {
        /// <summary>A level with the player made by PlayerStart at the origin, in the given control scheme.</summary>
        private static Player Play(int scheme, float countdown = 1f, int daySeconds = 60)
        {
            MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfoIndex = scheme;
            Level.Scene(c =>
            {
                // A short day lets AtDayEndInputStops reach the day's end after about a second.
                c.DayConfig.GameplayDurationInSeconds = daySeconds;
                // With spawning off, the only guests are the ones each test places, which the
                // counted events and lists rely on.
                c.SpawnerConfig.SpawningEnabled = false;
                c.GuestConfig.States.MaxTimeIdle = 60;
                // The whistle tests are timed to this wait: W pressed at about 1 s is ignored,
                // while W pressed after 2 s is used.
                c.PlayerConfig.AlarmToolWaitTime = 2f;
                c.gameObject.AddComponent<Entrance>();
                Level.SetUpPlayer(c.PlayerConfig);
            });
            Level.Sun();
            Level.StartPlayer(Vector3.zero, countdown);
            // The cursor starts on the player, in the middle of the screen.
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Run(0.06f);
            return MonoSingleton<GameManager>.Instance.Player;
        }

        /// <summary>Holds the key for one frame.</summary>
        private static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            // The key is down for exactly one 0.02 s step and is released without a further step,
            // so the next step sees it up.
            Engine.Step(0.02f);
            Input.SetKey(key, false);
        }

        /// <summary>Walks with the left button held toward the given side until the player passes the point.</summary>
        private static void WalkUntil(Player player, Vector3 toward, Func<Vector3, bool> there)
        {
            Input.SetMouseButton(0, true);
            // The cursor is moved to 6 units ahead of the current position on each step; the loop
            // has no step limit and runs until the predicate holds.
            while (!there(player.transform.position))
            {
                PointAt(player.transform.position + toward * 6f);
                Engine.Step(0.02f);
            }
            Input.SetMouseButton(0, false);
            // The extra run after release lets the walk settle before the test reads positions or
            // interactables.
            Run(0.1f);
        }

        /// <summary>Holds the left mouse button for one frame.</summary>
        private static void Click()
        {
            Input.SetMouseButton(0, true);
            Engine.Step(0.02f);
            Input.SetMouseButton(0, false);
        }

        [Fact]
        public void TheCountdownStartsInputThenTheLeftButtonWalksWhereThePlayerFacesAndTheCameraFollows()
        {
            // With a 1 s countdown, the left button is held from the start, but movement should
            // wait until the countdown ends.
            var player = Play(1, countdown: 1f);
            Assert.True(player.CompareTag("Player"));
            Assert.IsType<Whistle>(player.Interactions.AlarmTool);
            Assert.NotNull(player.Interactions.RightHand.GetComponentInChildren<Towel>());
            int started = 0;
            Camera.main.GetComponent<CountdownTimer>().StartEvent += () => started++;
            PointAt(player.transform.position + new Vector3(6, 0, 0));
            Input.SetMouseButton(0, true);
            Run(0.5f);
            // At 0.5 s the countdown has not fired; the player already faces +x (forward.x is 1)
            // but has not moved from x 0.
            Assert.Equal(0, started);
            Assert.Equal(0f, player.transform.position.x, 2);
            Assert.Equal(1f, player.transform.forward.x, 2);

            // By 1.5 s the start event has fired once, and the remaining time has carried the
            // player 3 to 6 units along +x with no drift in z.
            Run(1f);
            Assert.Equal(1, started);
            Assert.InRange(player.transform.position.x, 3f, 6f);
            Assert.Equal(0f, player.transform.position.z, 2);
            var config = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.PlayerConfig;
            var camera = Camera.main.transform;
            // The camera is expected to sit CameraYzOffset.x above the player, to one decimal, and
            // to look straight at it: the dot product of its forward and the direction to the
            // player is 1.
            Assert.Equal(config.CameraYzOffset.x, camera.position.y - player.transform.position.y, 1);
            Assert.Equal(1f, Vector3.Dot(camera.forward, (player.transform.position - camera.position).normalized), 3);
        }

        [Fact]
        public void ATowelSlapKnocksTheGuestsInFrontBackAlongThePlayersFacing()
        {
            var player = Play(1, countdown: 0f);
            PointAt(player.transform.position + new Vector3(0, 0, 6));
            // The first two guests are half a unit to each side, 1.5 ahead of the player facing
            // +z; aside, 3 units to the side, is out of the slap's reach.
            Guest left = GuestAt(-0.5f, 1.5f), right = GuestAt(0.5f, 1.5f), aside = GuestAt(3f, 1.5f);
            int uses = 0, slapped = 0;
            List<Guest> multi = null;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesActionToolEvent += (p, tool) => uses++;
            MonoSingleton<PlayerEventManager>.Instance.PlayerSlappedMultipleGuestsEvent += (p, guests) => multi = guests;
            MonoSingleton<GuestEventManager>.Instance.GuestGetSlappedEvent += (g, p) => slapped++;
            Run(1f);

            Press(KeyCode.A);
            Run(0.1f);
            Assert.Equal(1, uses);
            // One use of the tool should slap both near guests, and the multi-slap list, sorted by
            // x, should hold exactly left then right.
            Assert.Equal(2, slapped);
            Assert.Equal(new[] { left, right }, multi.OrderBy(g => g.transform.position.x));
            Assert.Equal(GuestStates.KnockBack, right.StateController.CurrentState.GetState());
            Assert.Equal(GuestStates.Idle, aside.StateController.CurrentState.GetState());
            // A knocked-back guest has its agent off, plays the stun particles and is pushed along
            // +z, the player's facing, at more than 1 unit per second.
            Assert.False(right.Agent.enabled);
            Assert.True(right.StunParticleSystem.isPlaying);
            Assert.True(right.Body.velocity.z > 1f);

            Run(1.5f);
            // After 1.5 s the guest rests between z 2.5 and 5 with x still at 0.5, so the push
            // stayed along the facing.
            Assert.InRange(right.transform.position.z, 2.5f, 5f);
            Assert.Equal(0.5f, right.transform.position.x, 1);
            // The stun time starts once the guest has come to rest.
            Run(1f);
            Assert.True(right.Agent.enabled);
            Assert.False(right.StunParticleSystem.isPlaying);
        }

        [Fact]
        public void AWhistleAfterItsWaitLuresTheBurningGuestsInItsRadiusToFollowThePlayerForAWhile()
        {
            var player = Play(1, countdown: 0f);
            // Following lasts 2 seconds here, so the return to Walking can be checked within the
            // test.
            MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.SecondsToFollowPlayer = 2f;
            PointAt(player.transform.position + new Vector3(0, 0, 6));
            // near, other and calm lie 8 to 10 units away and inside the whistle radius, while
            // far, at 40, is outside it; near, other and far are set on fire, and calm is not.
            Guest near = GuestAt(8f, 0f), other = GuestAt(0f, -10f), calm = GuestAt(-8f, 0f), far = GuestAt(0f, 40f);
            foreach (var guest in new[] { near, other, far }) guest.StateController.OverrideCurrentState(new OnfireState());
            int uses = 0, lured = 0;
            List<Guest> multi = null;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesAlarmToolEvent += (p, tool) => uses++;
            MonoSingleton<PlayerEventManager>.Instance.PlayerLuredMultipleGuestsEvent += (p, guests) => multi = guests;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsLuredEvent += (g, p) => lured++;
            Run(1f);
            // At about 1 s the 2 second wait has not passed, so this W press must not count as a
            // use.
            Press(KeyCode.W);
            Run(0.1f);
            Assert.Equal(0, uses);

            Run(1f);
            Press(KeyCode.W);
            Run(0.6f);
            Assert.Equal(1, uses);
            // Of the three burning guests, only near and other are in the radius, so exactly two
            // get lured.
            Assert.Equal(2, lured);
            // The multi-lure list holds every guest in the radius, burning or not.
            Assert.Equal(new HashSet<Guest> { near, other, calm }, new HashSet<Guest>(multi));
            Assert.Equal(GuestStates.Followplayer, near.StateController.CurrentState.GetState());
            // far keeps walking and calm stays idle: only burning guests in range follow the
            // player.
            Assert.Equal(GuestStates.Walking, far.StateController.CurrentState.GetState());
            Assert.Equal(GuestStates.Idle, calm.StateController.CurrentState.GetState());
            // A following guest's agent heads for the player's current position.
            Assert.Equal(player.transform.position, near.Agent.destination);

            // With 0.6 s already run, 2 s more passes the 2 second follow time, and near goes back
            // to Walking.
            Run(2f);
            Assert.Equal(GuestStates.Walking, near.StateController.CurrentState.GetState());
        }

        [Fact]
        public void ResettingThePlayerEventsDropsTheMultipleLureListenersToo()
        {
            var player = Play(1, countdown: 0f);
            PointAt(player.transform.position + new Vector3(0, 0, 6));
            // Two guests stand 3 units to each side, inside the whistle's reach, for the lure.
            GuestAt(3f, 0f); GuestAt(-3f, 0f);
            var events = MonoSingleton<PlayerEventManager>.Instance;
            int heard = 0;
            // The same listener is subscribed, the handlers are reset, and it is subscribed again,
            // so one call proves the reset removed the first subscription.
            PlayerEventManager.PlayerLuredMultipleGuestsEventHandler listener = (p, guests) => heard++;
            events.PlayerLuredMultipleGuestsEvent += listener;
            events.ResetSubscribedEventHandlers();
            events.PlayerLuredMultipleGuestsEvent += listener;
            Run(2.1f);
            Press(KeyCode.W);
            Run(0.6f);
            Assert.Equal(1, heard);
        }

        [Fact]
        public void InThePoolTheWhistleIsRefusedAndFollowersGiveUp()
        {
            var player = Play(1, countdown: 0f);
            PointAt(player.transform.position + new Vector3(0, 0, 6));
            var guest = GuestAt(5f, 0f);
            guest.StateController.OverrideCurrentState(new OnfireState());
            Run(2.1f);
            Press(KeyCode.W);
            Run(0.1f);
            Assert.Equal(GuestStates.Followplayer, guest.StateController.CurrentState.GetState());

            // Setting the flag directly puts the player in the pool without any water; within 0.6
            // s the follower should give up and walk.
            player.Interactions.PlayerIsInPool = true;
            Run(0.6f);
            Assert.Equal(GuestStates.Walking, guest.StateController.CurrentState.GetState());
            Run(2f);
            // With the 2 s wait over again, the whistle is still refused while the player is in
            // the pool.
            Press(KeyCode.W);
            Run(0.1f);
            Assert.Equal(GuestStates.Walking, guest.StateController.CurrentState.GetState());
        }

        [Fact]
        public void ThePlayerOpensAClosedParasolWithEAndRubsTheGuestOnTheOccupiedSunbed()
        {
            var player = Play(1, countdown: 0f);
            // Starting at x 0.9 puts the player's path to one side of the sunbed at (0, 0, 5), so
            // the parasol above it becomes the interactable first.
            player.transform.position = new Vector3(0.9f, 0, 0);
            var sunbed = Level.SunbedAt(new Vector3(0, 0, 5), 0);
            var parasol = Level.ParasolOver(sunbed);
            var guest = GuestAt(-2f, 5f);
            // The guest is placed into the resting-on-sunbed state directly, which makes the
            // sunbed count as occupied for the cream.
            guest.StateController.OverrideCurrentState(new RestingOnSunbedState(true));
            List<AbstractInteractable> entered = new List<AbstractInteractable>(), left = new List<AbstractInteractable>(), used = new List<AbstractInteractable>();
            var satisfied = new List<float>();
            MonoSingleton<PlayerEventManager>.Instance.PlayerEntersInteractableTriggerEvent += (p, i) => entered.Add(i);
            MonoSingleton<PlayerEventManager>.Instance.PlayerLeavesInteractableTriggerEvent += (p, i) => left.Add(i);
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent += (p, i) => used.Add(i);
            MonoSingleton<GuestEventManager>.Instance.GuestGetsSatisfiedEvent += (g, value) => satisfied.Add(value);
            var config = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig;
            Run(1f);

            // Past z 3.6 the parasol should be the only interactable entered.
            WalkUntil(player, Vector3.forward, at => at.z > 3.6f);
            Assert.Same(parasol, player.Interactions.Interactable);
            Assert.Equal(new AbstractInteractable[] { parasol }, entered);
            // E opens the closed parasol: its state becomes Hiding, its sound plays, one use is
            // reported and the guest gets the OpenParaol satisfaction.
            Press(KeyCode.E);
            Assert.Equal(Parasol.ParasolState.Hiding, parasol.CurrentState);
            Assert.True(parasol.AudioSource.isPlaying);
            Assert.Equal(new AbstractInteractable[] { parasol }, used);
            Assert.Equal(new[] { config.Satisfaction.OpenParaol }, satisfied);

            // Past z 4.6 the sunbed takes over as the interactable.
            WalkUntil(player, Vector3.forward, at => at.z > 4.6f);
            Assert.Same(sunbed, player.Interactions.Interactable);
            Assert.Equal(entered, left);
            // E at the occupied sunbed gives the resting guest SecondsSunCream of sunscreen and
            // the GetCreamed satisfaction.
            Press(KeyCode.E);
            Run(0.1f);
            Assert.True(guest.HasSunscreen);
            Assert.Equal(config.States.SecondsSunCream, guest.SecondsSunscreen);
            Assert.Equal(config.Satisfaction.GetCreamed, satisfied.Last());
        }

        [Fact]
        public void MouseOnlyAClickNearbySlapsAndAClickOnThePlayerWhistles()
        {
            var player = Play(0, countdown: 0f);
            var mouse = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.PlayerConfig.MouseConfig;
            Guest slapped = GuestAt(0.5f, 1.5f), burning = GuestAt(8f, 0f);
            burning.StateController.OverrideCurrentState(new OnfireState());
            // Aimed 3 units ahead, the cursor is within the action tool radius, so a click slaps
            // instead of walking.
            PointAt(player.transform.position + new Vector3(0, 0, 3));
            // The 2.1 s run also clears the 2 second whistle wait for the click on the player
            // later.
            Run(2.1f);
            Click();
            Run(0.1f);
            Assert.Equal(GuestStates.KnockBack, slapped.StateController.CurrentState.GetState());

            // With the cursor on the player, the click uses the whistle: the cursor shows the
            // whistle sprite, the burning guest 8 units away follows, and the player does not
            // move.
            PointAt(player.transform.position + new Vector3(0, 1, 0));
            Click();
            Run(0.1f);
            Assert.Same(mouse.WistleSprite, Cursor.Current);
            Assert.Equal(GuestStates.Followplayer, burning.StateController.CurrentState.GetState());
            Assert.Equal(0f, player.transform.position.z, 1);
        }

        [Fact]
        public void MouseOnlyAClickOnAParasolInRangeOpensIt()
        {
            var player = Play(0, countdown: 0f);
            var parasol = Level.ParasolOver(Level.SunbedAt(new Vector3(-2.5f, 0, 3), 0));
            // The cursor points half a unit above the parasol, about 3.9 units from the player,
            // and after the run it should show the parasol sprite.
            PointAt(parasol.transform.position + new Vector3(0, 0.5f, 0));
            Run(1.1f);
            Assert.Same(MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.PlayerConfig.MouseConfig.ParasolSprite, Cursor.Current);
            Click();
            // The parasol is checked right after the one-step click, with no further run.
            Assert.Equal(Parasol.ParasolState.Hiding, parasol.CurrentState);
        }

        [Fact]
        public void MouseOnlyWalksTowardTheCursorOnlyBeyondTheActionToolRadius()
        {
            var player = Play(0, countdown: 0f);
            var mouse = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.PlayerConfig.MouseConfig;
            // A cursor 7 units behind lies beyond the tool radius, so the player walks toward it,
            // reaching z -3 to -6 in 0.5 s under the walk sprite.
            PointAt(player.transform.position + new Vector3(0, 0, -7));
            Run(0.5f);
            Assert.InRange(player.transform.position.z, -6f, -3f);
            Assert.Equal(0f, player.transform.position.x, 1);
            Assert.Same(mouse.WalkSprite, Cursor.Current);

            // A cursor 3 units to the side is within the radius: the player stops, turns to face
            // +x and shows the towel sprite.
            PointAt(player.transform.position + new Vector3(3, 0, 0));
            Run(0.04f);
            var stop = player.transform.position;
            Run(0.5f);
            Assert.Equal(stop.z, player.transform.position.z, 1);
            Assert.Equal(1f, player.transform.forward.x, 2);
            Assert.Same(mouse.TowelSprite, Cursor.Current);
        }

        [Fact]
        public void AwayFromTheOriginThePlayerIsGroundedAndWalksAsFastAt144FramesPerSecond()
        {
            var player = Play(1, countdown: 0f);
            // Moving to (10, 0, 10) and running 0.1 s checks that the player is still on the
            // ground away from the origin.
            player.transform.position = new Vector3(10, 0, 10);
            Run(0.1f);
            Assert.True(player.PlayerState.IsGrounded);

            PointAt(player.transform.position + new Vector3(6, 0, 0));
            Input.SetMouseButton(0, true);
            // A 1/144 s step for 0.5 s should still cover 4.5 to 5.5 units, about 10 units per
            // second.
            Engine.Run(0.5f, 1f / 144);
            Assert.InRange(player.transform.position.x - 10f, 4.5f, 5.5f);
        }

        [Fact]
        public void AtDayEndInputStops()
        {
            var player = Play(1, countdown: 0f, daySeconds: 1);
            // After 1.2 s the 1 second day is over, so held walk input must leave the player at x
            // 0 with input checking off.
            Run(1.2f);
            PointAt(player.transform.position + new Vector3(6, 0, 0));
            Input.SetMouseButton(0, true);
            Run(0.5f);
            Assert.False(player.InputController.CheckInput);
            Assert.Equal(0f, player.transform.position.x, 2);
        }
    }
}
