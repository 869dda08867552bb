/*
 * Turns the player's gameplay events into Animator parameters. The constructor subscribes one
 * handler per event. Each handler checks the concrete type of the tool, pickup or interactable it
 * receives and, on a match, sets a trigger or bool. Update copies a "moved" flag and the swimming
 * state into bools, then clears the flag, so isMoving is true only when a movement event arrived
 * since the previous Update. Whenever the animator reference is null, RetrieveAnimator reloads
 * both player and animator from the GameManager before the parameter is set.
 */
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Bucket;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Extinguisher;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Sunscreen;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace PoolPartyPanic.Assets.Scripts.Player
{
    public class PlayerAnimator
    {
        private Player _player;
        private Animator _animator;
        /// <summary>
        /// Set by any movement event and cleared at the end of every Update, so it records whether
        /// at least one movement event fired between two Updates.
        /// </summary>
        private bool _playerMoved;


        /// <summary>
        /// Subscribes eight handlers. The move and pool-entry events come from PlayerEventManager
        /// and the other six from PlayerAnimationEventManager. Handlers ignore their player
        /// argument and drive this instance's animator.
        /// </summary>
        public PlayerAnimator(Player player, Animator animator)
        {
            _player = player;
            _animator = animator;

            MonoSingleton<PlayerEventManager>.Instance.PlayerMovedEvent += OnPlayerMovedEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedPickingUpPickupEvent +=
                OnPlayerStartedPickingUpPickupEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingPickupEvent +=
                OnPlayerStartedUsingPickupEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedUsingPickupEvent +=
                OnPlayerStoppedUsingPickupEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingActionToolEvent +=
                OnPlayerStartedUsingActionToolEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingInteractableEvent +=
                OnPlayerStartedUsingInteractableEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedUsingInteractableEvent +=
                OnPlayerStoppedUsingInteractableEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingAlarmToolEvent +=
                OnPlayerStartedUsingAlarmToolEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerEnteredPoolEvent += OnPlayerEnteredPoolEvent;
        }

        public void Update()
        {
            if (_animator == null)
            {
                RetrieveAnimator();
            }

            _animator.SetBool("isMoving", _playerMoved);
            _animator.SetBool("isSwimming", _player.PlayerState.IsSwimming);
            // Cleared after copying, so the next Update writes isMoving false unless another
            // movement event comes in between.
            _playerMoved = false;
        }


        #region OnEvent

        private void OnPlayerMovedEvent(Player player, Vector3 movement)
        {
            _playerMoved = true;
        }

        private void OnPlayerStartedUsingInteractableEvent(Player player, AbstractInteractable interactable)
        {
            // Of the interactables, only a Sunbed starts the rub animation when use begins.
            if (interactable is Sunbed)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }

                _animator.SetTrigger("doRub");
            }
        }

        private void OnPlayerStoppedUsingInteractableEvent(Player player, AbstractInteractable interactable)
        {
            // The slide trigger fires when use of a Slide ends, not when it starts.
            if (interactable is Slide)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }

                _animator.SetTrigger("doUseSlide");
            }
        }

        private void OnPlayerStartedUsingActionToolEvent(Player player, AbstractPlayerActionTool actionTool)
        {
            if (actionTool is Towel)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }

                _animator.SetTrigger("doSlap");
            }
        }

        private void OnPlayerStoppedUsingPickupEvent(Player player, Level.Pickupable.AbstractPickupable pickup)
        {
            // These three pickup types share the shooting pose. The started-using handler sets it
            // true, and this handler sets it false again.
            if (pickup is SuperSoaker || pickup is Extinguisher || pickup is SunscreenBottle)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }

                _animator.SetBool("isShooting", false);
            }
        }

        private void OnPlayerStartedUsingPickupEvent(Player player, Level.Pickupable.AbstractPickupable pickup)
        {
            if (pickup is SuperSoaker || pickup is Extinguisher || pickup is SunscreenBottle)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }

                _animator.SetBool("isShooting", true);
            }
            // The bucket-emptying trigger fires only while in the pool. The pool flag is read from
            // the GameManager's player, not from the event's player or _player.
            if (pickup is IceBucket)
            {
                if (MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool == true)
                {
                    if (_animator == null)
                    {
                        RetrieveAnimator();
                    }

                    _animator.SetTrigger("doEmptyBucket");
                }
            }
        }

        private void OnPlayerStartedPickingUpPickupEvent(Player player, Level.Pickupable.AbstractPickupable pickup)
        {
            // Only the IceBucket has a pickup trigger here. Other pickups rely on the "PickUp"
            // state that PlayerInteractionHandler plays directly.
            if (pickup is IceBucket)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }

                _animator.SetTrigger("doPickupBucket");
            }
        }

        private void OnPlayerStartedUsingAlarmToolEvent(Player player, AbstractPlayerAlarmTool alarmTool)
        {
            if (alarmTool is Whistle)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }

                _animator.SetTrigger("doWhistle");
            }
        }

        private void OnPlayerEnteredPoolEvent(Player player, Pool pool)
        {
            if (_animator == null)
            {
                RetrieveAnimator();
            }
            var rand = new System.Random();
            // Next(0,2) excludes its upper bound, so SwimmingState becomes 0 or 1, chosen anew on
            // each pool entry.
            _animator.SetInteger("SwimmingState", rand.Next(0,2));
        }

        #endregion

        /// <summary>
        /// Replaces both _player and _animator with the GameManager's player and its Animator.
        /// After a retrieval, this instance drives that player even if it was built with another.
        /// It logs a warning on each call and an info line only when an animator was found.
        /// </summary>
        private void RetrieveAnimator()
        {
            Log.Warn(Log.Regards.Development, "_animator is null! Atempting to retrieve from GameManager");
            _player = MonoSingleton<GameManager>.Instance.Player;
            _animator = _player.Animator;

            if (_animator != null)
            {
                Log.Info(Log.Regards.Development, "Yo! If found the _animator!");
            }
        }
    }
}
