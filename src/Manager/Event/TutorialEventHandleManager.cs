/*
 * Shows each one-time tutorial dialog the first time its matching game event arrives, and pauses
 * the game while the dialog is on screen. Start subscribes handlers to the level-loaded event of
 * the SceneManager singleton and to guest and player events of the GuestEventManager and
 * PlayerEventManager singletons. OnDestroy removes the same handlers. Every handler follows one
 * pattern: it returns if its bool flag is already set, and otherwise passes its Inspector-assigned
 * dialog to ShowTutorialMessage and then sets the flag. The flags are instance fields, so a new
 * instance of this component starts with every step unseen.
 */
using UnityEngine;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.UI.Triggerables;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event {
    public class TutorialEventHandleManager : MonoBehaviour  {
        /// <summary>
        /// Each bool below records whether this instance has already handled its step. It starts
        /// false, is only ever set to true, and is never cleared in this class.
        /// </summary>
        private bool _levelWasLoaded;
        /// <summary>
        /// Each dialog field is assigned in the Inspector. An unassigned one stays null, and
        /// ShowTutorialMessage then shows nothing for that step.
        /// </summary>
        [SerializeField]
        private TriggerableDialog _levelLoadedEventDialog;

        private bool _playerUsedPickup;
        [SerializeField]
        private TriggerableDialog _playerUsedPickupDialog;

        private bool _playerUsedInteractable;
        [SerializeField]
        private TriggerableDialog _playerUsedInteractableDialog;

        private bool _playerUsedAlarmTool;
        [SerializeField]
        private TriggerableDialog _playerUsedAlarmToolDialog;

        private bool _playerUsedActionTool;
        [SerializeField]
        private TriggerableDialog _playerUsedActionToolDialog;

        private bool _playerPickedUpPickup;
        [SerializeField]
        private TriggerableDialog _playerPickedUpPickupDialog;

        private bool _playerHasLeftInteractableTrigger;
        [SerializeField]
        private TriggerableDialog _playerLeftInteractableTriggerDialog;

        private bool _playerHasLeftPickupableTrigger;
        [SerializeField]
        private TriggerableDialog _playerLeftPickupableTriggerDialog;

        private bool _playerEntersInteracatbleTrigger;
        [SerializeField]
        private TriggerableDialog _playerEntersInteractableTriggerDialog;

        private bool _playerEntersPickupableTrigger;
        [SerializeField]
        private TriggerableDialog _playerEntersPickupableTriggerDialog;

        private bool _playerDroppedPickup;
        [SerializeField]
        private TriggerableDialog _playerDroppedPickupableDialog;

        private bool _guestKilledByLightning;
        [SerializeField]
        private TriggerableDialog _guestKilledByLightningDialog;

        private bool _guestHitByLightning;
        [SerializeField]
        private TriggerableDialog _guestHitByLightningDialog;

        private bool _guestJoinedQueue;
        [SerializeField]
        private TriggerableDialog _guestJoinedQueueDialog;

        private bool _guestGotLured;
        [SerializeField]
        private TriggerableDialog _guestLuredDialog;

        private bool _guestGotSlapped;
        [SerializeField]
        private TriggerableDialog _guestSlappedDialog;

        private bool _guestGotExtinghuised;
        [SerializeField]
        private TriggerableDialog _guestExtinghuisedDialog;

        private bool _guestEnteredPark;
        [SerializeField]
        private TriggerableDialog _guestEnteredParkDialog;

        private bool _guestClosedParasol;
        [SerializeField]
        private TriggerableDialog _guestClosedParasolDialog;

        private bool _guestCaughtFire;
        [SerializeField]
        private TriggerableDialog _guestCaughtFireDialog;

        private bool _guestBurnedToCrisp;
        [SerializeField]
        private TriggerableDialog _guestBurnedDialog;

        /// <summary>
        /// The handlers are subscribed in Start, so events raised before this component's Start
        /// runs are not seen. Each += here has a matching -= in OnDestroy, and any new subscription
        /// needs its removal added there too.
        /// </summary>
        private void Start () {
            MonoSingleton<SceneManager>.Instance.OnLevelLoadedEvent += OnLevelLoadedEvent;
            
            MonoSingleton<GuestEventManager>.Instance.GuestBurnedToCrispEvent += OnGuestBurnedToCrispEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestCaughtFire += OnGuestCaughtFire;
            MonoSingleton<GuestEventManager>.Instance.GuestClosesParasolEvent += OnGuestClosesParasolEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestEntersParkEvent += OnGuestEntersParkEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsExtinguishedEvent += OnGuestGetsExtinguishedEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestGetSlappedEvent += OnGuestGetSlappedEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsLuredEvent += OnGuestGetsLuredEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestJoinedQueueEvent += OnGuestJoinedQueueEvent;

            MonoSingleton<PlayerEventManager>.Instance.PlayerDroppedPickupableEvent += OnPlayerDroppedPickupableEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerEnteredPickupableTriggerEvent += OnPlayerEnteredPickupableTriggerEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerEntersInteractableTriggerEvent += OnPlayerEntersInteractableTriggerEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerLeavesPickupableTriggerEvent += OnPlayerLeavesPickupableTriggerEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerLeavesInteractableTriggerEvent += OnPlayerLeavesInteractableTriggerEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerPickedUpPickupableEvent += OnPlayerPickedUpPickupableEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesActionToolEvent += OnPlayerUsesActionToolEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesAlarmToolEvent += OnPlayerUsesAlarmToolEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent += OnPlayerUsesInteractableEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesPickupableEvent += OnPlayerUsesPickupableEvent;
        }

        /// <summary>
        /// Returns early once the flag is set, so only the first level-loaded notification in this
        /// instance's lifetime opens the dialog, even if more levels load afterwards.
        /// </summary>
        private void OnLevelLoadedEvent() {
            if (_levelWasLoaded) {
                return;
            }

            // The flag is set after ShowTutorialMessage whether or not a dialog was assigned. A
            // null dialog therefore still marks the step as done, and the step is never retried.
            ShowTutorialMessage(_levelLoadedEventDialog);
            _levelWasLoaded = true;
        }

        /// <summary>
        /// The player and pickup arguments are ignored because only the fact that the event
        /// occurred matters, so using any pickup counts.
        /// </summary>
        private void OnPlayerUsesPickupableEvent(Player.Player player, AbstractPickupable pickup) {
            if (_playerUsedPickup) {
                return;
            }

            ShowTutorialMessage(_playerUsedPickupDialog);
            _playerUsedPickup = true;
        }

        /// <summary>
        /// The first use of any interactable opens the dialog, whichever player triggers it.
        /// </summary>
        private void OnPlayerUsesInteractableEvent(Player.Player player, AbstractInteractable interactable) {
            if (_playerUsedInteractable) {
                return;
            }

            ShowTutorialMessage(_playerUsedInteractableDialog);
            _playerUsedInteractable = true;
        }

        /// <summary>
        /// Alarm tools are not told apart, so the first alarm tool used, of any type, shows the
        /// dialog.
        /// </summary>
        private void OnPlayerUsesAlarmToolEvent(Player.Player player, AbstractPlayerAlarmTool alarmTool) {
            if (_playerUsedAlarmTool) {
                return;
            }

            ShowTutorialMessage(_playerUsedAlarmToolDialog);
            _playerUsedAlarmTool = true;
        }

        /// <summary>
        /// Nothing here checks whether another dialog is already open. If two events arrive close
        /// together, both dialogs are activated and the game is paused a second time.
        /// </summary>
        private void OnPlayerUsesActionToolEvent(Player.Player player, AbstractPlayerActionTool actionTool) {
            if (_playerUsedActionTool) {
                return;
            }

            ShowTutorialMessage(_playerUsedActionToolDialog);
            _playerUsedActionTool = true;
        }

        /// <summary>
        /// Picking up and dropping have separate flags, so each one gets its own first-time dialog.
        /// </summary>
        private void OnPlayerPickedUpPickupableEvent(Player.Player player, AbstractPickupable pickup) {
            if (_playerPickedUpPickup) {
                return;
            }

            ShowTutorialMessage(_playerPickedUpPickupDialog);
            _playerPickedUpPickup = true;
        }

        /// <summary>
        /// The leaving and entering steps are tracked independently and no order between them is
        /// enforced. The dialogs appear in whatever order their events arrive.
        /// </summary>
        private void OnPlayerLeavesInteractableTriggerEvent(Player.Player player, AbstractInteractable interactable) {
            if (_playerHasLeftInteractableTrigger) {
                return;
            }

            ShowTutorialMessage(_playerLeftInteractableTriggerDialog);
            _playerHasLeftInteractableTrigger = true;
        }

        /// <summary>
        /// This flag is separate from the interactable-trigger flag, so leaving a pickupable
        /// trigger and leaving an interactable trigger each show their own dialog once.
        /// </summary>
        private void OnPlayerLeavesPickupableTriggerEvent(Player.Player player, AbstractPickupable pickup) {
            if (_playerHasLeftPickupableTrigger) {
                return;
            }

            ShowTutorialMessage(_playerLeftPickupableTriggerDialog);
            _playerHasLeftPickupableTrigger = true;
        }

        /// <summary>
        /// This handler checks and sets _playerEntersInteracatbleTrigger. That field must stay
        /// distinct from _playerEntersPickupableTrigger, or one step would silence the other.
        /// </summary>
        private void OnPlayerEntersInteractableTriggerEvent(Player.Player player, AbstractInteractable interactable) {
            if (_playerEntersInteracatbleTrigger) {
                return;
            }

            ShowTutorialMessage(_playerEntersInteractableTriggerDialog);
            _playerEntersInteracatbleTrigger = true;
        }

        private void OnPlayerEnteredPickupableTriggerEvent(Player.Player player, AbstractPickupable pickup) {
            if (_playerEntersPickupableTrigger) {
                return;
            }

            ShowTutorialMessage(_playerEntersPickupableTriggerDialog);
            _playerEntersPickupableTrigger = true;
        }

        /// <summary>
        /// The pickup argument is not read, so dropping any pickupable counts as the first drop.
        /// </summary>
        private void OnPlayerDroppedPickupableEvent(Player.Player player, AbstractPickupable pickup) {
            if (_playerDroppedPickup) {
                return;
            }

            ShowTutorialMessage(_playerDroppedPickupableDialog);
            _playerDroppedPickup = true;
        }

        /// <summary>
        /// Uses the same once-only pattern for the killed-by-lightning dialog. The guest argument
        /// is not read.
        /// </summary>
        private void OnGuestKilledByLightningEvent(Guest.Guest guset) {
            if (_guestKilledByLightning) {
                return;
            }

            ShowTutorialMessage(_guestKilledByLightningDialog);
            _guestKilledByLightning = true;
        }

        /// <summary>
        /// The entrance argument is ignored, so a guest joining the queue at any entrance counts.
        /// </summary>
        private void OnGuestJoinedQueueEvent(Guest.Guest guest, Level.Entrance entrance) {
            if (_guestJoinedQueue) {
                return;
            }

            ShowTutorialMessage(_guestJoinedQueueDialog);
            _guestJoinedQueue = true;
        }

        /// <summary>
        /// This flag is separate from the killed-by-lightning flag, so being hit and being killed
        /// each have their own first-time dialog.
        /// </summary>
        private void OnGuestHitByLightningEvent(Guest.Guest guest) {
            if (_guestHitByLightning) {
                return;
            }

            ShowTutorialMessage(_guestHitByLightningDialog);
            _guestHitByLightning = true;
        }

        /// <summary>
        /// The guest and player arguments are ignored here, as they are in OnGuestGetSlappedEvent.
        /// </summary>
        private void OnGuestGetsLuredEvent(Guest.Guest guest, Player.Player player) {
            if (_guestGotLured) {
                return;
            }

            ShowTutorialMessage(_guestLuredDialog);
            _guestGotLured = true;
        }

        private void OnGuestGetSlappedEvent(Guest.Guest guest, Player.Player player) {
            if (_guestGotSlapped) {
                return;
            }

            ShowTutorialMessage(_guestSlappedDialog);
            _guestGotSlapped = true;
        }

        /// <summary>
        /// This flag is independent of the caught-fire flag, so this dialog's once-only guard does
        /// not depend on whether the caught-fire dialog has shown.
        /// </summary>
        private void OnGuestGetsExtinguishedEvent(Guest.Guest guest) {
            if (_guestGotExtinghuised) {
                return;
            }

            ShowTutorialMessage(_guestExtinghuisedDialog);
            _guestGotExtinghuised = true;
        }

        private void OnGuestEntersParkEvent(Guest.Guest guest, Level.Entrance entrance) {
            if (_guestEnteredPark) {
                return;
            }

            ShowTutorialMessage(_guestEnteredParkDialog);
            _guestEnteredPark = true;
        }

        /// <summary>
        /// The parasol argument is not read, so any parasol being closed triggers the step.
        /// </summary>
        private void OnGuestClosesParasolEvent(Guest.Guest guest, Parasol parasol) {
            if (_guestClosedParasol) {
                return;
            }

            ShowTutorialMessage(_guestClosedParasolDialog);
            _guestClosedParasol = true;
        }

        private void OnGuestCaughtFire(Guest.Guest guest) {
            if (_guestCaughtFire) {
                return;
            }

            ShowTutorialMessage(_guestCaughtFireDialog);
            _guestCaughtFire = true;
        }

        /// <summary>
        /// The burned dialog shows only the first time any guest burns. Later guests burning do
        /// nothing.
        /// </summary>
        private void OnGuestBurnedToCrispEvent(Guest.Guest guest) {
            if (_guestBurnedToCrisp) {
                return;
            }

            ShowTutorialMessage(_guestBurnedDialog);
            _guestBurnedToCrisp = true;
        }

        /// <summary>
        /// Takes a Component rather than a TriggerableDialog, so the GameObject of any component
        /// can be activated. The != null test uses Unity's overloaded equality, so a destroyed
        /// dialog is treated like an unassigned one and the game is not paused.
        /// </summary>
        private static void ShowTutorialMessage(Component dialog) {
            if (dialog != null) {
                // Pausing goes through the GameManager.Paused setter before the dialog is
                // activated. That setter sets Time.timeScale to 0, resets the cursor and raises
                // PauseStateChangedEvent. This class never unpauses.
                MonoSingleton<GameManager>.Instance.Paused = true;
                dialog.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Removes the handlers added in Start when this component is destroyed.
        /// </summary>
        private void OnDestroy() {
            // Without these removals, the event managers would keep references to this component
            // and keep invoking its handlers after it is destroyed.
            MonoSingleton<SceneManager>.Instance.OnLevelLoadedEvent -= OnLevelLoadedEvent;

            MonoSingleton<GuestEventManager>.Instance.GuestBurnedToCrispEvent -= OnGuestBurnedToCrispEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestCaughtFire -= OnGuestCaughtFire;
            MonoSingleton<GuestEventManager>.Instance.GuestClosesParasolEvent -= OnGuestClosesParasolEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestEntersParkEvent -= OnGuestEntersParkEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsExtinguishedEvent -= OnGuestGetsExtinguishedEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestGetSlappedEvent -= OnGuestGetSlappedEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsLuredEvent -= OnGuestGetsLuredEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestJoinedQueueEvent -= OnGuestJoinedQueueEvent;

            MonoSingleton<PlayerEventManager>.Instance.PlayerDroppedPickupableEvent -= OnPlayerDroppedPickupableEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerEnteredPickupableTriggerEvent -= OnPlayerEnteredPickupableTriggerEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerEntersInteractableTriggerEvent -= OnPlayerEntersInteractableTriggerEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerLeavesPickupableTriggerEvent -= OnPlayerLeavesPickupableTriggerEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerLeavesInteractableTriggerEvent -= OnPlayerLeavesInteractableTriggerEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerPickedUpPickupableEvent -= OnPlayerPickedUpPickupableEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesActionToolEvent -= OnPlayerUsesActionToolEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesAlarmToolEvent -= OnPlayerUsesAlarmToolEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent -= OnPlayerUsesInteractableEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesPickupableEvent -= OnPlayerUsesPickupableEvent;
        }
    }
}
