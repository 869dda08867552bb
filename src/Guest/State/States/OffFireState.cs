/*
 * Puts out a burning guest. It lowers the manager's burned-guest count, raises the extinguished
 * satisfaction event, and restores normal speed and off-mesh-link traversal. It then clears the
 * fire animation and stops the fire and smoke particles. After half a second, and once the agent
 * is enabled, it finishes with no next state.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class OffFireState : IGuestState
    {
        public IEnumerator Perform(Guest guest)
        {
            // Any exception here is logged as a missing particle system; later steps in the block
            // are skipped, but the wait and finish still run.
            try
            {
                MonoSingleton<GuestManager>.Instance.BurnedGuestCounter--;
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(guest, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.Extinghuised);
                guest.Agent.autoTraverseOffMeshLink = true;
                guest.HeatController.HeatLevel = 99f;
                guest.Agent.speed = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.MovementConfig.GuestSpeed;
                guest.Animator.SetBool("OnFire", false);

                guest.FireParticleSystem.Clear();
                guest.FireParticleSystem.Stop();
                guest.SmokeLightParticleSystem.Clear();
                guest.SmokeLightParticleSystem.Stop();
                guest.SmokeHeavyParticleSystem.Clear();
                guest.SmokeHeavyParticleSystem.Stop();
            }
            catch
            {
                Log.Warn(Log.Regards.Design, "ParticleSystem in the {0} is null", guest);
            }

            yield return new WaitForSeconds(0.5f);
            // Completion waits as long as the agent stays disabled.
            yield return new WaitUntil(() => guest.Agent.enabled);
            // The next state is null, whereas the burning state hands over to walking.
            guest.StateController.StateFinished(this, null);
        }

        public GuestStates GetState()
        {
            return GuestStates.FireOut;
        }
    }
}
