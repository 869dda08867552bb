/*
 * The concrete guest. On start it builds its state, interaction and heat controllers. Outside the
 * park it waits each frame until its agent is usable, then picks the tutorial or park-entry state
 * once. Inside the park it zeroes stray Rigidbody velocity, advances heat, and shows panic while
 * on fire. It also reports pool cooling when players use pickups, and forwards lay-down and
 * stand-up moments as guest events.
 */
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Guest.State.StateController;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Guest.State.States.Tutorial;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    #region Guest Class
    public class Guest : AbstractGuest
    {
        public bool StartedWalking { get; private set; }
        public float StartSunscreen { get; set; }
        public float SecondsSunscreen { get; set; }
        public bool IsTutorialGuest { get; set; }
        public GuestStates[] Sequence { get; set; }
        public int Zone { get; set; }
        public int TimesAtZone { get; set; }

        /// <summary>
        /// base.Start has to run first: it sets Agent and creates PhysicalActions. The controllers
        /// built here are what AbstractGuest's trigger and update code calls into.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            Animator = GetComponent<Animator>();

            StateController = new DefaultStateController(this);
            GuestInteractionHandler = new GuestInteractionHandler(this);
            HeatController = new GuestHeatController(this);

            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesPickupableEvent += OnPlayerIceBucketEvent;
        }

        /// <summary>
        /// Runs on every pickup use by any player, with no check on which pickup was used.
        /// PoolCooled is reported only when the guest's current pool is the same non-null pool the
        /// player is in.
        /// </summary>
        private void OnPlayerIceBucketEvent(Player.Player player, AbstractPickupable pickup)
        {
            //Cool the guest down if the guest is in the same Pool as the player
            if (!IsInWater && HeatController.CurrentPool == null)
            {
                return;
            }

            if (player.Interactions.CurrentPool == null)
            {
                return;
            }

            if (HeatController.CurrentPool == player.Interactions.CurrentPool)
            {
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(this,
                    MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.PoolCooled);
            }
        }

        protected override void UpdateGuest(bool isInPark, bool agentEnabled)
        {
            if (!isInPark)
            {
                // StartedWalking makes this run only once. After that, each frame just returns
                // until IsInPark becomes true.
                if (!StartedWalking && agentEnabled)
                {
                    StartedWalking = true;

                    if (MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.UseTutorialSequence)
                    {
                        StateController.OverrideCurrentState(new TutorialState());
                    }
                    else
                    {
                        StateController.OverrideCurrentState(new EnterParkState());
                    }
                }
                return;
            }

            // KnockBack is excluded so that the push on the body isn't cancelled during a
            // knock-back.
            if (StateController.CurrentState.GetState() != GuestStates.KnockBack && agentEnabled)
            {
                //prevent the guests from moving by accident
                Body.velocity = Vector3.zero;
            }

            HeatController.Update();

            Animator.SetBool("isInPanic", IsOnFire);
        }

        /// <summary>
        ///     Sends the event that the guest layed down in his state.
        /// </summary>
        public void LayedDown()
        {
            MonoSingleton<GuestEventManager>.Instance.FireGuestLayedDownEvent(this);
        }

        /// <summary>
        ///     Sends the event that the guest stood up in his state.
        /// </summary>
        public void StoodUp()
        {
            MonoSingleton<GuestEventManager>.Instance.FireGuestStoodUpEvent(this);
        }
    }
    #endregion //Guest Class
}
