/*
 * The soaker that actually sprays.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker
{
    public class SuperSoaker : AbstractSoakerComponent
    {
        public override void StartUsing()
        {
            // Inside the pool the soaker is switched on without spraying, even when empty.
            // Outside, it needs water; spraying starts and StartTime records when.
            if (MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool || !IsEmpty)
            {
                base.StartUsing();
                if (!MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool)
                {
                    ParticleEffect.StartEmitting();
                    StartTime = Time.time;
                }
            }
        }

        public override void StopUsing()
        {
            base.StopUsing();
            // Emission is stopped on every StopUsing, whether or not it was started.
            ParticleEffect.StopEmitting();
        }
    }
}
