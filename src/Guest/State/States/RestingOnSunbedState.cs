/*
 * Sends a guest to the nearest free sunbed, lays it down, rests for a random time and gets it up
 * again, driven by a chain of coroutines and manager events. Perform picks a bed. If the guest is
 * more than 5 units away, or was not created as already at the bed, it hands off to
 * WalkingTowardsState, with a new RestingOnSunbedState(true) to run on arrival. goLayDown turns
 * and snaps the guest onto the bed and subscribes LayedDown to the shared GuestLayedDownEvent.
 * LayedDown starts LayingDown, which waits, swaps that subscription for StandUp on
 * GuestStoodUpEvent, and sets the stand-up flag. StandUp frees the bed, fires the LayDown
 * satisfaction amount and overrides the state with WalkingState.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class RestingOnSunbedState : IGuestState
    {
        /// <summary>
        /// Stored by Perform so that the event handlers, which receive only the event's guest, can
        /// tell whether the event is theirs.
        /// </summary>
        private Guest guest;
        /// <summary>
        /// The bed actually claimed, used later by LayingDown and StandUp.
        /// </summary>
        private Sunbed sunbed;
        /// <summary>
        /// When false, Perform always routes the guest through WalkingTowardsState first, whatever
        /// the distance.
        /// </summary>
        private bool _isAtChair;
        private Transform saveTransform;

        public RestingOnSunbedState(bool atChair)
        {
            _isAtChair = atChair;
        }

        /// <summary>
        /// Choose at sunbed
        /// Walk to sunbed
        /// Lay down on sunbed
        /// 
        /// If condition stops: Get up
        /// </summary>
        public IEnumerator Perform(Guest addguest)
        {
            guest = addguest;
            Sunbed chair = ChooseChair(guest);
            // When no bed is free, the guest goes back to walking and the CantFindBed satisfaction
            // amount is fired.
            if (chair == null)
            {
                yield return new WaitUntil(() => guest.Agent.enabled);
                guest.StateController.StateFinished(this, new WalkingState());
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(guest, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.CantFindBed);
                yield break;
            }

            // If the agent is off the NavMesh, Perform ends without any state change.
            if (guest.Agent.isOnNavMesh)
            {
                // For example, a bed 7 units away, or any bed when _isAtChair is false, leads to a
                // walk to GuestStartAnimTransform first.
                if (Vector3.Distance(chair.transform.position, guest.transform.position) > 5 || !_isAtChair)
                {
                    IGuestState walkingTowards = new WalkingTowardsState(chair.GuestStartAnimTransform.position, new RestingOnSunbedState(true));
                    guest.StateController.StateFinished(this, walkingTowards);
                    yield break;
                }

                // A burning guest matches neither branch and stays in this state.
                if (!guest.IsOnFire && !chair.IsOccupied)
                {
                    sunbed = chair;
                    guest.StartCoroutine(goLayDown(chair));
                    chair.IsOccupied = true;
                }
                else if(!guest.IsOnFire)
                {
                    EndState();
                }
            }
        }

        private void EndState()
        {
            // The state is overridden rather than finished, and both animator flags are cleared so
            // neither the lying nor the standing transition is left set.
            guest.StateController.OverrideCurrentState(new WalkingState());
            guest.Animator.SetBool("GaatLiggen", false);
            guest.Animator.SetBool("GaatStaan", false);
        }

        private IEnumerator goLayDown(Sunbed chair)
        {
            // With physics kinematic and the agent off, the transform can be rotated and placed
            // directly without either one fighting back.
            guest.Body.isKinematic = true;
            guest.Agent.enabled = false;
            saveTransform = guest.transform;
            // The guest turns 5 degrees per frame until its yaw is within 5 degrees of the bed's.
            // For a bed at 10 and a guest at 350, it turns 350, 355, 0, 5, 10, since eulerAngles
            // wrap into the range 0 to 360.
            while ( Mathf.Abs(chair.transform.rotation.eulerAngles.y - guest.transform.rotation.eulerAngles.y) >= 5 && !guest.IsOnFire)
            {
                guest.transform.Rotate(0, 5, 0);
                yield return new WaitForEndOfFrame();
            }

            if (!guest.IsOnFire)
            {
                chair.Guest = guest;
                guest.transform.rotation = chair.transform.rotation;
                guest.transform.position = chair.GuestStartAnimTransform.position;
            
                //Subscribe to events
                MonoSingleton<GuestEventManager>.Instance.GuestLayedDownEvent += LayedDown;
            
                guest.Animator.SetBool("GaatLiggen", true);
            }
            else
            {
                // Catching fire mid-turn restores physics and navigation and frees the bed again.
                guest.Body.isKinematic = false;
                guest.Agent.enabled = true;
                chair.IsOccupied = false;
                EndState();
            }
        }

        private void LayedDown(Guest eventGuest)
        {
            // Every RestingOnSunbedState subscribes to the same manager event, so each one reacts
            // only to its own guest.
            if (guest.Equals(eventGuest))
            {
                guest.StartCoroutine(LayingDown(sunbed));
            }
        }

        #region Standing

        /// <summary>
        /// Gets called with event. if condition isn't met.
        /// </summary>
        /// <param name="eventGuest"></param>
        private void StandUp(Guest eventGuest)
        {
            if (guest.Equals(eventGuest))
            {
                guest.Animator.SetBool("GaatStaan", false);
                guest.Agent.enabled = true;
                guest.Body.isKinematic = false;
                sunbed.IsOccupied = false;        //Make sunbed free
                
                // UnityEngine's integer Random.Range(0, 100) returns 0 to 99, so with a
                // ChanceClosingParasol of 30 the parasol closes on 30 of the 100 values.
                if (Random.Range(0, 100) < MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceClosingParasol)
                {
                    sunbed.CloseParasol();
                }

                sunbed.Guest = null;                            //Set guest on chair null
                // Unsubscribing keeps later stand-up events for this guest from running this
                // cleanup a second time.
                MonoSingleton<GuestEventManager>.Instance.GuestStoodUpEvent -= StandUp;
                
                //Tell event that guest laid down
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(guest, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.LayDown);
                EndState();
            }
        }

        #endregion

        #region Resting

        private IEnumerator LayingDown(Sunbed chair)
        {
            guest.Animator.SetBool("GaatLiggen", false);

            var startResting = Time.time;
            // The resting time is drawn once per lie-down, between MinTimeChair and MaxTimeChair.
            var timeAtChair = Random.Range(MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.MinTimeChair, 
                                           MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeChair);

            // Catching fire cuts the rest short.
            yield return new WaitUntil(() => timeAtChair + startResting < Time.time || guest.IsOnFire);

            MonoSingleton<GuestEventManager>.Instance.GuestLayedDownEvent -= LayedDown;
            // LayedDown is swapped for StandUp before the stand-up flag is set, so StandUp is
            // already listening when the stand-up event arrives.
            MonoSingleton<GuestEventManager>.Instance.GuestStoodUpEvent   += StandUp;

            guest.Animator.SetBool("GaatStaan", true);                   //Start up guest
        }

        #endregion
        
        /// <summary>
        /// Returns the nearest bed that is not occupied, or null if none qualifies. A shortest
        /// distance of 0 marks that no candidate has been taken yet, so for distances 4, 2 and 6 it
        /// keeps 4, then 2.
        /// </summary>
        private Sunbed ChooseChair(Guest guest)
        {
            if (guest.Agent.isOnNavMesh)
            {
                // The agent is resumed here, because IdleState stops it and a walk may follow.
                guest.Agent.Resume();                                                                   //Prep for travel
            }

            var shorterstDis = 0f;
            Sunbed chair = null;

            //Choose nearest chair
            foreach (var ch in MonoSingleton<ChairManager>.Instance.List)
            {
                // Null entries in the manager's list are skipped with a warning.
                if (ch == null)
                {
                    Log.Warn(Log.Regards.Design, "{0} is missing Chair script!", ch);
                    continue;
                }

                if (ch.IsOccupied)
                {
                    continue;
                }

                var dis = Vector3.Distance(guest.transform.position, ch.gameObject.transform.position);

                if (shorterstDis > dis || shorterstDis == 0)
                {
                    shorterstDis = dis;
                    chair = ch;
                }
            }

            return chair;
        }

        public GuestStates GetState()
        {
            return GuestStates.RestingOnChair;
        }
    }
}
