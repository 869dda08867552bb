/*
 * Checks guest heat, fire, water and shade, and how the player deals with pools and parasols, each
 * test in a freshly built level. The constructor sets up an ash prefab, five seconds for fire to
 * kill, a sunblock of 60 and an idle time of up to 60 s, then adds the sun and a ground box.
 * NewGuest places a guest straight into IdleState inside the park. NewPlayer adds a tagged main
 * camera carrying a CountdownTimer and a tagged player. Tint reads the colour of the first
 * material of the guest's first MeshRenderer.
 */
using System.Collections.Generic;
using com.cyvitro.lifeguard.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.UI.Hud;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Xunit;

namespace Scripts.Tests
{
    public class HeatTests : World
    {
        private readonly SceneConfig _config;
        private readonly TemperatureConfig _heat;

        public HeatTests()
        {
            _config = Level.Scene(c =>
            {
                c.GuestConfig.TemperatureConfig.AshPrefab = Level.AshPrefab();
                // Five seconds of burning kill a guest, and the ash test counts on this.
                c.GuestConfig.TemperatureConfig.SecondsTillFireKills = 5;
                c.GuestConfig.States.PrecentageSunBlock = 60;
                // An idle time of up to 60 s keeps the forced IdleState in place through these
                // short tests.
                c.GuestConfig.States.MaxTimeIdle = 60;
            });
            _heat = _config.GuestConfig.TemperatureConfig;
            Level.Sun();
            // The box has its centre half a unit below the origin and is one unit thick, so it
            // fills y from -1 to 0 and its top is level with where the guests stand.
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.center = new Vector3(0, -0.5f, 0);
            ground.size = new Vector3(100, 1, 100);
        }

        /// <summary>
        /// A guest idling in the park, on the Guest layer as EnterParkState leaves it. It starts in a
        /// paused frame, so that it has its state before its first Update.
        /// </summary>
        private static Guest NewGuest(Vector3 position)
        {
            var go = (GameObject)Object.Instantiate(Level.GuestPrefab(), position, Quaternion.identity);
            go.layer = LayerMask.NameToLayer("Guest");
            var guest = go.GetComponent<Guest>();
            MonoSingleton<GameManager>.Instance.Paused = true;
            Engine.Step(0.02f);
            MonoSingleton<GameManager>.Instance.Paused = false;
            // The guest is marked as in the park and forced into idle, skipping the gate and the
            // entering.
            guest.IsInPark = true;
            guest.StateController.OverrideCurrentState(new IdleState());
            return guest;
        }

        private static Player NewPlayer(Vector3 position)
        {
            // The MainCamera tag lets Camera.main find this camera.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().gameObject.AddComponent<CountdownTimer>();
            var player = new GameObject("Player") { tag = "Player" };
            player.transform.position = position;
            return player.AddComponent<Player>();
        }

        /// <summary>
        /// This is the colour of material 0 on the first MeshRenderer in the guest's hierarchy, the
        /// one the heat tint is checked on.
        /// </summary>
        private static Color Tint(Guest guest) => guest.GetComponentsInChildren<MeshRenderer>()[0].materials[0].color;

        [Fact]
        public void AGuestHeatsInTheSunLessWithSunscreenAndCoolsInTheShade()
        {
            var guest = NewGuest(Vector3.zero);
            var heat = guest.HeatController.HeatLevel;
            Run(1f);
            // One second in the sun adds 50 * 0.1 * HeatIncreaseSpeed, which is 5 with a speed of
            // 1.
            Assert.Equal(heat + 50 * 0.1f * _heat.HeatIncreaseSpeed, guest.HeatController.HeatLevel, 3);
            // Below heat 50, the tint runs linearly from CoolColor to MiddleColor. For example,
            // CoolColor.r 0.2 and MiddleColor.r 0.6 at heat 25 give 0.2 + 0.4 / 50 * 25 = 0.4.
            var middle = _heat.CoolColor.r + (_heat.MiddleColor.r - _heat.CoolColor.r) / 50 * guest.HeatController.HeatLevel;
            Assert.Equal(middle, Tint(guest).r, 3);

            // Sunscreen of 60 cuts the rise to 0.4 of the bare rate, so 5 becomes 2 with a speed
            // of 1. It shows as alpha 0.95 on the second material.
            guest.GuestInteractionHandler.ApplySunscreen(60, 20);
            heat = guest.HeatController.HeatLevel;
            Run(1f);
            Assert.Equal(heat + 50 * 0.1f * _heat.HeatIncreaseSpeed * 0.4f, guest.HeatController.HeatLevel, 3);
            var sunscreen = guest.GetComponentsInChildren<MeshRenderer>()[0].materials[1];
            Assert.Equal(0.95f, sunscreen.color.a, 2);

            // A roof 4 units up shades the guest, and 0.2 s under it takes heat from 75 to 70, a
            // fall of 25 per second.
            Level.Roof(new Vector3(-1, 4, -1.5f), new Vector3(6, 0.2f, 6));
            guest.HeatController.HeatLevel = 75;
            Run(0.2f);
            Assert.Equal(70, guest.HeatController.HeatLevel, 3);
            // Above heat 50, the tint runs from MiddleColor to WarmColor, and heat 70 lies 20 past
            // 50.
            var warm = _heat.MiddleColor.g + (_heat.WarmColor.g - _heat.MiddleColor.g) / 50 * 20;
            Assert.Equal(warm, Tint(guest).g, 3);
        }

