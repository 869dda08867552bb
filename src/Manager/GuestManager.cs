using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    /// <summary>
    /// Spawns the level's guests from the GuestFactory at the registered spawn points, every
    /// SpawningDelay seconds of game time up to MaximumAmountOfGuests, and keeps the guest
    /// counters.
    /// </summary>
    public class GuestManager : MonoSingleton<GuestManager>
    {
        public GuestFactory GuestFactory;

        public int BurnedGuestCounter { get; set; }

        /// <summary>
        /// Set from the SpawnerConfig by SceneConfig.Awake; off again once the day ends.
        /// </summary>
        public bool SpawningEnabled { get; set; }

        private readonly List<Transform> _spawnPoints = new List<Transform>();
        private readonly List<Guest.Guest> _guests = new List<Guest.Guest>();
        private float _secondsSinceSpawn;

        private GuestManager()
        {
        }

        private void Start()
        {
            MonoSingleton<GameTimeEventManager>.Instance.DayEndedEvent += () => SpawningEnabled = false;
        }

        private void Update()
        {
            // SpawningEnabled is tested first: it is only set once a level's SceneConfig is there.
            if (!SpawningEnabled || MonoSingleton<GameManager>.Instance.Paused)
            {
                return;
            }

            var spawner = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.SpawnerConfig;
            if (_guests.Count >= spawner.MaximumAmountOfGuests)
            {
                return;
            }

            // Game time: Time.deltaTime is scaled, so nothing accumulates while timeScale is 0.
            _secondsSinceSpawn += Time.deltaTime;
            if (_secondsSinceSpawn >= spawner.SpawningDelay)
            {
                _secondsSinceSpawn = 0f;
                Spawn();
            }
        }

        private void Spawn()
        {
            if (GuestFactory == null || _spawnPoints.Count == 0)
            {
                Log.Warn(Log.Regards.Design, "The GuestManager needs a GuestFactory and spawn points to spawn guests");
                SpawningEnabled = false;
                return;
            }

            var produced = GuestFactory.Produce();
            if (produced == null)
            {
                return;
            }

            var spawnPoint = _spawnPoints[Random.Range(0, _spawnPoints.Count)];
            produced.transform.position = spawnPoint.position;
            produced.transform.rotation = spawnPoint.rotation;
            _guests.Add(produced.GetComponent<Guest.Guest>());
            // The factory leaves the guest inactive; activating it here runs its Start.
            produced.SetActive(true);
            Log.Info(Log.Regards.Development, "{0} spawned at {1}", produced.name, spawnPoint.position);
        }

        public void BurnedToDeath(Guest.Guest guest)
        {
            BurnedGuestCounter--;
            _guests.Remove(guest);
        }

        public void AddSpawnPoint(Transform spawnPoint)
        {
            _spawnPoints.Add(spawnPoint);
        }

        public void ResetCounters()
        {
            BurnedGuestCounter = 0;
        }
    }
}
