using System;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    // TODO(issue 3): placeholder, the shared interactable behaviour is written for real there.
    public abstract class AbstractInteractable : MonoBehaviour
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
        }

        protected virtual void OnTriggerExit(Collider other)
        {
        }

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