        [Fact]
        public void AGuestAtFullHeatBurnsSmokesAndTurnsToAshSettingItsNeighbourOnFire()
        {
            var guest = NewGuest(Vector3.zero);
            var neighbour = NewGuest(new Vector3(1.5f, 0, 0));
            var body = guest.gameObject;
            int caught = 0, burned = 0, onFire = 0;
            var events = MonoSingleton<GuestEventManager>.Instance;
            events.GuestCaughtFire += g => caught++;
            events.GuestBurnedToCrispEvent += g => burned++;
            events.GuestGetsSatisfiedEvent += (g, s) => onFire += g == guest && s == _config.GuestConfig.Satisfaction.OnFire ? 1 : 0;

            // Within two frames both the guest and its neighbour 1.5 units away are burning.
            // GuestCaughtFire is counted once, while BurnedGuestCounter holds 2.
            guest.HeatController.HeatLevel = 100;
            Run(0.04f);
            Assert.True(guest.IsOnFire);
            Assert.True(neighbour.IsOnFire);
            Assert.Equal(1, caught);
            Assert.Equal(2, MonoSingleton<GuestManager>.Instance.BurnedGuestCounter);
            Assert.True(guest.FireParticleSystem.isPlaying);
            var movement = _config.GuestConfig.MovementConfig;
            // A burning guest moves at GuestSpeed times BurningGuestSpeedMultiplier.
            Assert.Equal(movement.GuestSpeed * movement.BurningGuestSpeedMultiplier, guest.Agent.speed);

            // At about 2 s light smoke plays but heavy smoke does not, and by about 4.1 s heavy
            // smoke has started.
            Run(2f);
            Assert.True(guest.SmokeLightParticleSystem.isPlaying);
            Assert.False(guest.SmokeHeavyParticleSystem.isPlaying);
            Run(2.1f);
            Assert.True(guest.SmokeHeavyParticleSystem.isPlaying);
            // So far the OnFire satisfaction has come three times, at 0, 2 and 4 s, and nobody has
            // burned yet.
            Assert.Equal(3, onFire);
            Assert.Equal(0, burned);

            // At about 5.1 s, past the five seconds set for fire to kill, both guests have burned.
            // The Guest reference now compares equal to null and the collider is gone. One
            // Ash(Clone) child stays on the kept GameObject, and the burned counter is back to 0.
            Run(1f);
            Assert.Equal(2, burned);
            Assert.True(guest == null);
            Assert.Null(body.GetComponent<Collider>());
            Assert.Equal("Ash(Clone)", body.transform.GetChild(0).name);
            Assert.Equal(1, body.transform.childCount);
            Assert.Equal(0, MonoSingleton<GuestManager>.Instance.BurnedGuestCounter);
        }

        [Fact]
        public void AGuestPutOutAndAlightAgainWithinTwoSecondsIsPenalisedOnlyEveryTwoSeconds()
        {
            var guest = NewGuest(Vector3.zero);
            var onFire = 0;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsSatisfiedEvent += (g, s) => onFire += s == _config.GuestConfig.Satisfaction.OnFire ? 1 : 0;
            guest.HeatController.HeatLevel = 100;
            Run(1f);
            // The extinguisher puts the guest out after 1 s of burning, and the heat set to 100
            // again 0.2 s later lights it anew at 1.2 s.
            guest.HeatController.HitByExtinguisher(10);
            Run(0.2f);
            guest.HeatController.HeatLevel = 100;
            Run(3f);
            Assert.True(guest.IsOnFire);
            // Each catching fire and then every 2 seconds from the first: at 0, 1.2, 2 and 4.
            Assert.Equal(4, onFire);
        }

