/*
 * Drives the extinguisher's particle system and applies its hits to guests. Emission starts
 * stopped; StartEmitting and StopEmitting play or stop it and keep IsEmitting in step. Every
 * particle collision with a guest lowers that guest's heat by HeatDecreaseValue, which the owning
 * Extinguisher supplies.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Extinguisher
{
    /// <summary>
    /// Particle Emission for the Extinguisher.
    /// </summary>
    [RequireComponent(typeof(ParticleSystem))]
    public class ExtinguishParticleEmission : MonoBehaviour
    {
        private ParticleSystem _particleEffect;

        public float HeatDecreaseValue { get; set; }

        private List<ParticleCollisionEvent> _particleCollisions;

        public bool IsEmitting { get; private set; }

        private void Awake()
        {
            _particleEffect = GetComponent<ParticleSystem>();
            if (_particleEffect != null)
            {
                // Emission stays off until StartEmitting is called.
                _particleEffect.playOnAwake = IsEmitting = false;

                _particleCollisions = new List<ParticleCollisionEvent>();
            }
        }

        /// <summary>
        /// Unlike StartEmitting and StopEmitting, this leaves IsEmitting unchanged, and
        /// Extinguisher reads IsEmitting to drain its volume.
        /// </summary>
        public void ToggleParticleEmission()
        {
            if (_particleEffect.isPlaying)
            {
                _particleEffect.Stop();
            }
            else if (_particleEffect.isStopped)
            {
                _particleEffect.Play();
            }
        }

        /// <summary>
        /// Reduce the temperature by the specific value for the specific
        /// guest, if it get's hit.
        /// </summary>
        /// <param name="other"></param>
        private void OnParticleCollision(GameObject other)
        {
            if (other.CompareTag("Guest"))
            {
                Guest.Guest guest = other.GetComponent<Guest.Guest>();

                if (guest != null)
                {
                    // Each collision event counts as one heat reduction, so three particles
                    // hitting with HeatDecreaseValue 0.1 lower heat by 0.3 in total.
                    int numCollisionEvents = ParticlePhysicsExtensions.GetCollisionEvents(_particleEffect, other, _particleCollisions);
                    
                    for (int i = 0; i < numCollisionEvents; i++)
                    { 
                        guest.GuestInteractionHandler.DecreaseHeatByValue(HeatDecreaseValue);
                    }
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
