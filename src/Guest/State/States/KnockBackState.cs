/*
 * Handles a guest being slapped by the player. It plays the stun particles, fires a satisfaction
 * event with the GetSlapped amount, disables the NavMesh agent, and launches the rigidbody along
 * the player's facing direction. Once the body has nearly stopped and the stun time has passed, it
 * re-enables the agent, unless the controller's current state is RestingOnChair. A guest in water
 * then moves on to SwimmingState, and an extinguish event is fired if it is burning. Otherwise the
 * agent goes back to the destination it had before the hit.
 */
using System;
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class KnockBackState : IGuestState
    {
        /// <summary>
        /// Holds the agent's destination from just before the hit, so the guest can resume its
        /// route afterwards.
        /// </summary>
        private Vector3 _destination;
        private readonly Player.Player _player;

        public KnockBackState(Player.Player player)
        {
            _player = player;
        }

        public IEnumerator Perform(Guest guest)
        {
            if (guest.StunParticleSystem == null)
            {
                Log.Warn(Log.Regards.Design, "StunParticleSystem in the {0} is null", guest);
            }
            else
            {
                guest.StunParticleSystem.Play();
            }

            MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(guest, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.GetSlapped);

            if (guest.Agent.enabled)
            {
                // The destination is read while the agent is still enabled, before it is switched
                // off so the rigidbody can move freely.
                _destination = guest.Agent.destination;
                guest.Agent.enabled = false;
            }
            
            // Without a body there is no flight and no stun wait, so the state goes straight on to
            // restoring the agent.
            if (guest.Body != null)
            {
                guest.Animator.Play("HitAchterAir");

                guest.transform.LookAt(_player.transform);                        //Look at direction where hit came from
                // The push follows the player's forward vector, not the line between the two, so
                // the guest flies the way the player is facing.
                guest.Body.velocity = _player.transform.forward * MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.KnockBackForce;

                // The stun time starts once the guest has stopped flying.
                yield return new WaitUntil(() => guest.Body.velocity.magnitude < 0.01);
                yield return new WaitForSeconds(MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.SecondsStunned);

                if (guest.StunParticleSystem != null)
                {
                    guest.StunParticleSystem.Clear();
                    guest.StunParticleSystem.Stop();
                }
            }

            // If the agent is already enabled at this point, the coroutine ends without changing
            // the state or the destination.
            if (guest.Agent.enabled) yield break;
            // A guest whose controller is in the resting state is left with its agent disabled.
            if (!guest.StateController.CurrentState.GetState().Equals(GuestStates.RestingOnChair))
            {
                guest.Agent.enabled = true;
            }
            

            if (guest.IsInWater)
            {
                guest.StateController.StateFinished(this, new SwimmingState());

                if (guest.IsOnFire)
                {
                    MonoSingleton<GuestEventManager>.Instance.FireGuestGetsExtinghuisedEvent(guest);
                }
            }
            else
            {
                guest.Agent.SetDestination(_destination);
            }
        }

        public GuestStates GetState()
        {
            return GuestStates.KnockBack;
        }
    }
}
