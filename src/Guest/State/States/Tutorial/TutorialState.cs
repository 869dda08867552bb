/*
 * Runs a guest through the scripted tutorial as a Unity coroutine. Perform reads the tutorial
 * sequence from the current scene's guest config and handles each entry in order: entering through
 * a gate, idling, catching fire, resting on a sunbed, wandering, swimming, or pausing the game.
 * Between movements it yields Unity wait instructions until the NavMeshAgent is close enough or a
 * timer runs out. Sunbed occupancy is shared with other guests through the chair's IsOccupied and
 * Guest fields. GoLayDown disables the guest's agent and GoStandUp re-enables it, so the two are
 * always called as a pair around a rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Sunbed = PoolPartyPanic.Assets.Scripts.Level.Interactable.Sunbed;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States.Tutorial
{
    /// <summary>
    /// Guest state whose Perform coroutine ends once every tutorial entry has run, or at once when
    /// the scene is not a tutorial.
    /// </summary>
    public class TutorialState : IGuestState
    {
        /// <summary>
        /// Draws integer seconds for the idle, wander and swim times; Unity's Random picks the gate
        /// and the float chair time.
        /// </summary>
        private readonly System.Random _random = new System.Random();

        public TutorialState()
        {
        }
        
        public IEnumerator Perform(Guest guest)
        {
            if (!SceneManager.Instance.CurrentSceneInfo.IsTutorial)
            {
                yield break;
            }
            foreach (var state in SceneManager.Instance.CurrentSceneInfo.GuestConfig.TutorialSequence)
            {
                switch (state)
                {
                    case TutorialStates.EnterPark:
                        // Declared outside the try block so the wait condition and the gate
                        // removal below can still read it.
                        Entrance gate = null;
                        try
                        {
                            var entrances = SceneManager.Instance.CurrentSceneInfo.Entrance;
                            // The integer overload excludes the upper bound, so three entrances
                            // give 0, 1 or 2. With no entrances it returns 0, the bounds test
                            // fails and the coroutine ends.
                            int gateNumber = UnityEngine.Random.Range(0, entrances.Count);
                            if (gateNumber < entrances.Count && entrances[gateNumber] != null)
                            {
                                gate = SceneManager.Instance.CurrentSceneInfo.Entrance[gateNumber];
                                gate.AddGuest(guest);
                            }
                            else
                            {
                                yield break;
                            }
                        }
                        catch (NullReferenceException)
                        {
                            // Quick fix when Script search for entrance, their is no entrance in 
                            yield break;
                        }

                        // Waits until the guest is first in the gate's line and within one unit of
                        // its destination. The infinity check skips the value the agent reports
                        // while it has no distance yet.
                        yield return new WaitUntil(() => gate != null &&
                                                         guest.Agent.enabled &&
                                                         !float.IsInfinity(guest.Agent.remainingDistance) &&
                                                         guest.Agent.remainingDistance < 1 &&
                                                         gate.GuestsInLine.IndexOf(guest) == 0);
                        // Real-time wait, so the gate delay ignores Time.timeScale, unlike the
                        // scaled waits elsewhere.
                        yield return new WaitForSecondsRealtime(SceneManager.Instance.CurrentSceneInfo.GuestConfig.States.SecondsAtGate);

                        guest.IsInPark = true;

                        if (gate != null)
                        {
                            gate.RemoveGuest(guest);
                            // A point in front of the gate along its forward axis; a
                            // DistanceFowardAtEnter of 2 puts it two units out.
                            var frontPosition = gate.transform.position +
                                                gate.transform.forward *
                                                SceneManager.Instance.CurrentSceneInfo.GuestConfig.States
                                                    .DistanceFowardAtEnter;

                            if (guest.Agent.enabled)
                            {
                                guest.Agent.SetDestination(frontPosition);
                                // The one-second pause comes before the distance test, so the test
                                // reads the agent's distance after the new destination was set.
                                yield return new WaitForSeconds(1);
                                yield return new WaitUntil(() => guest.Agent.enabled && (guest.Agent.remainingDistance < 4));
                            }
                        }
                        break;
                    
                    case TutorialStates.Idle:
                        // Setting the destination to the current spot, stopping and zeroing
                        // velocity halts the guest at once instead of letting it coast.
                        guest.Agent.SetDestination(guest.transform.position);
                        guest.Agent.Stop();
                        guest.Agent.velocity = Vector3.zero;
                        // Next excludes the maximum, so MinTimeIdle 2 and MaxTimeIdle 5 give 2, 3
                        // or 4 seconds. It throws if the minimum exceeds the maximum.
                        yield return new WaitForSeconds(_random.Next(SceneManager.Instance.CurrentSceneInfo.GuestConfig
                            .States.MinTimeIdle, SceneManager.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeIdle));
                        // Resume is only called once the agent is enabled again.
                        yield return new WaitUntil(() => guest.Agent.enabled);
                        guest.Agent.Resume();
                        break;
                    case TutorialStates.OnFire:
                        guest.HeatController.HeatLevel = 100f;
                        guest.IsOnFire = true;
                        guest.HeatController.TimeStartOnFire = Time.time;
                        // The base speed is multiplied, so running this step twice keeps it. For
                        // example, 3.5 × 1.5 = 5.25.
                        guest.Agent.speed =
                            SceneManager.Instance.CurrentSceneInfo.GuestConfig.MovementConfig.GuestSpeed *
                            SceneManager.Instance.CurrentSceneInfo.GuestConfig.MovementConfig
                                .BurningGuestSpeedMultiplier;
                        guest.FireParticleSystem.Play();
                        // Counted each time this entry runs, even for a guest already burning.
                        GuestManager.Instance.BurnedGuestCounter++;
                        guest.Agent.autoTraverseOffMeshLink = false;
                        yield return new WaitForEndOfFrame();
                        break;
                    
                    case TutorialStates.RestingOnChair:
                        // Nearest unoccupied sunbed, or null when none is free; the guest then
                        // skips resting.
                        Sunbed chair = ChooseChair(guest);
                        if (chair == null)
                        {
                            yield return new WaitUntil(() => guest.Agent.enabled);
                            break;
                        }

                        if (guest.Agent.enabled)
                        {
                            guest.Agent.SetDestination(chair.transform.position);
                            yield return new WaitForSeconds(1);
                            yield return new WaitUntil(() => guest.Agent.enabled && (guest.Agent.remainingDistance < 4));
                        }

                        if (guest.Agent.isOnNavMesh)
                        {
                            // Occupancy is checked again after the walk, because another guest may
                            // have taken the chair meanwhile. A burning guest does not lie down.
                            if (!guest.IsOnFire && !chair.IsOccupied)
                            {
                                // Save the Guests position, rotation
                                Vector3 savePosition = guest.transform.position;
                                Quaternion saveRotation = guest.transform.rotation;
                                GoLayDown(chair, guest);

                                float startResting = Time.time;

                                // The float overload includes both bounds, so 5 and 10 give any
                                // time from 5 to 10 seconds.
                                float timeAtChair = UnityEngine.Random.Range(
                                    SceneManager.Instance.CurrentSceneInfo.GuestConfig.States.MinTimeChair,
                                    SceneManager.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeChair);
                                
                                // Rest ends when the time is up or early if the guest catches
                                // fire.
                                yield return new WaitUntil(() => startResting + timeAtChair < Time.time || guest.IsOnFire);
                                
                                GoStandUp(chair, guest, savePosition, saveRotation);
                            }

                            // Reached whether or not the guest lay down, so the next entry starts
                            // with an enabled agent.
                            yield return new WaitUntil(() => guest.Agent.enabled);
                        }

                        break;
                    
                    case TutorialStates.Walking:
                        float startTime = Time.time;
                        bool stateRunning = true;
                        if (guest.Agent.isOnNavMesh)
                        {
                            var hit = Calculator.GetRandomPosition(guest, 0, guest.transform.position);
                            guest.Agent.SetDestination(hit.position);
                        }

                        while (stateRunning)
                        {
                            yield return new WaitForSeconds(0.5f);
                            // The limit is drawn anew on every half-second check. With
                            // MinTimeWander 10 and MaxTimeWander 20, the step ends on the first
                            // check whose drawn limit is already past. Until then, a guest within
                            // 3 units of its target gets a fresh random target.
                            if (startTime + _random.Next(
                                    SceneManager.Instance.CurrentSceneInfo.GuestConfig.States.MinTimeWander,
                                    SceneManager.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeWander) > Time.time)
                            {
                                if (guest.Agent.isOnNavMesh && guest.Agent.remainingDistance < 3)
                                {
                                    var hit = Calculator.GetRandomPosition(guest, 0, guest.transform.position);
                                    guest.Agent.SetDestination(hit.position);
                                }
                            }
                            else
                            {
                                stateRunning = false;
                            }
                        }

                        yield return new WaitForEndOfFrame();

                        break;
                    
                    case TutorialStates.Swimming:
                        float startTimeSwim = Time.time;
                        bool stateSwimming = true;
                        if (guest.Agent.isOnNavMesh)
                        {
                            var hit = Calculator.GetRandomPosition(guest, 3, guest.transform.position);
                            guest.Agent.SetDestination(hit.position);
                        }

                        while (stateSwimming)
                        {
                            yield return new WaitForSeconds(0.5f);

                            // Same timing as wandering; before ending, it also waits for the agent
                            // to be enabled.
                            if (startTimeSwim + _random.Next(
                                    SceneManager.Instance.CurrentSceneInfo.GuestConfig.States.MinTimeSwim,
                                    SceneManager.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeSwim) > Time.time)
                            {
                                if (guest.Agent.isOnNavMesh && guest.Agent.remainingDistance < 3)
                                {
                                    var hit = Calculator.GetRandomPosition(guest, 3, guest.transform.position);
                                    guest.Agent.SetDestination(hit.position);
                                }
                            }
                            else
                            {
                                yield return new WaitUntil(() => guest.Agent.enabled);
                                stateSwimming = false;
                            }
                        }
                        yield return new WaitForEndOfFrame();
                        break;
                    
                    case TutorialStates.ExitTutorial:
                        // Only sets the pause flag; any later entries in the sequence still run.
                        GameManager.Instance.Paused = true;
                        break;
                    
                    default:
                        // Logs a sequence value this switch does not handle and moves on after one
                        // frame.
                        Log.Warn(Log.Regards.Development, "Missing switch case: {0}", state);
                        yield return new WaitForEndOfFrame();
                        break;
                }
            }
            yield return new WaitForEndOfFrame();
        }

        public GuestStates GetState()
        {
            return GuestStates.TutorialState;
        }
        
        /// <summary>
        /// Marks the chair taken and links the guest to it. A kinematic body and a disabled agent
        /// leave the transform to be placed by hand.
        /// </summary>
        private void GoLayDown(Sunbed chair, Guest guest)
        {
            chair.IsOccupied = true;
            chair.Guest = guest;
            guest.Body.isKinematic = true;
            guest.Agent.enabled = false;

            guest.transform.position = chair.transform.position;
            guest.transform.rotation = chair.transform.rotation;
            // Tips the guest 90 degrees about z, then shifts it along its own rotated axes, since
            // Translate defaults to local space.
            guest.transform.Rotate(new Vector3(0, 0, 90));
            guest.transform.Translate(new Vector3(0.5f, -2, 0));
        }

        /// <summary>
        /// The saved pose is restored before the agent is enabled, so the agent comes back at the
        /// guest's spot from before the rest, not on the chair.
        /// </summary>
        private void GoStandUp(Sunbed chair, Guest guest, Vector3 savePosition, Quaternion saveRotation)
        {
            guest.transform.position = savePosition;
            guest.transform.rotation = saveRotation;
            guest.Agent.enabled = true;
            guest.Body.isKinematic = false;
            chair.IsOccupied = false;
            chair.CloseParasol();
            chair.Guest = null;
        }
        
        /// <summary>
        /// Picks the closest sunbed that is not occupied. Null entries are logged and skipped.
        /// Returns null for an empty list or when all are taken.
        /// </summary>
        private Sunbed ChooseChair(Guest guest)
        {
            // Resumes the agent before the walk to the chair; an agent not on the NavMesh is left
            // alone.
            if(guest.Agent.isOnNavMesh)
            {
                guest.Agent.Resume();
            }
            // While distance is still 0, the test accepts any sunbed, so the first free one
            // becomes the starting pick.
            float distance = 0;
            Sunbed final = null;
            foreach (var sunbed in ChairManager.Instance.List)
            {
                if (sunbed == null)
                {
                    Log.Warn(Log.Regards.Design, "Chair is missing Chair script!");
                    continue;
                }
                if (sunbed.IsOccupied) continue;
                float tmp =
                    Vector3.Distance(guest.transform.position, sunbed.gameObject.transform.position);
                // Keeps the shorter distance; free sunbeds at 8, 3 and 5 units end with the one at
                // 3.
                if (distance > tmp || distance == 0)
                {
                    distance = tmp;
                    final = sunbed;
                }
            }
            return final;
        }
    }
}

/// <summary>
/// Step kinds a scene's TutorialSequence lists; Perform runs them in the order the sequence gives.
/// </summary>
public enum TutorialStates
{
    EnterPark,
    Idle,
    OnFire,
    Walking,
    Swimming,
    RestingOnChair,
    ExitTutorial
}
