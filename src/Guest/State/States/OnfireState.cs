/*
 * Sets a guest burning. Only the first entry marks the guest on fire and raises the burned-guest
 * count. Every entry raises the on-fire satisfaction event, records the burn start time, speeds up
 * the agent and plays the fire particles. Automatic off-mesh-link traversal is then turned off.
 * After half a second, and once the agent is enabled, the controller moves on to a new
 * WalkingState.
 */
using System;
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class OnfireState : IGuestState
    {
        public IEnumerator Perform(Guest guest)
        {
            try
            {
                // This flag guards the counter, so a guest entering this state again while already
                // burning is counted once.
                if (!guest.IsOnFire)
                {
                    guest.IsOnFire = true;
                    MonoSingleton<GuestManager>.Instance.BurnedGuestCounter++;
                }

                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(guest, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.OnFire);
                guest.HeatController.TimeStartOnFire = Time.time;
                // The configured base speed is multiplied, so a re-entry keeps it: base 3 with
                // multiplier 1.5 gives 4.5 each time.
                guest.Agent.speed = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.MovementConfig.GuestSpeed * MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.MovementConfig.BurningGuestSpeedMultiplier;
                guest.Animator.SetBool("GaatLiggen", false);
                guest.Animator.SetBool("GaatStaan", false);
                guest.FireParticleSystem.Play();
            }
            catch (NullReferenceException)
            {
                Log.Warn(Log.Regards.Design, "FireParticleSystem in the {0} is null", guest);
            }

            // This sits outside the try block, so traversal is disabled even when setup failed.
            guest.Agent.autoTraverseOffMeshLink = false;
            yield return new WaitForSeconds(0.5f);
            yield return new WaitUntil(() => guest.Agent.enabled);
            guest.StateController.StateFinished(this, new WalkingState());
        }

        public GuestStates GetState()
        {
            return GuestStates.OnFire;
        }
    }
}
