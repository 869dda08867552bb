/*
 * Keeps a guest wandering in the water. It asks Calculator.GetRandomPosition for a point around
 * the guest, with 3 as the second argument, and checks every half second whether a new point is
 * needed. After MaxTimeSwim seconds, it waits until the agent is enabled and reports to the state
 * controller. A burning guest gets WalkingState as its next state, and any other guest gets none,
 * which also ends the loop.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class SwimmingState : IGuestState
    {
        public IEnumerator Perform(Guest guest)
        {
            var startTime = Time.time;
            var stateRunning = true;

            // The first destination is set only on the NavMesh, because Unity's SetDestination
            // fails for an agent that is not on one.
            if (guest.Agent.isOnNavMesh)
            {
                var hit = Calculator.GetRandomPosition(guest, 3, guest.transform.position);
                guest.Agent.SetDestination(hit.position);
            }

            while (stateRunning)
            {
                yield return new WaitForSeconds(0.5f);

                // As in FollowPlayerState, the time limit is checked after each half-second wait,
                // so the swim can run up to half a second past MaxTimeSwim.
                if (startTime + MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeSwim > Time.time)
                {
                    if (guest.Agent.isOnNavMesh)
                    {
                        // A new point is chosen once the agent is within 1 unit of its
                        // destination, so the guest keeps moving rather than stopping at the first
                        // point.
                        if (guest.Agent.remainingDistance < 1)
                        {
                            var hit = Calculator.GetRandomPosition(guest, 3, guest.transform.position);
                            guest.Agent.SetDestination(hit.position);
                        }
                    }
                } 
                else                                                                        //Swim lane came to an end
                {
                    // Waiting keeps the controller from taking over while a knockback has the
                    // agent disabled.
                    yield return new WaitUntil(() => guest.Agent.enabled);
                    if (guest.IsOnFire)                                                     //Switch to walking state
                    {
                        guest.StateController.StateFinished(this, new WalkingState());
                    }
                    else                                                                    //End state
                    {
                        stateRunning = false;
                        guest.StateController.StateFinished(this, null);                    //End state and start a new one
                    }
                }
            }

            guest.StateController.StateFinished(this, null);
        }

        public GuestStates GetState()
        {
            return GuestStates.Swimming;
        }
    }
}
