using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    // TODO(issue 3): placeholder, spawning and the guest counters are written for real there.
    public class GuestManager : MonoSingleton<GuestManager>
    {
        public GuestFactory GuestFactory;

        public int BurnedGuestCounter { get; set; }

        public bool SpawningEnabled { get; set; }

        public void BurnedToDeath(Guest.Guest guest)
        {
        }

        public void AddSpawnPoint(Transform spawnPoint)
        {
        }

        public void ResetCounters()
        {
            BurnedGuestCounter = 0;
        }
    }
}
