using com.cyvitro.lifeguard.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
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
        private static Player NewPlayer(Vector3 position)
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().gameObject.AddComponent<CountdownTimer>();
            var player = new GameObject("Player") { tag = "Player" };
            player.transform.position = position;
            return player.AddComponent<Player>();
        }

        [Fact]
        public void ThePlayerSwimsInThePoolWhoseWaterWarmsUp()
        {
            Level.Scene(c => { });
            var pool = Level.PoolWater(new Vector3(20, 0, 0), new Vector3(10, 2, 10));
            float reported = -1;
            MonoSingleton<InteractableEventManager>.Instance.PoolTemperatureChangedEvent += t => reported = t;
            Pool entered = null, left = null;
            MonoSingleton<PlayerEventManager>.Instance.PlayerEnteredPoolEvent += (p, water) => entered = water;
            MonoSingleton<PlayerEventManager>.Instance.PlayerExitedPoolEvent += (p, water) => left = water;
            var player = NewPlayer(Vector3.zero);
            var start = pool.Heatlevel;

            Run(1f);
            Assert.Equal(start + pool.HeatIncreaseSpeed, pool.Heatlevel, 2);
            Assert.Equal(pool.Heatlevel, reported);
            Assert.False(player.Interactions.PlayerIsInPool);

            player.transform.position = new Vector3(20, 0.5f, 0);
            Run(0.1f);
            Assert.True(player.Interactions.PlayerIsInPool);
            Assert.Same(pool, player.Interactions.CurrentPool);
            Assert.Same(pool, entered);

            player.transform.position = Vector3.zero;
            Run(0.1f);
            Assert.False(player.Interactions.PlayerIsInPool);
            Assert.Null(player.Interactions.CurrentPool);
            Assert.Same(pool, left);
        }
    }
}
