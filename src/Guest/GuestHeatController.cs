/*
 * Tracks one guest's heat each frame and turns it into fire, smoke, death and satisfaction events.
 * When the game is not paused, Update adjusts heat from shade, pool water, sun, sunscreen and
 * nearby burning guests. It then sets or clears the fire state and checks how long the guest has
 * burned. Crossing heat thresholds starts coroutines on the guest that report satisfaction through
 * GuestEventManager; flags make each run once per crossing. HitByExtinguisher is the outside entry
 * point for cooling and puts out a burning guest.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    public class GuestHeatController
    {
        private readonly Guest _guest;
        /// <summary>
        /// These flags stop each satisfaction coroutine from starting again every frame while heat
        /// stays above its threshold, or while the guest burns. The coroutine clears its flag once
        /// heat drops back below, or the fire is out.
        /// </summary>
        private bool _alreadyToHot = false;
        private bool _alreadyHotterThan = false;
        private bool _alreadyOnFire = false;

        public GuestHeatController(Guest guest) => _guest = guest;

        public float HeatLevel { get; set; }
        public float TimeStartOnFire { get; set; }
        public Pool CurrentPool { get; set; }

        public void Update()
        {
            if (MonoSingleton<GameManager>.Instance.Paused)
                return;

            UpdateHeatLevel();
            UpdateOnFire();

            // Smoke and death times are fractions of SecondsTillFireKills after TimeStartOnFire.
            // With 10 seconds and HeavySmokeStart 0.8, heavy smoke plays after 8 s and the guest
            // burns to death after 10 s. Heavy smoke is checked first, so once it holds the light
            // smoke branch is skipped.
            var timeBurnToDeath = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig
                .SecondsTillFireKills;
            if (_guest.IsOnFire && TimeStartOnFire + timeBurnToDeath < Time.time)
            {
                _guest.BurnToCrisp();
            }
            else if (_guest.IsOnFire)
            {
                if (TimeStartOnFire + timeBurnToDeath *
                    MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig
                        .HeavySmokeStart < Time.time)
                    _guest.SmokeHeavyParticleSystem.Play();
                else if (TimeStartOnFire + timeBurnToDeath * MonoSingleton<SceneManager>.Instance.CurrentSceneInfo
                             .GuestConfig.TemperatureConfig.SmokeStart < Time.time)
                    _guest.SmokeLightParticleSystem.Play();
            }
        }

        /// <summary>
        /// Each call moves heat by 0.1 times a configured speed, not scaled by frame time. Shade,
        /// water and sun are exclusive and are tried in that order.
        /// </summary>
        private void UpdateHeatLevel()
        {
            // Shade only cools a guest below 100, so a guest already at 100 stays there in shade.
            if (CheckInShadow() && HeatLevel < 100f)
            {
                HeatLevel -= 0.1f * MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig
                             .HeatDecreaseSpeedShadow;
            }
            else if (_guest.IsInWater && CurrentPool != null)
            {
                // Between PoolCoolingPoint and PoolHeatinPoint the pool leaves the guest's heat
                // unchanged.
                float hl = CurrentPool.Heatlevel;
                if (hl <= CurrentPool.PoolCoolingPoint)
                {
                    HeatLevel -= 0.1f * MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig
                                 .TemperatureConfig.HeatDecreaseSpeedPool;
                }
                else if (hl >= CurrentPool.PoolHeatinPoint)
                {
                    // Heat moves a tenth of the way toward the pool's heat, so a guest at 40 in a
                    // 90 pool goes to 45. The cap of 99 keeps a hot pool from reaching 100, which
                    // is the fire point.
                    HeatLevel = Mathf.Clamp(HeatLevel + (hl - HeatLevel) / 10f, 0f, 99f);
                }
            }
            else
            {
                if (HeatLevel < 100f && !_guest.Animator.GetBool("GaatLiggen"))
                {
                    // Sunscreen scales the gain by the unblocked part, so PrecentageSunBlock 60
                    // leaves 0.4 of the normal increase.
                    float guestProtectionRate = _guest.HasSunscreen
                        ? 1f - MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States
                            .PrecentageSunBlock / 100f
                        : 1f;

                    HeatLevel += 0.1f *
                                 MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig
                                     .HeatIncreaseSpeed * guestProtectionRate;
                }
            }

            // The clamp to 0..100 comes before the aura term. The aura is added after it, so heat
            // can exceed 100 until the next call clamps it.
            HeatLevel = HeatLevel > 100f ? 100f : HeatLevel < 0 ? 0f : HeatLevel;

            if (_guest.BurningGuestsInRange > 1)
            {
                HeatLevel += 0.1f *
                             MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig
                                 .AuraEffectBurningSpeed;
            }

            // The ToHot penalty fires once per upward crossing. Its flag blocks a restart until
            // heat falls below the threshold again.
            if (HeatLevel > MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig
                    .ToHotTreshhold
                && !_alreadyToHot)
                _guest.StartCoroutine(ToHotSatisfactor());

            if (HeatLevel > MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig
                    .CooledTreshhold
                && !_alreadyHotterThan)
                _guest.StartCoroutine(CooledDownSatisfactor());
        }

        /// <summary>
        /// Casts one ray per raycast point and returns true when the score is under two thirds of
        /// the point count. Each ray starts 100 units back along the sun direction and runs 130
        /// units toward the point. A first hit on the Guest or Interactable layer, or on a Chair
        /// tag, adds one; any other hit subtracts one; a miss adds nothing. With three points the
        /// limit is 2: three such hits return false, while one such hit and two others give -1 and
        /// return true.
        /// </summary>
        private bool CheckInShadow()
        {
            var maxRayDistanceToSun = 100f;

            var lightTransform = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.DayConfig.SunLight.transform;
            var lightDirection = lightTransform.forward.normalized;

            var rayDirection = lightDirection * maxRayDistanceToSun;
            var totalRaysHit = 0f;

            foreach (var raycastPoint in _guest.RaycastHitTransforms)
            {
                if (Physics.Raycast(raycastPoint.position + rayDirection * -1, rayDirection, out var hit,
                    maxRayDistanceToSun * 1.3f))
                {
                    if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Guest")
                        || hit.collider.gameObject.layer == LayerMask.NameToLayer("Interactable")
                        || hit.collider.gameObject.CompareTag("Chair"))
                    {
                        totalRaysHit++;
                        Debug.DrawRay(raycastPoint.position + rayDirection * -1, rayDirection, Color.red);
                    }
                    else
                    {
                        totalRaysHit--;
                        Debug.DrawRay(raycastPoint.position + rayDirection * -1, rayDirection, Color.blue);
                    }
                }
            }

            return totalRaysHit < _guest.RaycastHitTransforms.Count * (2f / 3f);
        }

        private void UpdateOnFire()
        {
            // The state override and caught-fire event repeat on every call where heat is 100 or
            // more and IsOnFire is still false. Only the coroutine is guarded by a flag.
            if (!_guest.IsOnFire && HeatLevel >= 100)
            {
                _guest.StateController.OverrideCurrentState(new OnfireState());
                MonoSingleton<GuestEventManager>.Instance.FireGuestCaughtFireEvent(_guest);
                if (!_alreadyOnFire)
                    _guest.StartCoroutine(OnFireCoroutine());
            }
            else if (_guest.IsOnFire && HeatLevel < 100f)
            {
                // Dropping below 100 while burning clears the fire without raising an extinguish
                // event.
                _guest.IsOnFire = false;
                _guest.StateController.OverrideCurrentState(new OffFireState());
            }
        }

        public void HitByExtinguisher(float heatReduceValue)
        {
            // At zero or below, subtracting HeatLevel itself resets heat to zero. Otherwise the
            // full value is removed and heat can go negative (3 minus 10 gives -7) until the next
            // clamp. Any hit puts out the fire, whatever the amount.
            HeatLevel -= HeatLevel <= 0 ? HeatLevel : heatReduceValue;

            if (_guest.IsOnFire)
            {
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsExtinghuisedEvent(_guest);
                _guest.IsOnFire = false;
                _guest.StateController.OverrideCurrentState(new OffFireState());
            }
        }

        /// <summary>
        /// Reports OnFire satisfaction every 2 seconds while burning. The flag stops UpdateOnFire
        /// from starting a second copy.
        /// </summary>
        private IEnumerator OnFireCoroutine()
        {
            _alreadyOnFire = true;

            while (_guest.IsOnFire)
            {
                yield return new WaitForSeconds(2f);

                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(_guest,
                    MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.OnFire);
            }

            _alreadyOnFire = false;
        }

        private IEnumerator ToHotSatisfactor()
        {
            _alreadyToHot = true;

            MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(_guest,
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.ToHot);

            yield return new WaitUntil(() =>
                HeatLevel < MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig
                    .ToHotTreshhold);

            _alreadyToHot = false;
        }

        /// <summary>
        /// Unlike ToHotSatisfactor, this reports only after heat has risen above CooledTreshhold
        /// and then fallen back below it. It rewards the cooling, not the heating.
        /// </summary>
        private IEnumerator CooledDownSatisfactor()
        {
            _alreadyHotterThan = true;

            yield return new WaitUntil(() =>
                HeatLevel < MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig
                    .CooledTreshhold);

            MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(_guest,
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.GuestCooled);

            _alreadyHotterThan = false;
        }
    }
}
