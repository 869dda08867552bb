/*
 * Holds one player's hand-held state and turns input calls into pickups, tool uses and
 * interactable use. It mostly fires events on PlayerAnimationEventManager and finishes the work in
 * later calls. Picking up takes two steps: PickUpPickUp freezes the player and plays "PickUp",
 * then PlayerPickedUpPickup either drops the held pickup or takes PickupablePickUp, adjusting
 * MovementSpeed and the HUD. A pickup is applied by UsePickup once per key press until ResetAction
 * clears the flag. Action and alarm tools are rate-limited by the config wait times. A sunbed is
 * remembered in currentSunbed until PlayerUsedCream applies sunscreen to its guest.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.UI;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Action = System.Action;

namespace PoolPartyPanic.Assets.Scripts.Player
{
    public class PlayerInteractionHandler
    {
        public Transform LeftHand { get; set; }
        public Transform RightHand { get; set; }

        public bool PlayerIsInPool { get; set; }

        /// <summary>
        /// The candidate that could be picked up, assigned from outside this class. CurrentPickup
        /// is what is actually held.
        /// </summary>
        public AbstractPickupable PickupablePickUp;

        private readonly Player _player;
        private readonly PlayerConfig _playerConfig;
        private readonly Transform _transform;
        private Transform _body;

        public AbstractPickupable CurrentPickup { get; private set; }

        /// <summary>
        /// This player's walking speed: the config's, slowed while a slowing pickup is held. The
        /// config itself is shared and stays as it is.
        /// </summary>
        public float MovementSpeed { get; private set; }

        /// <summary>
        /// Makes a held key apply the pickup only once. UsePickup sets it, and only ResetAction
        /// clears it.
        /// </summary>
        private Boolean _usedPickupThisKeypress;

        private AbstractPlayerActionTool _actionTool;

        public AbstractInteractable Interactable { get; set; }

        public Pool CurrentPool { get; set; }

        /// <summary>
        /// Starts at 0, so the first use is allowed only once Time.time exceeds ActionToolWaitTime.
        /// The same holds for the alarm tool below.
        /// </summary>
        private float _lastTimeActionToolUsed;

        public AbstractPlayerAlarmTool AlarmTool { get; set; }

        private float _lastTimeAlarmToolUsed;

        public Boolean ActionKeyIsDown;

        /// <summary>
        /// Sunbed whose guest awaits sunscreen. Interact sets it and PlayerUsedCream clears it.
        /// While it is set, other sunbed interactions fire nothing.
        /// </summary>
        private Sunbed currentSunbed;
         
        public PlayerInteractionHandler(Player player)
        {
            _player = player;
            // The config comes from the SceneManager's current scene, not from the player object.
            _playerConfig = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.PlayerConfig;
            _transform = player.transform;
            MovementSpeed = _playerConfig.MovementSpeed;
            InitPlayer();
        }

        private void InitPlayer()
        {
            if (_playerConfig.Autoconfig)
            {
                // Freezing rigidbody rotation keeps physics from tipping or spinning the player.
                _player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
            }

            _body = _transform.FindTransformWithNameInChildren("Body");
            LeftHand = _transform.FindTransformWithNameInChildren("LeftHand");
            RightHand = _transform.FindTransformWithNameInChildren("RightHand");

            if (_body == null)
            {
                Log.Error(Log.Regards.Design, "Could not find 'Body' gameobject in player");
                // Without a Body, both tool setups below are skipped. Missing hands, by contrast,
                // only log and continue.
                return;
            }

            if (LeftHand == null || RightHand == null)
            {
                Log.Error(Log.Regards.Design, "Could not find 'LeftHand' or 'RightHand' in player");
            }

            if (_playerConfig.DefaultActionToolPrefab != null && RightHand != null)
            {
                // Spawned at the origin with the prefab's rotation, then moved onto the hand and
                // parented. SetParent keeps world pose by default, so the tool keeps the prefab's
                // rotation.
                var actionTool =
                    (GameObject) UnityEngine.Object.Instantiate(_playerConfig.DefaultActionToolPrefab, Vector3.zero,
                        _playerConfig.DefaultActionToolPrefab.transform.rotation);
                actionTool.transform.position = RightHand.transform.position;
                actionTool.transform.SetParent(RightHand);
                _actionTool = actionTool.GetComponent<AbstractPlayerActionTool>();
            }

            // _body is non-null here because of the early return above.
            if (_playerConfig.DefaultAlarmToolPrefab != null)
            {
                var alarmTool =
                    (GameObject) UnityEngine.Object.Instantiate(_playerConfig.DefaultAlarmToolPrefab, _body.position,
                        _body.transform.rotation);
                alarmTool.transform.SetParent(_body);
                AlarmTool = alarmTool.GetComponent<AbstractPlayerAlarmTool>();
            }
        }

        /// <summary>
        /// When the player picks/drops something up, the player is frozen first and the pickup animation is played.
        /// When the animation ends the player is unfrozen and the object is picked up/dropped.
        /// </summary>
        public void PickUpPickUp()
        {
            if (CurrentPickup != null)
            {
                // Dropping plays the animation without freezing the player. The drop itself
                // happens in PlayerPickedUpPickup.
                _player.Animator.Play("PickUp");
            }
            else if (PickupablePickUp != null && PickupablePickUp.CanBePickedUp)
            {
                _player.PlayerState.SetMouseRotationStopped(true);
                _player.PlayerState.SetMovementStopped(true);
                _player.Animator.Play("PickUp");
                MonoSingleton<PlayerAnimationEventManager>.Instance.FirePlayerStartedPickingUpPickupEvent(_player,
                    PickupablePickUp);
                //Player gets unlocked at the end of the animation
            }
        }

        //Action key
        public void Action()
        {
            // Set even when neither branch below acts. ResetAction clears it.
            ActionKeyIsDown = true;
            //In case the player has a pickup, use it
            if (CurrentPickup != null)
            {
                if (!_usedPickupThisKeypress)
                {
                    // Only fires the started-using event. The pickup's effect comes from
                    // UsePickup, and repeated Action calls fire again until UsePickup sets the
                    // flag.
                    MonoSingleton<PlayerAnimationEventManager>.Instance.FirePlayerStartedUsingPickupEvent(_player,
                        CurrentPickup);
                }
            }
            //In case the player doesn't have a pickup, use the action tool
            else if (_actionTool != null &&
                     _lastTimeActionToolUsed + _playerConfig.ActionToolWaitTime < Time.time)
            {
                // Stamped before firing, so the next use needs ActionToolWaitTime more seconds.
                // With a wait of 1 and a use at 3.0, the next use is allowed after 4.0.
                _lastTimeActionToolUsed = Time.time;
                MonoSingleton<PlayerAnimationEventManager>.Instance.FirePlayerStartedUsingActionToolEvent(_player,
                    _actionTool);
            }
        }

        public void Alarm()
        {
            // A held pickup that is toggled on blocks the whistle, and Interact checks the same.
            if (CurrentPickup != null && CurrentPickup.IsToggled)
            {
                return;
            }
            // The alarm tool is also unavailable while in the pool.
            if (AlarmTool != null && !PlayerIsInPool &&
                _lastTimeAlarmToolUsed + _playerConfig.AlarmToolWaitTime < Time.time)
            {
                _lastTimeAlarmToolUsed = Time.time;
                MonoSingleton<PlayerAnimationEventManager>.Instance.FirePlayerStartedUsingAlarmToolEvent(_player,
                    AlarmTool);
            }
        }

        public void Interact()
        {
            if (CurrentPickup != null && CurrentPickup.IsToggled)
            {
                return;
            }
            if (Interactable != null)
            {
                switch (Interactable.GetInteractableType())
                {
                    case AbstractInteractable.InteractableType.Parasol:
                        // The cast relies on the type enum matching the class. A mismatch throws
                        // InvalidCastException.
                        var parasol = (Parasol) Interactable;

                        parasol.Interact(() =>
                        {
                            // Only a closed parasol past its wait time reacts. Since this guard
                            // requires Closed, the ternary below yields Hiding here.
                            if (parasol.CurrentState == Parasol.ParasolState.Closed &&
                                parasol.LastTimeInteractedWith + parasol.InteractionWaitTime < Time.time)
                            {
                                parasol.LastTimeInteractedWith = Time.time;
                                parasol.CurrentState =
                                    parasol.CurrentState.Equals(Parasol.ParasolState.Closed)
                                        ? Parasol.ParasolState.Hiding
                                        : Parasol.ParasolState.Closed;
                                parasol.Animator.SetTrigger("SwapMesh");

                                if (parasol.AudioSource != null && parasol.OpeningSound != null)
                                {
                                    parasol.AudioSource.clip = parasol.OpeningSound;
                                    // The volume is read from the GameManager at each play, so
                                    // setting changes apply to the next sound.
                                    parasol.AudioSource.volume = MonoSingleton<GameManager>.Instance.SfxVolume;
                                    parasol.AudioSource.Play();
                                }

                                MonoSingleton<PlayerEventManager>.Instance.FirePlayerUsesInteractableEvent(_player,
                                    parasol);
                            }
                        }
                        );
                        break;
                    case AbstractInteractable.InteractableType.Sunbed:
                        var sunbed = (Sunbed)Interactable; 

                        sunbed.Interact(() =>
                        {
                            // Acts only on a sunbed with a guest while no other sunbed is pending.
                            // The started-using event triggers the rub animation, and the sunbed
                            // is stored for PlayerUsedCream.
                            if (sunbed.Guest != null && currentSunbed == null)
                            {
                                MonoSingleton<PlayerAnimationEventManager>.Instance.FirePlayerStartedUsingInteractableEvent(
                                _player, sunbed);
                                this.currentSunbed = sunbed;
                            }
                        }
                        );
                        break;
                    default:
                        Log.Error(Log.Regards.Development, "Missing switch case label '{0}'",
                            Interactable.GetInteractableType());
                        // Any other interactable type is logged and then ends Interact with
                        // ArgumentOutOfRangeException.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Specifically resets the ability to use a pickup
        /// </summary>
        public void ResetAction()
        {
            // Toggle pickups keep running after the key is released. Others stop here, and the
            // stopped event makes PlayerAnimator clear isShooting.
            if (CurrentPickup != null && !CurrentPickup.IsToggle)
            {
                CurrentPickup.StopUsing();
                MonoSingleton<PlayerAnimationEventManager>.Instance.FirePlayerStoppedUsingPickupEvent(_player,
                    CurrentPickup);
            }
            // Clearing this lets the next key press apply the pickup again.
            _usedPickupThisKeypress = false;
            ActionKeyIsDown = false;
        }

        public bool IsHoldingPickUp()
        {
            return CurrentPickup != null;
        }

        #region Pickups and AnimationEvents

        public void UsePickup()
        {
            //If a pickup is in the player's hands, use it
            if (CurrentPickup != null)
            {
                if (!_usedPickupThisKeypress)
                {
                    CurrentPickup.Use();
                    MonoSingleton<PlayerEventManager>.Instance.FirePlayerUsesPickupableEvent(_player, CurrentPickup);
                    _usedPickupThisKeypress = true;
                }
            }
        }

        public void UseActionTool()
        {
            // _actionTool is assigned only in InitPlayer, when the prefab, Body and RightHand all
            // exist.
            _actionTool.Use();
        }

        /// <summary>
        /// Assigns the held pickup directly, without the speed or HUD updates done in
        /// PlayerPickedUpPickup.
        /// </summary>
        public void SetCurrentPickup(AbstractPickupable pickup)
        {
            CurrentPickup = pickup;
        }

        /// <summary>
        /// This is called by the pickup animation once the pickup is in the middle of the animation and near the player's hand
        /// </summary>
        public void PlayerPickedUpPickup()
        {
            if (CurrentPickup != null)
            {
                if (CurrentPickup.SlowsPlayer)
                {
                    // Dividing by the multiplier undoes the slowdown from pickup. With speed 6 and
                    // multiplier 0.5, the speed is 3 while held and 6 again after the drop.
                    MovementSpeed /= _playerConfig.SpeedMultiplierWithPickUp;
                }
                CurrentPickup.Drop();
                CurrentPickup = null;
                MonoSingleton<HudManager>.Instance.Pickupable = null;
            }
            else
            {
                // PickUpPickUp only starts this path after checking that PickupablePickUp is
                // non-null and can be picked up.
                PickupablePickUp.PickUp();
                CurrentPickup = PickupablePickUp;
                if (PickupablePickUp.SlowsPlayer)
                {
                    MovementSpeed *= _playerConfig.SpeedMultiplierWithPickUp;
                }
                // Undoes the freeze that PickUpPickUp applied before the animation.
                _player.PlayerState.SetMouseRotationStopped(false);
                _player.PlayerState.SetMovementStopped(false);
                MonoSingleton<HudManager>.Instance.Pickupable = CurrentPickup;
            }
        }

        public void PlayerUsedWhistle()
        {
            AlarmTool.Use();
        }

        public void PlayerUsedCream()
        {
            // Uses the sunbed stored by Interact, with the block percentage and duration from the
            // scene's guest config. Clearing it afterwards lets another sunbed be started.
            currentSunbed.Guest.GuestInteractionHandler.ApplySunscreen(MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.PrecentageSunBlock,
                    MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.SecondsSunCream);
            currentSunbed = null;
        }

        #endregion
    }
}
