/*
 * Makes a guest wander between random NavMesh points for a configured time, then ends the state.
 * Perform picks a destination at once, then polls every half second. It chooses a new point
 * whenever the agent is within 3 units of the current one, until GuestConfig.States.MaxTimeWander
 * seconds have passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class WalkingState : IGuestState
    {
            
        public IEnumerator Perform(Guest guest)
        {
            float startTime = Time.time;
            bool stateRunning = true;
            if (guest.Agent.isOnNavMesh)
            {
                var hit = Calculator.GetRandomPosition(guest, 0, guest.transform.position);
                guest.Agent.SetDestination(hit.position);
            }

            while (stateRunning)
            {
                yield return new WaitForSeconds(.5f);
                // The limit is reread each tick; with a start of 100 and MaxTimeWander 20, the
                // guest keeps wandering until Time.time reaches 120.
                if (startTime +  MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeWander > Time.time)
                {
                    if (guest.Agent.isOnNavMesh && guest.Agent.remainingDistance < 3f)
                    {
                        var hit = Calculator.GetRandomPosition(guest, 0, guest.transform.position);
                        guest.Agent.SetDestination(hit.position);
                    }
                }
                else
                {
                    yield return new WaitUntil(() => guest.Agent.enabled);

                    // A burning guest gets a fresh WalkingState instead of ending with null.
                    if (guest.IsOnFire)
                    {
                        guest.StateController.StateFinished(this, new WalkingState());
                    }
                    else
                    {
                        stateRunning = false;
                        guest.StateController.StateFinished(this, null);
                    }
                }
            }
        }

        public GuestStates GetState()
        {
            return GuestStates.Walking;
        }
    }
}
