/*
 * Relays player animation phases to listeners. Callers invoke a Fire method at the start or end of
 * picking up, dropping or using a pickup, using an interactable, or using an action or alarm tool.
 * That method raises the matching event, passing the player and the object involved. Every start
 * event has a stop partner with the same signature, so a listener can bracket an animation by
 * handling both. No method here clears subscriptions, so handlers stay attached until they
 * unsubscribe themselves.
 */
namespace PoolPartyPanic.Assets.Scripts.Manager.Event;

using Level.Interactable;
using Level.Pickupable;
using Player;
using Player.PlayerActionTools;
using Player.PlayerAlarmTools;
using UnityEngine;
using Utils;


public class PlayerAnimationEventManager : MonoSingleton<PlayerAnimationEventManager>
{
    /// <summary>
    /// Every handler type in this class takes the player first and the affected object second.
    /// Subscribers run synchronously in subscription order. An exception thrown by one handler
    /// skips the remaining handlers and propagates to whoever called the Fire method.
    /// </summary>
    public delegate void PlayerStartedPickingUpPickupEventHandler(Player player, AbstractPickupable pickup);

    public event PlayerStartedPickingUpPickupEventHandler PlayerStartedPickingUpPickupEvent;


    public delegate void PlayerStoppedPickingUpPickupEventHandler(Player player, AbstractPickupable pickup);

    public event PlayerStoppedPickingUpPickupEventHandler PlayerStoppedPickingUpPickupEvent;


    public delegate void PlayerStartedDroppingPickupEventHandler(Player player, AbstractPickupable pickup);

    public event PlayerStartedDroppingPickupEventHandler PlayerStartedDroppingPickupEvent;


    public delegate void PlayerStoppedDroppingPickupEventHandler(Player player, AbstractPickupable pickup);

    public event PlayerStoppedDroppingPickupEventHandler PlayerStoppedDroppingPickupEvent;


    public delegate void PlayerStartedUsingPickupEventHandler(Player player, AbstractPickupable pickup);

    public event PlayerStartedUsingPickupEventHandler PlayerStartedUsingPickupEvent;


    public delegate void PlayerStoppedUsingPickupEventHandler(Player player, AbstractPickupable pickup);

    public event PlayerStoppedUsingPickupEventHandler PlayerStoppedUsingPickupEvent;


    /// <summary>
    /// Interactable events carry an AbstractInteractable rather than a pickup, so a listener for
    /// both kinds of use must subscribe to each pair separately.
    /// </summary>
    public delegate void PlayerStartedUsingInteractableEventHandler(Player player, AbstractInteractable interactable);

    public event PlayerStartedUsingInteractableEventHandler PlayerStartedUsingInteractableEvent;


    public delegate void PlayerStoppedUsingInteractableEventHandler(Player player, AbstractInteractable interactable);

    public event PlayerStoppedUsingInteractableEventHandler PlayerStoppedUsingInteractableEvent;


    /// <summary>
    /// Tool events are split by tool family: action tools use this pair and alarm tools use the
    /// pair below, each typed to its own abstract base.
    /// </summary>
    public delegate void PlayerStartedUsingActionToolEventHandler(Player player, AbstractPlayerActionTool actionTool);


    public event PlayerStartedUsingActionToolEventHandler PlayerStartedUsingActionToolEvent;


    public delegate void PlayerStoppedUsingActionToolEventHandler(Player player, AbstractPlayerActionTool actionTool);

    public event PlayerStoppedUsingActionToolEventHandler PlayerStoppedUsingActionToolEvent;


    public delegate void PlayerStartedUsingAlarmToolEventHandler(Player player, AbstractPlayerAlarmTool alarmTool);

    public event PlayerStartedUsingAlarmToolEventHandler PlayerStartedUsingAlarmToolEvent;


    public delegate void PlayerStoppedUsingAlarmToolEventHandler(Player player, AbstractPlayerAlarmTool alarmTool);

    public event PlayerStoppedUsingAlarmToolEventHandler PlayerStoppedUsingAlarmToolEvent;




    /// <summary>
    /// The null-conditional invoke makes firing with no subscribers do nothing, so callers need not
    /// check for listeners before reporting an animation step.
    /// </summary>
    public void FirePlayerStartedPickingUpPickupEvent(Player player, AbstractPickupable pickup)
    {
        this.PlayerStartedPickingUpPickupEvent?.Invoke(player, pickup);
    }

    public void FirePlayerStoppedPickingUpPickupEvent(Player player, AbstractPickupable pickup)
    {
        this.PlayerStoppedPickingUpPickupEvent?.Invoke(player, pickup);
    }

    public void FirePlayerStartedDroppingPickupEvent(Player player, AbstractPickupable pickup)
    {
        this.PlayerStartedDroppingPickupEvent?.Invoke(player, pickup);
    }

    public void FirePlayerStoppedDroppingPickupEvent(Player player, AbstractPickupable pickup)
    {
        this.PlayerStoppedDroppingPickupEvent?.Invoke(player, pickup);
    }

    /// <summary>
    /// Only forwards its arguments; a null player or pickup reaches every subscriber unchanged,
    /// because nothing here validates it.
    /// </summary>
    public void FirePlayerStartedUsingPickupEvent(Player player, AbstractPickupable pickup)
    {
        this.PlayerStartedUsingPickupEvent?.Invoke(player, pickup);
    }

    public void FirePlayerStoppedUsingPickupEvent(Player player, AbstractPickupable pickup)
    {
        this.PlayerStoppedUsingPickupEvent?.Invoke(player, pickup);
    }

    public void FirePlayerStartedUsingInteractableEvent(Player player, AbstractInteractable interactable)
    {
        this.PlayerStartedUsingInteractableEvent?.Invoke(player, interactable);
    }

    public void FirePlayerStoppedUsingInteractableEvent(Player player, AbstractInteractable interactable)
    {
        this.PlayerStoppedUsingInteractableEvent?.Invoke(player, interactable);
    }

    public void FirePlayerStartedUsingActionToolEvent(Player player, AbstractPlayerActionTool actionTool)
    {
        this.PlayerStartedUsingActionToolEvent?.Invoke(player, actionTool);
    }

    public void FirePlayerStoppedUsingActionToolEvent(Player player, AbstractPlayerActionTool actionTool)
    {
        this.PlayerStoppedUsingActionToolEvent?.Invoke(player, actionTool);
    }

    public void FirePlayerStartedUsingAlarmToolEvent(Player player, AbstractPlayerAlarmTool alarmTool)
    {
        this.PlayerStartedUsingAlarmToolEvent?.Invoke(player, alarmTool);
    }

    /// <summary>
    /// Nothing tracks whether a matching start event fired earlier, so a stop call with no prior
    /// start still reaches every subscriber.
    /// </summary>
    public void FirePlayerStoppedUsingAlarmToolEvent(Player player, AbstractPlayerAlarmTool alarmTool)
    {
        this.PlayerStoppedUsingAlarmToolEvent?.Invoke(player, alarmTool);
    }
}
