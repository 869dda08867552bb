using System;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    /// <summary>
    /// Base of the level's objects the player and the guests use. Its trigger makes it the
    /// interactable of the player who walks into it and raises the enters/leaves-interactable
    /// events; a subclass with its own trigger rules overrides them.
    /// </summary>
    public abstract class AbstractInteractable : MonoBehaviour, IInteractable
    {
        public enum InteractableType
        {
            Guest,
            Sunbed,
            Parasol,
            Pool,
            Slide
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player"))
                return;

            Player.Player player = other.GetComponent<Player.Player>();
            if (player == null || player.Interactions == null)
                return;

            // The first interactable the player walks into is kept until the player leaves it.
            if (player.Interactions.Interactable == null && CanInteract())
            {
                player.Interactions.Interactable = this;
            }

            MonoSingleton<PlayerEventManager>.Instance.FirePlayerEntersInteractableTriggerEvent(player, this);
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            if (!other.CompareTag("Player"))
                return;

            Player.Player player = other.GetComponent<Player.Player>();
            if (player == null || player.Interactions == null)
                return;

            // Clears only this object's claim, so leaving it does not drop another interactable.
            if (player.Interactions.Interactable == this)
            {
                player.Interactions.Interactable = null;
            }

            MonoSingleton<PlayerEventManager>.Instance.FirePlayerLeavesInteractableTriggerEvent(player, this);
        }

        /// <summary>
        /// Runs the action at once; isPhysical is for the interactables that move bodies.
        /// </summary>
        public virtual void Interact(Action action, bool isPhysical = false)
        {
            action();
        }

        public virtual bool CanInteract()
        {
            return true;
        }

        public abstract InteractableType GetInteractableType();
    }
}
