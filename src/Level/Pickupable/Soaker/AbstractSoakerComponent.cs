/*
 * Base behaviour for water soakers: a vessel volume drains each unpaused frame while the child
 * particle emitter sprays, and refills while the player stands in a pool. Start finds the emitter
 * on the first child, copies HeatDecreaseValue into it and subscribes to the player-entered-pool
 * event, whose handler starts the Refill coroutine. Update flips IsEmpty and stops use when the
 * vessel runs dry. Use toggles between StartUsing and StopUsing, which subclasses supply with the
 * actual spraying.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Particle;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker
{
    public abstract class AbstractSoakerComponent : AbstractPickupable
    {
        protected bool IsEmpty;
        protected float StartTime;
        protected DefaultSoakerEmission ParticleEffect;

        /// <summary>
        /// Copied into the emitter once in Start, so changing it afterwards does not change the
        /// heat removed per collision.
        /// </summary>
        public float HeatDecreaseValue = 0.4f;
        public float VesselVolume = 100f;
        public float MaxVolume = 100f;
        /// <summary>
        /// Volume changes are per frame, not per second: at 0.07 a full 100 vessel lasts about 1429
        /// emitting frames, and at 0.2 an empty one refills in 500 frames.
        /// </summary>
        public float VolumeDecreaseValue = 0.07f;
        public float VolumeIncreaseValue = 0.2f;

        protected override void Start()
        {
            // A zero offset or rotation counts as unset and is replaced by these hand-pose
            // defaults.
            if (AttachedToPlayerOffset == Vector3.zero)
                AttachedToPlayerOffset = new Vector3(0.199f, 0.049f, 0.219f);
            if (AttachedToPlayerRotation == Vector3.zero)
                AttachedToPlayerRotation = new Vector3(69.139f, -22.109f, -13.918f);

            var child = transform.GetChild(0);
            if (child == null)
                Log.Error(Log.Regards.Design, "Soaker component has no child transform");
            else
            {
                ParticleEffect = child.GetComponent<DefaultSoakerEmission>();
                if (ParticleEffect == null)
                    Log.Error(Log.Regards.Design,
                        "Soaker has multiple transforms or is missing ParticleSystem in his child.");
                else
                    ParticleEffect.HeatDecreaseValue = HeatDecreaseValue;
            }
            // Only a warning: the first draining frame clamps the volume down, e.g. 120 with a
            // maximum of 100 becomes 100.
            if (MaxVolume < VesselVolume)
                Log.Warn(Log.Regards.Development, "Maxumim volume is lower than current volume.");

            MonoSingleton<PlayerEventManager>.Instance.PlayerEnteredPoolEvent += OnPlayerEnteredPoolEvent;

            base.Start();
        }

        private void OnPlayerEnteredPoolEvent(Player.Player player, Interactable.Pool.Pool pool)
        {
            StartCoroutine(Refill());
        }

        public override void PickUp()
        {
            var player = MonoSingleton<GameManager>.Instance.Player;
            if (player == null)
            {
                return;
            }
            if (player.Interactions == null || player.Interactions.RightHand == null)
            {
                return;
            }
            
            transform.SetParent(player.Interactions.RightHand);
            transform.localEulerAngles = AttachedToPlayerRotation;
            transform.localPosition = AttachedToPlayerOffset;
            base.PickUp();
        }

        public override void Use()
        {
            // When off, the soaker may start even while empty if the player is in the pool, so a
            // refilling soaker can be toggled on.
            if (IsToggled)
                StopUsing();
            else if (!IsEmpty || MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool)
                StartUsing();
        }

        private void Update()
        {
            if (MonoSingleton<GameManager>.Instance.Paused)
                return;
            
            // The !IsEmpty guard makes StopUsing run once, on the frame the vessel runs dry.
            if (VesselVolume <= 0 && !IsEmpty)
            {
                IsEmpty = true;
                StopUsing();
            }

            // On the frame a refill clears IsEmpty nothing drains; draining resumes the next
            // frame.
            if (VesselVolume > 0 && IsEmpty)
                IsEmpty = false;
            else if (ParticleEffect.IsEmitting && !IsEmpty)
                VesselVolume = Mathf.Clamp(VesselVolume - VolumeDecreaseValue, 0f, MaxVolume);
        }

        public override float GetVolume()
        {
            return VesselVolume;
        }

        public override PickupableType GetPickupableType()
        {
            return PickupableType.SuperSoaker;
        }

        public override bool CanBeUsed()
        {
            return VesselVolume > 0 && !IsEmpty;
        }

        /// <summary>
        /// Runs until the player leaves the pool or MaxVolume is reached; the clamp keeps the last
        /// step from overshooting.
        /// </summary>
        private IEnumerator Refill()
        {
            while (MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool && VesselVolume < MaxVolume)
            {
                VesselVolume = Mathf.Clamp(VesselVolume + VolumeIncreaseValue, 0f, MaxVolume);
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