        [Fact]
        public void FireSpreadsOnlyWithinTransmitFireRangeAndNotIntoWater()
        {
            // With a range of 1.4, the guest 1.5 units away is out of reach. The one 1.2 units
            // away is in reach but in the water, so neither of them catches fire.
            _heat.TransmitFireRange = 1.4f;
            var burning = NewGuest(Vector3.zero);
            var away = NewGuest(new Vector3(1.5f, 0, 0));
            var swimming = NewGuest(new Vector3(0, 0, 1.2f));
            swimming.IsInWater = true;
            burning.HeatController.HeatLevel = 100;
            Run(0.1f);
            Assert.True(burning.IsOnFire);
            Assert.False(away.IsOnFire);
            Assert.False(swimming.IsOnFire);
        }

        [Fact]
        public void ANeighbourThatCatchesFireAndGoesOutInRangeIsCountedWhileItBurns()
        {
            _heat.TransmitFireRange = 1.4f;
            var guest = NewGuest(Vector3.zero);
            var neighbour = NewGuest(new Vector3(1.5f, 0, 0));
            Run(0.04f);
            neighbour.HeatController.HeatLevel = 100;
            Run(0.04f);
            Assert.True(neighbour.IsOnFire);
            // The guest counts its burning neighbour while it is in range. Putting the neighbour
            // out drops the count to 0 at once, without another frame.
            Assert.True(guest.BurningGuestsInRange > 0);
            neighbour.HeatController.HitByExtinguisher(10);
            Assert.Equal(0, guest.BurningGuestsInRange);
        }

        [Fact]
        public void WaterPutsAGuestOutCoolsItAndDrawsItTowardAHotPool()
        {
            // The pool water sits 10 units along x and is 6 wide, so a guest at the origin is
            // outside it.
            var pool = Level.PoolWater(new Vector3(10, 0, 0), new Vector3(6, 2, 6));
            var entered = new List<Pool>();
            var left = new List<Pool>();
            MonoSingleton<GuestEventManager>.Instance.GuestEnteredPoolEvent += (p, g) => entered.Add(p);
            MonoSingleton<GuestEventManager>.Instance.GuestsLeftPoolEvent += (p, g) => left.Add(p);
            var guest = NewGuest(Vector3.zero);
            guest.HeatController.HeatLevel = 100;
            // The guest is set on fire first, so the test can show that the water puts it out.
            Engine.Step(0.02f);
            Assert.True(guest.IsOnFire);

            guest.transform.position = pool.transform.position;
            // Three frames after the move into the pool, the entry is registered once, the fire is
            // out, and CurrentPool points at this pool.
            Run(0.06f);
            Assert.Same(pool, Assert.Single(entered));
            Assert.True(guest.IsInWater);
            Assert.False(guest.IsOnFire);
            Assert.Same(pool, guest.HeatController.CurrentPool);
            var heat = guest.HeatController.HeatLevel;
            Engine.Step(0.02f);
            // In the water, heat falls by 0.1 * HeatDecreaseSpeedPool per 0.02 s frame.
            Assert.Equal(heat - 0.1f * _heat.HeatDecreaseSpeedPool, guest.HeatController.HeatLevel, 3);

            // A pool halfway between its cooling and heating points leaves the guest's heat
            // unchanged.
            pool.Heatlevel = (pool.PoolCoolingPoint + pool.PoolHeatinPoint) / 2;
            heat = guest.HeatController.HeatLevel;
            Engine.Step(0.02f);
            Assert.Equal(heat, guest.HeatController.HeatLevel);
            // A pool at 80 warms a guest at 40 up to 44 in one frame.
            pool.Heatlevel = 80;
            guest.HeatController.HeatLevel = 40;
            Engine.Step(0.02f);
            Assert.Equal(44, guest.HeatController.HeatLevel, 2);

            // Back out of the water, the leave event fires once and the pool reference clears.
            guest.transform.position = Vector3.zero;
            Run(0.06f);
            Assert.Same(pool, Assert.Single(left));
            Assert.False(guest.IsInWater);
            Assert.Null(guest.HeatController.CurrentPool);
        }

