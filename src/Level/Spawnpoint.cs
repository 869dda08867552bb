/*
 * Registers this object's transform with the guest manager as a spawn point during Awake, before
 * the scene's Start methods run.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level
{
    public class Spawnpoint : MonoBehaviour
    {
        // Use this for initialization
        private void Awake()
        {
            MonoSingleton<GuestManager>.Instance.AddSpawnPoint(transform);
        }
    }
}
