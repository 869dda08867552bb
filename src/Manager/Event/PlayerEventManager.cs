/*
 * Central hub for gameplay events about players. Callers report what a player did: moving,
 * entering or leaving trigger zones of pickups and interactables, picking up, dropping or using
 * items, entering or leaving a pool, using tools, or slapping or luring several guests. The
 * matching Fire method then raises that event for every subscriber, in subscription order. Each
 * Fire method forwards its arguments untouched, so listeners see exactly what the reporting code
 * passed. ResetSubscribedEventHandlers detaches listeners in bulk, so anything registered before a
 * reset must subscribe again to keep receiving events.
 */
namespace PoolPartyPanic.Assets.Scripts.Manager.Event;

using Guest;
using Level.Interactable;
using Level.Interactable.Pool;
using Level.Pickupable;
using Player;
using Player.PlayerActionTools;
using Player.PlayerAlarmTools;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class PlayerEventManager : MonoSingleton<PlayerEventManager>
{
    /// <summary>
    /// This is the one event the reset leaves intact, so listeners attached to it survive
    /// ResetSubscribedEventHandlers.
    /// </summary>
    public delegate void PlayerLoadedInLevel(Player player);
    public event PlayerLoadedInLevel PlayerLoadedEvent;

    /// <summary>
    /// Vector3 is a struct, so each handler receives its own copy of movement and cannot change the
    /// caller's value.
    /// </summary>
    public delegate void PlayerMovedEventHandler(Player player,Vector3 movement);
    public event PlayerMovedEventHandler PlayerMovedEvent;

    public delegate void PlayerEnteredPickupableTriggerEventHandler(Player player, AbstractPickupable pickup);
    public event PlayerEnteredPickupableTriggerEventHandler PlayerEnteredPickupableTriggerEvent;

    public delegate void PlayerLeavesPickupableTriggerEventHandler(Player player, AbstractPickupable pickup);
    public event PlayerLeavesPickupableTriggerEventHandler PlayerLeavesPickupableTriggerEvent;

    public delegate void PlayerPickedUpPickupableEventHandler(Player player, AbstractPickupable pickup);
    public event PlayerPickedUpPickupableEventHandler PlayerPickedUpPickupableEvent;

    public delegate void PlayerDroppedPickupableEventHandler(Player player, AbstractPickupable pickup);
    public event PlayerDroppedPickupableEventHandler PlayerDroppedPickupableEvent;

    public delegate void PlayerUsesPickupableEventHandler(Player player, AbstractPickupable pickup);
    public event PlayerUsesPickupableEventHandler PlayerUsesPickupableEvent;

    public delegate void PlayerEntersInteractableTriggerEventHandler(Player player, AbstractInteractable interactable);
    public event PlayerEntersInteractableTriggerEventHandler PlayerEntersInteractableTriggerEvent;

    public delegate void PlayerLeavesInteractableTriggerEventHandler(Player player, AbstractInteractable interactable);
    public event PlayerLeavesInteractableTriggerEventHandler PlayerLeavesInteractableTriggerEvent;

    public delegate void PlayerUsesInteracableEventHandler(Player player, AbstractInteractable interactable);
    public event PlayerUsesInteracableEventHandler PlayerUsesInteractableEvent;

    public delegate void PlayerEnteredPoolEventHandler(Player player, Pool pool);
    public event PlayerEnteredPoolEventHandler PlayerEnteredPoolEvent;

    public delegate void PlayerExitedPoolEventHandler(Player player, Pool pool);
    public event PlayerExitedPoolEventHandler PlayerExitedPoolEvent;

    public delegate void PlayerUsesActionToolEventHandler(Player player, AbstractPlayerActionTool actionTool);
    public event PlayerUsesActionToolEventHandler PlayerUsesActionToolEvent;

    public delegate void PlayerUsesAlarmToolEventHandler(Player player, AbstractPlayerAlarmTool alarmTool);
    public event PlayerUsesAlarmToolEventHandler PlayerUsesAlarmToolEvent;

    /// <summary>
    /// Unlike every other handler here, this one takes the tool before the player, so subscribers
    /// must declare parameters in that order.
    /// </summary>
    public delegate void AlarmToolOffCooldownEventHandler(AbstractPlayerAlarmTool alarmTool,Player player);
    public event AlarmToolOffCooldownEventHandler AlarmToolOffCooldownEvent;

    /// <summary>
    /// The list is passed as the same instance the caller holds. A handler that adds or removes
    /// guests changes what later handlers and the caller see.
    /// </summary>
    public delegate void PlayerSlappedMultipleGuestsEventHandler(Player player,List<Guest> guests);
    public event PlayerSlappedMultipleGuestsEventHandler PlayerSlappedMultipleGuestsEvent;

    public delegate void PlayerLuredMultipleGuestsEventHandler(Player player, List<Guest> guests);
    public event PlayerLuredMultipleGuestsEventHandler PlayerLuredMultipleGuestsEvent;

    /// <summary>
    /// Assigning null to a field-like event works only inside this class; outside code can only add
    /// or remove handlers. After this runs, every event except PlayerLoadedEvent has no
    /// subscribers, and firing those events does nothing until someone subscribes again.
    /// </summary>
    public void ResetSubscribedEventHandlers() {
        PlayerEnteredPickupableTriggerEvent = null;
        PlayerLeavesPickupableTriggerEvent = null;
        PlayerPickedUpPickupableEvent = null;
        PlayerDroppedPickupableEvent = null;
        PlayerUsesPickupableEvent = null;
        PlayerEntersInteractableTriggerEvent = null;
        PlayerLeavesInteractableTriggerEvent = null;
        PlayerUsesInteractableEvent = null;
        PlayerUsesActionToolEvent = null;
        PlayerUsesAlarmToolEvent = null;
        AlarmToolOffCooldownEvent = null;
        PlayerSlappedMultipleGuestsEvent = null;
        PlayerLuredMultipleGuestsEvent = null;
        PlayerEnteredPoolEvent = null;
        PlayerExitedPoolEvent = null;
        PlayerMovedEvent = null;
    }

    /// <summary>
    /// If no one has subscribed yet, ?.Invoke skips the call. A load reported before any listener
    /// registers is therefore lost rather than queued or thrown.
    /// </summary>
    public void FirePlayerLoadedEvent(Player player) { 
        this.PlayerLoadedEvent?.Invoke(player);
    }

    public void FirePlayerEnteredPickupTriggerEvent(Player player, AbstractPickupable pickup)
    {
        this.PlayerEnteredPickupableTriggerEvent?.Invoke(player, pickup);
    }

    public void FirePlayerLeavesPickupableTriggerEvent(Player player, AbstractPickupable pickup)
    {
        this.PlayerLeavesPickupableTriggerEvent?.Invoke(player, pickup);
    }

    public void FirePlayerPickedUpPickupableEvent(Player player, AbstractPickupable pickup)
    {
        this.PlayerPickedUpPickupableEvent?.Invoke(player, pickup);
    }

    public void FirePlayerDroppedPickupableEvent(Player player, AbstractPickupable pickup)
    {
        this.PlayerDroppedPickupableEvent?.Invoke(player, pickup);
    }

    public void FirePlayerUsesPickupableEvent(Player player, AbstractPickupable pickup)
    {
        this.PlayerUsesPickupableEvent?.Invoke(player, pickup);
    }

    public void FirePlayerUsesActionToolEvent(Player player, AbstractPlayerActionTool actionTool)
    {
        this.PlayerUsesActionToolEvent?.Invoke(player, actionTool);
    }

    public void FirePlayerUsesAlarmToolEvent(Player player, AbstractPlayerAlarmTool alarmTool)
    {
        this.PlayerUsesAlarmToolEvent?.Invoke(player, alarmTool);
    }

    /// <summary>
    /// Arguments go through in tool-then-player order to match AlarmToolOffCooldownEventHandler.
    /// </summary>
    public void FireAlarmToolOffCooldownEvent(AbstractPlayerAlarmTool alarmtool,Player player)
    {
        this.AlarmToolOffCooldownEvent?.Invoke(alarmtool,player);
    }

    public void FirePlayerEntersInteractableTriggerEvent(Player player, AbstractInteractable interactable)
    {
        this.PlayerEntersInteractableTriggerEvent?.Invoke(player, interactable);
    }

    public void FirePlayerUsesInteractableEvent(Player player, AbstractInteractable interactable)
    {
        this.PlayerUsesInteractableEvent?.Invoke(player, interactable);
    }

    public void FirePlayerLeavesInteractableTriggerEvent(Player player, AbstractInteractable interactable)
    {
        this.PlayerLeavesInteractableTriggerEvent?.Invoke(player, interactable);
    }

    /// <summary>
    /// guests is forwarded as is; a null or empty list reaches subscribers unchanged, because
    /// nothing here checks its contents.
    /// </summary>
    public void FirePlayerSlappedMultipleGuestsEvent(Player player, List<Guest> guests)
    {
        this.PlayerSlappedMultipleGuestsEvent?.Invoke(player, guests);
    }
    public void FirePlayerLuredMultipleGuestsEvent(Player player,List<Guest> guests)
    {
        this.PlayerLuredMultipleGuestsEvent?.Invoke(player, guests);
    }

    /// <summary>
    /// Entry and exit are separate calls, and nothing here checks that an exit follows an entry for
    /// the same pool.
    /// </summary>
    public void FirePlayerEnteredPoolEvent(Player player,Pool pool)
    {
        this.PlayerEnteredPoolEvent?.Invoke(player, pool);
    }

    public void FirePlayerExitedPoolEvent(Player player, Pool pool)
    {
        this.PlayerExitedPoolEvent?.Invoke(player, pool);
    }

    /// <summary>
    /// Handlers run synchronously on the caller's path, so a slow listener delays whatever code
    /// reported the movement.
    /// </summary>
    public void FirePlayerMovedEvent(Player player, Vector3 movement)
    {
        this.PlayerMovedEvent?.Invoke(player, movement);
    }
}
