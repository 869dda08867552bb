/*
 * Drives the ParticleSystem on the same object for a soaker. The soaker sets HeatDecreaseValue in
 * its Start and calls StartEmitting and StopEmitting; its Update reads IsEmitting to decide
 * whether to drain volume. Particle hits on Guest-tagged objects lower that guest's heat by
 * HeatDecreaseValue per collision event.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Particle
{
    [RequireComponent(typeof(ParticleSystem))]
    public class DefaultSoakerEmission : MonoBehaviour
    {
        private ParticleSystem _particleEffect;
        private List<ParticleCollisionEvent> _particleCollisions;

        public float HeatDecreaseValue { get; set; }
        public bool IsEmitting { get; private set; }

        private void Start()
        {
            _particleEffect = GetComponent<ParticleSystem>();
            if (_particleEffect != null)
            {
                // Chained assignment: turns off playOnAwake and clears IsEmitting in one step.
                _particleEffect.playOnAwake = IsEmitting = false;
                _particleCollisions = new List<ParticleCollisionEvent>();
            }
        }

        /// <summary>
        /// Does not touch IsEmitting, so toggling through here does not start or stop the soaker's
        /// draining.
        /// </summary>
        public void ToggleParticleEmission()
        {
            if (_particleEffect.isPlaying)
                _particleEffect.Stop();
            else if (_particleEffect.isStopped)
                _particleEffect.Play();
        }

        /// <summary>
        /// Unity calls this only when the particle system's collision module sends collision
        /// messages.
        /// </summary>
        private void OnParticleCollision(GameObject other)
        {
            if (other.CompareTag("Guest"))
            {
                var guest = other.GetComponent<Guest.Guest>();
                if (guest != null)
                {
                    // The value is the count of collision events with this object, e.g. 3 events
                    // at 0.4 remove 1.2 heat.
                    var collisionModule = _particleEffect.GetCollisionEvents(other, _particleCollisions);
                    guest.GuestInteractionHandler.DecreaseHeatByValue(HeatDecreaseValue * collisionModule);
                }
            }
        }

        public void StartEmitting()
        {
            _particleEffect.Play();
            IsEmitting = true;
        }

        public void StopEmitting()
        {
            _particleEffect.Stop();
            IsEmitting = false;
        }
    }
}