        [Fact]
        public void ThePlayerSwimsInAPoolThatWarmsUpAndTakesTheColdItIsGiven()
        {
            var pool = Level.PoolWater(new Vector3(20, 0, 0), new Vector3(10, 2, 10));
            var reported = new List<float>();
            MonoSingleton<InteractableEventManager>.Instance.PoolTemperatureChangedEvent += reported.Add;
            Pool entered = null, left = null;
            MonoSingleton<PlayerEventManager>.Instance.PlayerEnteredPoolEvent += (p, water) => entered = water;
            MonoSingleton<PlayerEventManager>.Instance.PlayerExitedPoolEvent += (p, water) => left = water;
            var player = NewPlayer(Vector3.zero);
            var start = pool.Heatlevel;

            Run(1f);
            // Left alone, the pool warms by HeatIncreaseSpeed per second, and each new value is
            // reported through PoolTemperatureChangedEvent.
            Assert.Equal(start + pool.HeatIncreaseSpeed, pool.Heatlevel, 2);
            Assert.Equal(pool.Heatlevel, reported[reported.Count - 1]);
            // Interact runs the given cooling action, and the lowered value is reported at once.
            pool.Interact(() => pool.Heatlevel -= 10);
            Assert.Equal(start + pool.HeatIncreaseSpeed - 10, reported[reported.Count - 1], 2);
            // A heat set to 150 is reported as 100, the top of its range.
            pool.Heatlevel = 150;
            Assert.Equal(100, reported[reported.Count - 1]);
            reported.Clear();
            // At the top, the pool neither warms further nor reports anything.
            Run(0.1f);
            Assert.Equal(100, pool.Heatlevel);
            Assert.Empty(reported);

            // The player's move into the water is picked up within three frames, as it is for
            // guests.
            player.transform.position = pool.transform.position;
            Run(0.06f);
            Assert.True(player.Interactions.PlayerIsInPool);
            Assert.Same(pool, player.Interactions.CurrentPool);
            Assert.Same(pool, entered);

            player.transform.position = Vector3.zero;
            Run(0.06f);
            Assert.False(player.Interactions.PlayerIsInPool);
            Assert.Null(player.Interactions.CurrentPool);
            Assert.Same(pool, left);
        }

        [Fact]
        public void ThePlayerOpensAParasolThatTheGuestStandingUpFromItsSunbedClosesOnceOpened()
        {
            var sunbed = Level.SunbedAt(new Vector3(0, 0, 5), 0);
            var parasol = Level.ParasolOver(sunbed);
            var player = NewPlayer(new Vector3(0, 0, -10));
            sunbed.Guest = NewGuest(Vector3.zero);
            sunbed.IsOccupied = true;
            AbstractInteractable used = null;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent += (p, i) => used = i;
            Guest closer = null;
            MonoSingleton<GuestEventManager>.Instance.GuestClosesParasolEvent += (g, p) => closer = p == parasol ? g : null;

            // The test first waits out InteractionWaitTime before using the parasol.
            Run(parasol.InteractionWaitTime + 0.1f);
            player.Interactions.Interactable = parasol;
            // Using the parasol puts it into Hiding and reports the use, and a CloseParasol from
            // the sunbed in this state leaves it as it is.
            player.Interactions.Interact();
            Assert.Equal(Parasol.ParasolState.Hiding, parasol.CurrentState);
            Assert.Same(parasol, used);
            sunbed.CloseParasol();
            Assert.Equal(Parasol.ParasolState.Hiding, parasol.CurrentState);

            // After another wait the parasol is Opened, and a second interaction does not change
            // it.
            Run(parasol.InteractionWaitTime + 0.1f);
            Assert.Equal(Parasol.ParasolState.Opened, parasol.CurrentState);
            player.Interactions.Interact();
            Assert.Equal(Parasol.ParasolState.Opened, parasol.CurrentState);
            Assert.Null(closer);

            // Only from Opened does the sunbed's CloseParasol close it, and the close is credited
            // to the sunbed's guest.
            sunbed.CloseParasol();
            Assert.Equal(Parasol.ParasolState.Closed, parasol.CurrentState);
            Assert.Same(sunbed.Guest, closer);
        }

        [Fact]
        public void AChairOrAnInteractableOverAGuestGivesNoShade()
        {
            var guest = NewGuest(Vector3.zero);
            var roof = Level.Roof(new Vector3(-1, 4, -1.5f), new Vector3(6, 0.2f, 6));
            // The same roof that gives shade in the sunscreen test gives none when it is tagged
            // Chair or sits on the Interactable layer, so the heat keeps rising.
            roof.tag = "Chair";
            var heat = guest.HeatController.HeatLevel;
            Run(0.2f);
            Assert.True(guest.HeatController.HeatLevel > heat);
            roof.tag = "Untagged";
            roof.layer = LayerMask.NameToLayer("Interactable");
            heat = guest.HeatController.HeatLevel;
            Run(0.2f);
            Assert.True(guest.HeatController.HeatLevel > heat);
        }
    }
}
