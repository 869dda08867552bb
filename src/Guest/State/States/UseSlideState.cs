/*
 * Drives a guest onto the nearest slide as one coroutine step of the guest state machine. Perform
 * picks the closest slide from SlideManager and falls back to wandering when there is none. When
 * the slide is more than 4 units away, it hands control to a WalkingTowardsState that re-enters a
 * fresh UseSlideState on arrival. Near enough, it disables the NavMesh agent, has the slide run
 * its slide coroutine, waits for the ride to end, rewards satisfaction and returns to wandering.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class UseSlideState : IGuestState
    {
        /// <summary>
        /// The wait in Perform ends only while this is false; this class itself never sets it.
        /// </summary>
        public bool IsOnSlide;
        
        public IEnumerator Perform(Guest guest)
        {
            Slide slide = ChooseSlide(guest);
            if (slide == null)
            {
                yield return new WaitUntil(() => guest.Agent.enabled);
                guest.StateController.OverrideCurrentState(new WalkingState());
                yield break;
            }
            // go to the slide first
            if (Vector3.Distance(slide.transform.position, guest.transform.position) > 4f)
            {
                // A new instance is queued so the slide is chosen again from the arrival point.
                IGuestState walkingTowards = new WalkingTowardsState(slide.transform.position, new UseSlideState());
                guest.StateController.OverrideCurrentState(walkingTowards);
                yield break;
            }
            guest.Agent.enabled = false;
            
            slide.Interact(() =>
            {
                slide.StartCoroutine(slide.DoSlide(guest.gameObject));
            }, false);
            yield return new WaitUntil(() => !IsOnSlide && guest.Agent.enabled);
            MonoSingleton<GuestEventManager>
                .Instance.FireGuestGetsSatisfiedEvent(guest, 
                    MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.UsedSlide);

            
            guest.StateController.StateFinished(this, new WalkingState());
        }

        private Slide ChooseSlide(Guest guest)
        {
            if (guest.Agent.isOnNavMesh)
                guest.Agent.Resume();
            float dist = 0;
            Slide closestSlide = null;
            var slides = MonoSingleton<SlideManager>.Instance.Slides;
            foreach (var tmpSlide in slides)
            {
                float tmpDist = Vector3.Distance(guest.transform.position,
                    tmpSlide.gameObject.transform.position);
                // A dist of 0 means no slide has been picked yet: for slides at 10, 6 and 8 units
                // the pick goes 10, then 6, and 8 is skipped; an empty list returns null.
                if (dist <= tmpDist && dist != 0) continue;
                dist = tmpDist;
                closestSlide = tmpSlide;
            }

            return closestSlide;
        }
        
        public GuestStates GetState()
        {
            return GuestStates.UsingSlide;
        }
    }
}
