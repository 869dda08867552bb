/*
 * Guest spawning settings; SceneConfig.Awake copies SpawningEnabled into GuestManager at level
 * load.
 */
using System;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Config
{
    [Serializable]
    public class SpawnerConfig
    {
        public int MaximumAmountOfGuests = 5;
        public float SpawningDelay = 2f;
        public bool SpawningEnabled = true;
    }
}
