using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    // TODO(issue 4): placeholder, the parasol is written for real there.
    public class Parasol : AbstractInteractable
    {
        public enum ParasolState
        {
            Closed,
            Hiding,
            Opened
        }

        public ParasolState CurrentState { get; set; }

        public float LastTimeInteractedWith { get; set; }

        public float InteractionWaitTime { get; set; }

        public Animator Animator { get; set; }

        public AudioSource AudioSource { get; set; }

        public AudioClip OpeningSound { get; set; }

        public AudioClip ClosingSound { get; set; }

        public override InteractableType GetInteractableType()
        {
            return InteractableType.Parasol;
        }
    }
}
