/*
 * Runs a given action on use, with a physical flag, and reports its type.
 */
using System;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    public interface IInteractable
    {
        void Interact(Action action, bool physical = false);

        AbstractInteractable.InteractableType GetInteractableType();
    }
}
