/*
 * Shared base for park guests. Each unpaused frame it sets animator flags, tries to re-enable a
 * disabled navigation agent, and then hands control to a subclass through UpdateGuest, passing
 * whether the agent can be used. Trigger callbacks track nearby guests, spread fire between
 * touching guests and may send a guest to rest on a sunbed. All state changes go through
 * StateController, which a subclass has to create. Interactions marked physical are queued and run
 * in the next FixedUpdate. When the day ends, the guest's animation, movement and physics are
 * frozen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Guest.State.StateController;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    [RequireComponent(typeof(Animator), typeof(Rigidbody), typeof(NavMeshAgent))]
    public abstract class AbstractGuest : MonoBehaviour, IInteractable, IInteractor
    {
        public NavMeshAgent Agent { get; set; }

        public bool IsOnFire { get; set; }

        public bool IsInPark { get; set; }

        public bool IsInWater { get; set; }

        public bool HasSunscreen { get; set; }

        public Rigidbody Body { get; set; }
        public Animator Animator { get; set; }

        /// <summary>
        /// The counter for the guests in the Park that are on fire and in Range of this Guest
        /// </summary>
        public int BurningGuestsInRange => _guestsInRange.Count(g => g != null && g.IsOnFire);

        /// <summary>
        /// OnTriggerEnter adds to this list and OnTriggerExit removes from it. A List keeps
        /// duplicates, so a guest that enters twice counts twice until both exits. Destroyed guests
        /// are skipped by the null check in BurningGuestsInRange.
        /// </summary>
        private readonly List<AbstractGuest> _guestsInRange = new List<AbstractGuest>();

        public GuestInteractionHandler GuestInteractionHandler { get; protected set; }

        public List<Transform> RaycastHitTransforms;

        public Transform MeshOffsetTransform;

        public ParticleSystem FireParticleSystem;

        public ParticleSystem StunParticleSystem;

        public ParticleSystem SmokeLightParticleSystem;

        public ParticleSystem SmokeHeavyParticleSystem;

        public AbstractStateController StateController { get; protected set; }

        public GuestHeatController HeatController { get; protected set; }

        /// <summary>
        /// The list is created in Start, so a physical Interact call made before Start would find
        /// no list. FixedUpdate runs the queued actions and then empties the list.
        /// </summary>
        protected List<Action> PhysicalActions;

        /// <summary>
        /// Non-physical actions run at once, in the caller's frame. Physical ones wait for the next
        /// FixedUpdate so that they land in the physics step.
        /// </summary>
        public virtual void Interact(Action action, bool physical = false)
        {
            if (physical)
            {
                PhysicalActions.Add(action);
            }
            else
            {
                action();
            }
        }

        public void BurnToCrisp()
        {
            // Coroutines on this guest are stopped first so that none keeps acting after the
            // burned state takes over.
            StopAllCoroutines();
            StateController.OverrideCurrentState(new BurnedToCrispState());
        }

        /// <summary>
        /// Looks for the nearest NavMesh point within 500 units and re-enables the agent only if
        /// that point is closer than 3 units and the current state does not hold the agent off. It
        /// returns true only when the agent is both enabled and on the NavMesh.
        /// </summary>
        protected bool AgentEnabledAndOnNavMesh()
        {
            NavMeshHit hit;
            if (!Agent.enabled && NavMesh.SamplePosition(transform.position, out hit, 500f, NavMesh.AllAreas))
            {
                //look if the hit is close and the guest should really be enabled!
                var shouldStayDisabled = false;
                if (StateController.CurrentState != null)
                {
                    // A slide state holds the agent off only while IsOnSlide is set. FireOut,
                    // KnockBack and RestingOnChair always hold it off.
                    if (StateController.CurrentState.GetState().Equals(GuestStates.UsingSlide))
                    {
                        shouldStayDisabled = ((UseSlideState)StateController.CurrentState).IsOnSlide;
                    }

                    shouldStayDisabled = shouldStayDisabled || StateController.CurrentState.GetState().Equals(GuestStates.FireOut);
                    shouldStayDisabled = shouldStayDisabled || StateController.CurrentState.GetState().Equals(GuestStates.KnockBack);
                    shouldStayDisabled = shouldStayDisabled || StateController.CurrentState.GetState().Equals(GuestStates.RestingOnChair);
                }

                // Example: a walking guest 2 units above the mesh is re-enabled this frame. At 4
                // units, or while resting on a chair, the agent stays disabled and the method
                // returns false.
                if (Vector3.Distance(transform.position, hit.position) < 3f && !shouldStayDisabled)
                {
                    Agent.enabled = true;
                }
            }
            //Guests are sometimes stuck looking like their pathfinding is blocked when they are going from / to a slide
            if (Agent.isOnOffMeshLink && IsOnFire)
            {
                Agent.enabled = false;
                Agent.enabled = true;
            }

            return Agent.isOnNavMesh && Agent.enabled;
        }

        protected virtual void Start()
        {
            Animator = GetComponent<Animator>();
            Body = GetComponent<Rigidbody>();
            Agent = GetComponent<NavMeshAgent>();
            // Speed is read once here, so later config changes don't reach guests that have
            // already started.
            Agent.speed = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.MovementConfig.GuestSpeed;

            if (FireParticleSystem == null || StunParticleSystem == null)
            {
                Log.Warn(Log.Regards.Design, "One or more particle systems missing in the guest");
            }
            
            //Fill the Physical Actions List
            PhysicalActions = new List<Action>();

            MonoSingleton<GameTimeEventManager>.Instance.DayEndedEvent += OnDayEndedEvent;
        }

        /// <summary>
        /// At day end, animation and agent speed drop to zero, the agent is disabled, and the body
        /// turns kinematic so physics stops moving it. A MissingReferenceException from an
        /// already-destroyed guest is ignored; any other exception only logs a warning.
        /// </summary>
        void OnDayEndedEvent()
        {
            try
            {
                Animator.speed = 0;
                Agent.speed = 0;
                Agent.enabled = false;
                Body.isKinematic = true;
                StopAllCoroutines();
            }
            catch (MissingReferenceException)
            {

            }
            catch
            {
                Log.Warn(Log.Regards.Development, "Disabling guest in {0} threw unkown error!", this);
            }
        }

        private void Update()
        {
            // While paused, only the walking flag is cleared. The swimming flag keeps its value
            // and UpdateGuest is skipped.
            if (MonoSingleton<GameManager>.Instance.Paused)
            {
                Animator.SetBool("isWalking", false);
            }
            else
            {
                Animator.SetBool("isSwimming",
                    IsInWater);
                Animator.SetBool("isWalking",
                    !(IsInWater) && Agent.velocity != Vector3.zero);

                // The agent repair runs before the subclass call, so UpdateGuest sees the agent's
                // state after any re-enable.
                UpdateGuest(IsInPark, AgentEnabledAndOnNavMesh());
            }
        }
        
        protected virtual void FixedUpdate()
        {
            if (PhysicalActions != null)
            {
                // Each queued action runs exactly once and then the queue is emptied.
                PhysicalActions.ForEach(action => { action(); });
                PhysicalActions.Clear();
            }
        }
        
        protected abstract void UpdateGuest(bool isInPark, bool agentEnabled);

        /// <summary>
        /// A chair contact rolls Random.Range(0, 100) against ChanceRestingOnChair. With 45, a roll
        /// of 30 passes and 60 fails. A passing roll sends the guest to rest unless it is already
        /// resting, is on fire, or the chair has no Sunbed component.
        /// </summary>
        public virtual void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Guest"))
            {
                var collidedGuest = other.GetComponent<AbstractGuest>();
                if (collidedGuest != null)
                {
                    _guestsInRange.Add(collidedGuest);
                }
            }
            else if (other.CompareTag("Chair"))
            {
                // guests sometimes go to "close" sunbeds
                if (Random.Range(0f, 100f) <= MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceRestingOnChair)
                {
                    if (StateController.CurrentState.GetState() == GuestStates.RestingOnChair)
                    {
                        return;
                    }

                    if (IsOnFire)
                    {
                        return;
                    }

                    var sunBed = other.gameObject.GetComponent<Sunbed>();
                    if (sunBed != null)
                    {
                        StateController.OverrideCurrentState(new RestingOnSunbedState(false));
                    }
                }
            }
        }

        public virtual void OnTriggerStay(Collider other)
        {
            // Fire spreads on every physics tick of contact. A dry guest that is not already
            // burning, within TransmitFireRange of a burning guest, is set on fire with heat 100.
            // With the default range of 2, a burning guest 1.5 units away ignites it and one 2.5
            // units away does not.
            if (other.CompareTag("Guest"))
            {
                //Check if the guest is on fire and if the guest who burnsm the other is in transmit fire range
                if(Vector3.Distance(other.gameObject.transform.position, transform.position) > MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig.TransmitFireRange)
                {
                    return;
                }
                var collidedGuest = other.gameObject.GetComponent<AbstractGuest>();
                if (collidedGuest == null)
                {
                    return;
                }
                if (collidedGuest.IsOnFire && !IsOnFire && !IsInWater)
                {
                    StateController.OverrideCurrentState(new OnfireState());
                    HeatController.HeatLevel = 100f;
                }
            }
        }

        public virtual void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Guest"))
            {
                var collidedGuest = other.GetComponent<AbstractGuest>();
                if (collidedGuest != null)
                {
                    _guestsInRange.Remove(collidedGuest);
                }
            }
        }

        public AbstractInteractable.InteractableType GetInteractableType()
        {
            return AbstractInteractable.InteractableType.Guest;
        }

        /// <summary>
        /// Moves MeshOffsetTransform vertically from startOffset, up when addToPosition is set and
        /// down otherwise, by at most one unit; x and z become 0. Example: with a duration of 0.5,
        /// stepSize is 2, so the shift is 0.5 after 0.25 s and is clamped to 1 at the end. A
        /// duration of 0 or less skips the loop.
        /// </summary>
        public IEnumerator TransistionMeshOffsetTransform(float startOffset, float transistionDuration, bool addToPosition)
        {
            var stepSize = 1f / transistionDuration;
            var currentDuration = 0f;
            while (currentDuration < transistionDuration)
            {
                currentDuration += Time.deltaTime;
                float yPosition;
                if (addToPosition)
                {
                    yPosition = startOffset +
                    Mathf.Clamp(stepSize * currentDuration, 0, 1);
                }
                else
                {
                    yPosition = startOffset -
                    Mathf.Clamp(stepSize * currentDuration, 0, 1);
                }
                MeshOffsetTransform.localPosition = new Vector3(0, yPosition, 0);


                yield return null;
            }
        }
    }
}
