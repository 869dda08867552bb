/*
 * A held spray item whose volume drains while it emits. Picking it up parents it to the right
 * hand. Use toggles between StartUsing and StopUsing, which drive the ExtinguishParticleEmission
 * found on the NozzleGrip child. Update lowers VesselVolume on every frame the particles are
 * emitting and marks the item empty and stops it once the volume reaches zero. Once the item is
 * empty and no longer held, Update starts a coroutine that destroys it after DestroyAfter seconds.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Extinguisher
{
    /// <summary>
    /// FireExtinquisise or waterpistol.
    /// </summary>
    public class Extinguisher : AbstractPickupable
    {
        /// <summary>
        /// Copied into the emission component in Start, so changing it afterwards does not affect
        /// hits.
        /// </summary>
        public float HeatDecreaseValue = 0.1f;

        public float VesselVolume = 100;

        /// <summary>
        /// Subtracted once per frame while emitting and not scaled by frame time: a volume of 100
        /// at 0.1 lasts 1000 emitting frames.
        /// </summary>
        public float VolumeDecreaseValue = 0.1f;

        public float DestroyAfter = 5f;
        
        private bool _isEmpty;
        private bool _isGoingToDestroy;

        private ExtinguishParticleEmission _particleEffect;

        protected override void Start()
        {
            if (AttachedToPlayerOffset == Vector3.zero)
            {
                AttachedToPlayerOffset = new Vector3(0.1f, -0.12f, -0.097f);
            }
			
            if (AttachedToPlayerRotation == Vector3.zero)
            {
                AttachedToPlayerRotation = new Vector3(6.991f, 84.983f, 71.53f);
            }
            
            // The emission component is looked up and configured before base.Start runs.
            Transform nozzleTransform = transform.Find("NozzleGrip");
            if (nozzleTransform != null)
            {
                _particleEffect = nozzleTransform.GetComponent<ExtinguishParticleEmission>();

                if (_particleEffect == null)
                {
                    Log.Warn(Log.Regards.Design, "ExtinguishParticleEmission was not found");
                }
                else
                {
                    _particleEffect.HeatDecreaseValue = HeatDecreaseValue;
                }
            }
            
            base.Start();
        }

        public override void PickUp()
        {
            Player.Player player = MonoSingleton<GameManager>.Instance.Player;

            if (player == null)
            {
                return;
            }

            if (player.Interactions == null || player.Interactions.RightHand == null)
            {
                return;
            }

            // Parented before base.PickUp, which looks up the AudioSource on the new parent.
            transform.SetParent(player.Interactions.RightHand);
            transform.localEulerAngles = AttachedToPlayerRotation;
            transform.localPosition = AttachedToPlayerOffset;

            base.PickUp();
        }

        public override void Drop()
        {
            if (_particleEffect != null)
            {
                _particleEffect.StopEmitting();
            }
			
            base.Drop();

            // Checked after base.Drop, so an exhausted extinguisher cannot be picked up again
            // while Update schedules its removal.
            if (VesselVolume <= 0)
            {
                CanBePickedUp = false;
            }
        }

        /// <summary>
        /// Start the particle emission
        /// </summary>
        public override void StartUsing()
        {
            // An empty extinguisher cannot be started, so IsToggled stays false.
            if (!_isEmpty)
            {
                base.StartUsing();
                _particleEffect.StartEmitting();
            }
        }

        /// <summary>
        /// Stop the particle emission
        /// </summary>
        public override void StopUsing()
        {
            base.StopUsing();
            _particleEffect.StopEmitting();
        }

        /// <summary>
        /// Toggle particle emission
        /// </summary>
        public override void Use()
        {
            // IsToggled holds the on/off state that each Use flips.
            if (IsToggled)
            {
                StopUsing();
            }
            else
            {
                StartUsing();
            }
        }

        /// <summary>
        /// If fire exstinguisher is empty, handle self destruction,
        /// if we are using it, reduce the volume
        /// </summary>
        private void Update()
        {
            if (MonoSingleton<GameManager>.Instance.Paused)
            {
                return;
            }
            
            // Keeps the coroutine from being started again on every frame while the destruction
            // delay runs.
            if (_isGoingToDestroy)
            {
                return;
            }
			
            // Only an empty item that has been dropped is destroyed; while it is held, it stays.
            if (_isEmpty && !IsPickedUp)
            {
                StartCoroutine(HandleDestruction());
                return;
            }
			
            // Volume can end slightly below zero, because it is checked before the subtraction:
            // 0.05 left becomes -0.05, and that is caught on the next frame.
            if (VesselVolume <= 0 && !_isEmpty)
            {
                _isEmpty = true;
                
                StopUsing();
            }
            else if (_particleEffect.IsEmitting && !_isEmpty)
            {
                VesselVolume -= VolumeDecreaseValue;
            }
        }

        public override float GetVolume()
        {
            return VesselVolume;
        }

        private IEnumerator HandleDestruction()
        {
            _isGoingToDestroy = true;

            yield return new WaitForSeconds(DestroyAfter);
            
            Destroy(gameObject);
        }
		
        public override PickupableType GetPickupableType()
        {
            return PickupableType.FireExtinghuiser;
        }
        
        public override bool CanBeUsed()
        {
            return !_isEmpty;
        }
    }
}
