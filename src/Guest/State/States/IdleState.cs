/*
 * Stops the guest's NavMesh agent where it stands for the configured MaxTimeIdle seconds. It then
 * waits until the agent is enabled again, resumes it, and reports to the state controller with no
 * follow-up state.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class IdleState : IGuestState
    {
        public IEnumerator Perform(Guest guest)
        {
            // Setting the destination to the current position, calling Stop and zeroing the
            // velocity together keep any leftover movement from carrying the guest on.
            guest.Agent.SetDestination(guest.transform.position);                                               //Stop agent
            guest.Agent.Stop();
            guest.Agent.velocity = Vector3.zero;                                                                //Make sure that navmesh agent doesn't move anymore
            yield return new WaitForSeconds(MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeIdle);
            // The agent can be disabled during the wait, for example by KnockBackState, so Resume
            // runs only once it is enabled again.
            yield return new WaitUntil(() => guest.Agent.enabled);
            guest.Agent.Resume();                                                                               //Properly resume
            guest.StateController.StateFinished(this, null);
        }

        public GuestStates GetState()
        {
            return GuestStates.Idle;
        }
    }
}
