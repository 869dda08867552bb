/*
 * Walks a guest to a fixed point, then hands over to an optional follow-up state, or to null when
 * none was given.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class WalkingTowardsState : IGuestState
    {
            
        private readonly Vector3 _destination;
        private readonly IGuestState _newState;

        public WalkingTowardsState(Vector3 dest, IGuestState state)
        {
            _destination = dest;
            _newState = state;
        }

        public IEnumerator Perform(Guest guest)
        {
            yield return new WaitUntil(() => guest.Agent.enabled && guest.Agent.isOnNavMesh);
            guest.Agent.SetDestination(_destination);
            // The pause lets the agent compute its path; while a path is still pending,
            // remainingDistance can read as zero and end the next wait early.
            yield return new WaitForSeconds(1f);

            yield return new WaitUntil(() => guest.Agent.enabled && guest.Agent.remainingDistance <= .5);

            if (_newState != null)
            {
                guest.StateController.StateFinished(this, _newState);
                yield break;
            }
        
            guest.StateController.StateFinished(this, null);
        }
    
        public GuestStates GetState()
        {
            return GuestStates.WalkingTowards;
        }
    }
}
