using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    /// <summary>
    /// A parasol over a sunbed. The player opens a closed one (Hiding while it opens); once
    /// InteractionWaitTime has passed since that use it is Opened, and a guest standing up from
    /// the sunbed may close it again.
    /// </summary>
    public class Parasol : AbstractInteractable
    {
        public enum ParasolState
        {
            Closed,
            Hiding,
            Opened
        }

        public ParasolState CurrentState;

        public float LastTimeInteractedWith { get; set; }

        public float InteractionWaitTime = 1f;

        /// <summary>
        /// Its "SwapMesh" trigger swaps the closed mesh and the opened one.
        /// </summary>
        public Animator Animator;

        public AudioSource AudioSource;

        public AudioClip OpeningSound;

        public AudioClip ClosingSound;

        private void Update()
        {
            if (CurrentState == ParasolState.Hiding && LastTimeInteractedWith + InteractionWaitTime < Time.time)
            {
                CurrentState = ParasolState.Opened;
            }
        }

        public override InteractableType GetInteractableType()
        {
            return InteractableType.Parasol;
        }
    }
}
