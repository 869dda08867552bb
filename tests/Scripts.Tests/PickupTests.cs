/*
 * Checks how the player finds, carries, uses and drops pickups by building a level and feeding it
 * keyboard and mouse input: the ice bucket, the sunscreen bottle, the extinguisher, and the soaker
 * with its tank and splash parts. Each test places its pickups before calling Play, then uses
 * Press and MoveTo to give input or move the player and let a few steps pass. Its asserts then
 * read the player's interaction state, the HUD, the event managers' events and each pickup's
 * volume and flags. Play stores the scene config in _config, which later asserts compare against.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Components;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Xunit;

namespace Scripts.Tests
{
    public class PickupTests : World
    {
        /// <summary>
        /// Set by the latest Play call and read afterwards for speeds and satisfaction values, so
        /// it is only meaningful once Play has run.
        /// </summary>
        private SceneConfig _config;

        /// <summary>
        /// A level with the keyboard player at the origin facing +z, input on, no sun heat unless asked.
        /// Pickups are made before it, as a scene holds them, so that they hear the player loaded.
        /// </summary>
        private Player Play(float sunHeat = 0f, int scheme = 1)
        {
            // The scheme index must be set before the scene is built; these tests use 1 for the
            // keyboard scheme and 0 for mouse-only.
            MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfoIndex = scheme;
            _config = Level.Scene(c =>
            {
                Level.SetUpPlayer(c.PlayerConfig);
                // The long idle time keeps guests in their starting state for the length of a
                // test, so only the pickup under test changes them.
                c.GuestConfig.States.MaxTimeIdle = 60;
                // A 60 percent block means a protected guest heats at 1 - 0.6 = 0.4 of the bare
                // rate, which the sunscreen test checks.
                c.GuestConfig.States.PrecentageSunBlock = 60;
                // With the default sunHeat of 0, guests gain no heat from the sun and their heat
                // changes only when a test sets it or a pickup acts on it.
                c.GuestConfig.TemperatureConfig.HeatIncreaseSpeed = sunHeat;
            });
            Level.Sun();
            Level.StartPlayer(Vector3.zero, 0f);
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Run(0.06f);
            // The player is taken from the game manager rather than from StartPlayer, so tests
            // hold the instance the level registered.
            return MonoSingleton<GameManager>.Instance.Player;
        }

        /// <summary>Holds the key for the given seconds, then lets go for a few frames.</summary>
        private static void Press(KeyCode key, float seconds = 0.02f)
        {
            Input.SetKey(key, true);
            Run(seconds);
            Input.SetKey(key, false);
            // The short run after the release lets the key-up register, so two Presses in a row
            // count as two separate presses, as the pick-up and drop pairs below need.
            Run(0.06f);
        }

        private static void MoveTo(Player player, Vector3 position)
        {
            // Teleporting through the transform skips walking, so trigger enter and leave come
            // only from the position change seen in the following run.
            player.transform.position = position;
            Run(0.06f);
        }

        [Fact]
        public void WalkingOntoAnItemClaimsItSpacePicksItUpIntoTheHandAndDropsItAboveThePlayer()
        {
            var bucket = Level.IceBucketAt(new Vector3(0, 0, 5));
            var player = Play();
            var events = MonoSingleton<PlayerEventManager>.Instance;
            string seen = "";
            // Each handler appends a word to one string, so the final assert checks both which
            // events fired and their order.
            events.PlayerEnteredPickupableTriggerEvent += (p, i) => seen += "enter ";
            events.PlayerPickedUpPickupableEvent += (p, i) => seen += "up ";
            events.PlayerDroppedPickupableEvent += (p, i) => seen += "drop ";
            events.PlayerLeavesPickupableTriggerEvent += (p, i) => seen += "leave ";
            float speed = _config.PlayerConfig.MovementSpeed;

            // Standing on the bucket only makes it the candidate; it is not held until Space is
            // pressed.
            MoveTo(player, new Vector3(0, 0, 5));
            Assert.Same(bucket, player.Interactions.PickupablePickUp);
            Press(KeyCode.Space);
            Assert.Same(bucket, player.Interactions.CurrentPickup);
            Assert.Same(player.Interactions.RightHand, bucket.transform.parent);
            // Holding slows the player to speed times the multiplier, compared to 4 decimals; for
            // example, a speed of 5 with a multiplier of 0.5 would give 2.5.
            Assert.Equal(speed * _config.PlayerConfig.SpeedMultiplierWithPickUp, player.Interactions.MovementSpeed, 4);
            Assert.Equal(speed, _config.PlayerConfig.MovementSpeed); // the level's shared config is not slowed
            Assert.Same(bucket, MonoSingleton<HudManager>.Instance.Pickupable);

            // The player moves away while still carrying the bucket, so the drop happens three
            // units from where it was picked up.
            MoveTo(player, new Vector3(3, 0, 0));
            Press(KeyCode.Space);
            Assert.Null(player.Interactions.CurrentPickup);
            Assert.Null(bucket.transform.parent);
            // The dropped bucket is expected within 0.01 of one unit above the player, here near
            // (3, 1, 0).
            Assert.InRange(Vector3.Distance(player.transform.position + Vector3.up, bucket.transform.position), 0f, 0.01f);
            Assert.Equal(speed, player.Interactions.MovementSpeed, 4);
            Assert.Null(MonoSingleton<HudManager>.Instance.Pickupable);
            // The expected order holds no leave while the bucket was carried off; leave is heard
            // only after the drop, when the player moves from (3, 0, 0) to (-3, 0, 0).
            MoveTo(player, new Vector3(-3, 0, 0));
            Assert.Null(player.Interactions.PickupablePickUp);
            Assert.Equal("enter up drop leave ", seen);
        }

        [Fact]
        public void MouseOnlyTheRightButtonOnAnItemPicksItUpAndOnceLetGoAndPressedAgainDropsIt()
        {
            var bottle = Level.SunscreenBottleAt(new Vector3(2, 0, 2));
            var player = Play(scheme: 0);
            // In the mouse-only scheme, pointing at the bottle rather than standing on it makes it
            // the candidate.
            PointAt(new Vector3(2, 0.5f, 2));
            Run(0.04f);
            Assert.Same(bottle, player.Interactions.PickupablePickUp);
            Input.SetMouseButton(1, true);
            Run(0.2f);
            Assert.Same(bottle, player.Interactions.CurrentPickup);
            // The right button must be released and pressed again to drop; keeping it held after
            // the pickup leaves the bottle in hand.
            Input.SetMouseButton(1, false);
            Run(0.04f);
            Input.SetMouseButton(1, true);
            Run(0.06f);
            Assert.Null(player.Interactions.CurrentPickup);
        }

        [Fact]
        public void TheIceBucketEmptiedInThePoolCoolsItPleasesItsGuestsAndRespawnsAfterItIsDropped()
        {
            var bucket = Level.IceBucketAt(new Vector3(-2, 0, 10));
            var player = Play();
            // The pool is centred at (0, 0, 10): the first guest stands inside it, and the one at
            // (6, 0) stands outside.
            var pool = Level.PoolWater(new Vector3(0, 0, 10), new Vector3(8, 2, 8));
            // With the pool's own heating stopped and its heat at 80, the only change to its heat
            // comes from the bucket.
            pool.HeatIncreaseSpeed = 0;
            pool.Heatlevel = 80;
            var inPool = GuestAt(2, 10);
            GuestAt(6, 0); // out of the pool
            var pleased = new List<Guest>();
            MonoSingleton<GuestEventManager>.Instance.GuestGetsSatisfiedEvent += (g, s) =>
            {
                if (s == _config.GuestConfig.Satisfaction.PoolCooled) pleased.Add(g);
            };
            MoveTo(player, new Vector3(-2, 0, 10));
            Press(KeyCode.Space);
            float heat = pool.Heatlevel;

            // Holding A for 0.1 s uses the bucket while the player stands in the pool, which
            // should add bucket.Tempature to the pool heat exactly once.
            Press(KeyCode.A, 0.1f);
            Assert.Equal(heat + bucket.Tempature, pool.Heatlevel, 3);
            Assert.Equal(0f, bucket.GetVolume());
            // Child index 1's renderer is expected hidden while the bucket is empty and shown
            // again after respawn.
            Assert.False(bucket.transform.GetChild(1).GetComponent<MeshRenderer>().enabled);
            // Only the guest inside the pool should get the PoolCooled satisfaction.
            Assert.Equal(new[] { inPool }, pleased);

            // Dropping the empty bucket blocks pickup until RespawnDelay passes; then it is back
            // at its spawn point, upright and full at 100.
            Press(KeyCode.Space);
            Assert.False(bucket.CanBePickedUp);
            Run(bucket.RespawnDelay + 0.1f);
            Assert.Equal(new Vector3(-2, 0, 10), bucket.transform.position);
            Assert.Equal(Quaternion.identity, bucket.transform.rotation);
            Assert.True(bucket.CanBePickedUp);
            Assert.Equal(100f, bucket.GetVolume());
            Assert.True(bucket.transform.GetChild(1).GetComponent<MeshRenderer>().enabled);
        }

        [Fact]
        public void OutOfThePoolTheBucketIsNotEmptied()
        {
            // The bucket and the player both start at the origin, so Space picks it up without any
            // movement.
            var bucket = Level.IceBucketAt(Vector3.zero);
            var player = Play();
            Run(0.06f);
            Press(KeyCode.Space);
            Input.SetKey(KeyCode.A, true);
            Run(0.1f);
            // SendMessage calls the player's ShootPickup by name; with the player outside any
            // pool, the volume stays 100 and the empty-bucket flag stays off.
            player.SendMessage("ShootPickup");
            Assert.Equal(100f, bucket.GetVolume());
            Assert.False(player.Animator.GetBool("doEmptyBucket"));
        }

        [Fact]
        public void TheExtinguisherSpraysWhileUsedPutsOutABurningGuestAndDestroysItselfDroppedEmpty()
        {
            var extinguisher = Level.ExtinguisherAt(Vector3.zero);
            var player = Play();
            // The guest stands 3 units ahead along +z, just off centre, where the spray should
            // reach.
            var guest = GuestAt(0.4f, 3);
            Run(0.06f);
            Press(KeyCode.Space);
            // A heat of 100 sets the guest on fire; the extinguish listener is added after this so
            // it hears only the put-out.
            guest.HeatController.HeatLevel = 100;
            Run(0.06f);
            Assert.True(guest.IsOnFire);
            Guest putOut = null;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsExtinguishedEvent += g => putOut = g;

            Input.SetKey(KeyCode.A, true);
            Run(0.12f);
            Assert.True(extinguisher.IsToggled);
            Assert.Same(guest, putOut);
            Assert.False(guest.IsOnFire);
            // Spraying for 0.12 s should take between 0.1 and 1.5 units out of the 100.
            Assert.InRange(extinguisher.VesselVolume, 98.5f, 99.9f);

            // At 0.15 units the vessel runs dry within 0.1 s, so the extinguisher turns off and
            // refuses use even with A still held.
            extinguisher.VesselVolume = 0.15f;
            Run(0.1f);
            Assert.False(extinguisher.IsToggled);
            Assert.False(extinguisher.CanBeUsed());
            Input.SetKey(KeyCode.A, false);
            // The empty extinguisher is dropped with A released; it can no longer be picked up and
            // should be destroyed once DestroyAfter passes.
            Press(KeyCode.Space);
            Assert.False(player.Animator.GetBool("isShooting"));
            Assert.False(extinguisher.CanBePickedUp);
            Run(extinguisher.DestroyAfter + 0.1f);
            // Unity's overloaded == reports a destroyed object as null, so this checks destruction
            // rather than a null reference.
            Assert.True(extinguisher == null);
        }

        [Fact]
        public void ASpraysTheSoakerWhileHeldCoolingAGuestAndItRefillsInThePool()
        {
            var soaker = Level.SoakerAt<SuperSoaker>(Vector3.zero);
            var player = Play();
            var guest = GuestAt(0.4f, 4);
            // The pool is placed 12 units behind the player, far from the guest, so spraying is
            // not mixed with refilling.
            var pool = Level.PoolWater(new Vector3(0, 0, -12), new Vector3(6, 2, 6));
            Run(0.06f);
            Press(KeyCode.Space);
            guest.HeatController.HeatLevel = 50;
            float heat = guest.HeatController.HeatLevel;

            Input.SetKey(KeyCode.A, true);
            Run(0.1f);
            Assert.True(player.Animator.GetBool("isShooting"));
            Assert.True(soaker.IsToggled);
            Assert.True(guest.HeatController.HeatLevel < heat);
            Assert.True(soaker.VesselVolume < 100f);
            Input.SetKey(KeyCode.A, false);
            // Releasing A should stop both the shooting animation and the soaker.
            Run(0.06f);
            Assert.False(player.Animator.GetBool("isShooting"));
            Assert.False(soaker.IsToggled);

            soaker.VesselVolume = 10;
            MoveTo(player, pool.transform.position);
            // Over MoveTo's 0.06 s and this 0.2 s, the volume should rise from 10 to between 11.5
            // and 13.
            Run(0.2f);
            Assert.True(player.Interactions.PlayerIsInPool);
            Assert.InRange(soaker.VesselVolume, 11.5f, 13f);
        }

        [Fact]
        public void TankAndSplashWrapTheHeldSoaker()
        {
            var soaker = Level.SoakerAt<SuperSoaker>(Vector3.zero);
            var tank = Level.SoakerAt<TankComponent>(new Vector3(6, 0, 6));
            var splash = Level.SoakerAt<SplashComponent>(new Vector3(-6, 0, 6));
            var player = Play();
            // The tank's volume is set before it joins the soaker, so the combined volume can be
            // checked as 100 + 50 = 150.
            tank.TankVolume = 50;
            Run(0.06f);
            Press(KeyCode.Space);

            // PickUp is called on the tank and splash directly while the soaker is held; they act
            // on the held soaker rather than going to a hand.
            tank.PickUp();
            Assert.Equal(150f, tank.GetVolume());
            Assert.Equal(100f + tank.MaxVolumeIncrease, soaker.MaxVolume);
            splash.PickUp();
            // Using the splash part should switch the soaker itself on and off.
            splash.StartUsing();
            Assert.True(soaker.IsToggled);
            splash.StopUsing();
            Assert.False(soaker.IsToggled);
        }

        [Fact]
        public void DroppingTheTankedSoakerAndPickingItUpAgainKeepsItsMaximum()
        {
            var soaker = Level.SoakerAt<SuperSoaker>(Vector3.zero);
            var tank = Level.SoakerAt<TankComponent>(new Vector3(6, 0, 6));
            Play();
            Press(KeyCode.Space);
            tank.PickUp();
            // The player never moves, so the second Space drops the soaker on the spot and the
            // third picks it up again.
            Press(KeyCode.Space);
            Assert.Null(soaker.transform.parent);
            Press(KeyCode.Space);
            Assert.NotNull(soaker.transform.parent);
            Assert.Equal(100f + tank.MaxVolumeIncrease, soaker.MaxVolume);
        }

        [Fact]
        public void TheSunscreenBottleUsedAtAnOccupiedSunbedProtectsItsGuest()
        {
            var bottle = Level.SunscreenBottleAt(Vector3.zero);
            // Sun heat of 3 makes guests heat up, which gives a bare rate to compare the sunscreen
            // against.
            var player = Play(sunHeat: 3f);
            var guest = GuestAt(4, 4);
            var sunbed = Level.SunbedAt(new Vector3(0, 0, 6), 0);
            // The guest is linked to the sunbed through its fields alone; it stands at (4, 4), not
            // on the bed.
            sunbed.Guest = guest;
            sunbed.IsOccupied = true;
            Run(0.06f);
            Press(KeyCode.Space);
            Assert.Same(player.Interactions.LeftHand, bottle.transform.parent);
            // At (0, 0, 5) the player is beside the sunbed at z 6, which becomes the interactable.
            MoveTo(player, new Vector3(0, 0, 5));
            Assert.Same(sunbed, player.Interactions.Interactable);

            guest.HeatController.HeatLevel = 10;
            float heat = guest.HeatController.HeatLevel;
            Run(1f);
            // Heat gained over one second with no protection; for example, 3 here would predict
            // 1.2 with sunscreen.
            float bare = guest.HeatController.HeatLevel - heat;
            // A short press of A uses the bottle on the sunbed's guest.
            Input.SetKey(KeyCode.A, true);
            Run(0.04f);
            Input.SetKey(KeyCode.A, false);
            Assert.True(guest.HasSunscreen);
            Assert.Equal(bottle.Secondsprotected, guest.SecondsSunscreen);
            heat = guest.HeatController.HeatLevel;
            Run(1f);
            Assert.Equal(bare * 0.4f, guest.HeatController.HeatLevel - heat, 2);
            // After Secondsprotected more seconds, the protection has run out.
            Run(bottle.Secondsprotected);
            Assert.False(guest.HasSunscreen);
        }
    }
}
