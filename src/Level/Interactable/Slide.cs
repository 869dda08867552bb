using System.Collections;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    /// <summary>
    /// Carries a guest from the top of the slide to its end in SecondsToSlide, with the guest's
    /// agent off for the ride.
    /// </summary>
    public class Slide : AbstractInteractable
    {
        public Transform Top;
        public Transform End;
        public float SecondsToSlide = 2f;

        public IEnumerator DoSlide(GameObject user)
        {
            var guest = user.GetComponent<Guest.Guest>();
            // The guest's UseSlideState keeps the agent off while IsOnSlide is set.
            var slideState = guest.StateController.CurrentState as UseSlideState;
            if (slideState != null)
            {
                slideState.IsOnSlide = true;
            }

            guest.Agent.enabled = false;
            var ridden = 0f;
            while (ridden < SecondsToSlide)
            {
                user.transform.position = Vector3.Lerp(Top.position, End.position, ridden / SecondsToSlide);
                ridden += Time.deltaTime;
                yield return null;
            }

            user.transform.position = End.position;
            if (slideState != null)
            {
                slideState.IsOnSlide = false;
            }
            guest.Agent.enabled = true;
        }

        public override InteractableType GetInteractableType()
        {
            return InteractableType.Slide;
        }
    }
}
