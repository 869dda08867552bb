/*
 * Walks a new guest to a random entrance, queues it and lets it in. Perform picks an entrance and
 * ends once the guest is within 10 units, handing over to walkTroughEntrance. That coroutine joins
 * the line, waits to be first and close, and waits the gate time. It then walks the guest forward
 * and passes control to WalkingState through StateFinished.
 */
using System.Collections;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
	public class EnterParkState : IGuestState
	{
		public IEnumerator Perform(Guest guest)
		{
			Entrance entrance = null;
			try
			{
				var entrances = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.Entrance;
				// The integer Random.Range excludes its upper bound, so with no entrances the
				// index is 0 and the warning branch ends the state.
				var gateNumber = Random.Range(0, entrances.Count);
				if (gateNumber < entrances.Count && entrances[gateNumber]!=null)
				{
					entrance = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.Entrance[gateNumber];
					guest.Agent.SetDestination(entrance.transform.position);
				}
				else
				{
					Log.Warn(Log.Regards.Design, "List of entrances might be empty, amount of entrances [{0}]", entrances.Count);
					yield break;
				}
			}
			catch (System.NullReferenceException e)
			{
				// A missing scene setup ends the state without a log.
				yield break;
			}

			yield return new WaitUntil(() => guest.Agent.enabled && !float.IsInfinity(guest.Agent.remainingDistance) &&
			                                 guest.Agent.remainingDistance < 10f);

			guest.StartCoroutine(walkTroughEntrance(guest, entrance));
		}

		private IEnumerator walkTroughEntrance(Guest guest, Entrance entrance)
		{
			entrance.AddGuest(guest);
			MonoSingleton<GuestEventManager>.Instance.FireGuestJoinedQueueEvent(guest, entrance);
			yield return new WaitForSecondsRealtime(0.5f);

			// The guest must be within 1 unit and at index 0 of the line, so later guests wait
			// behind it.
			yield return new WaitUntil(() => guest.Agent.enabled && !float.IsInfinity(guest.Agent.remainingDistance) &&
			                                 guest.Agent.remainingDistance < 1f && entrance.GuestsInLine.IndexOf(guest) == 0);


			// Real-time waits ignore the game's time scale.
			yield return new WaitForSecondsRealtime(
				MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.SecondsAtGate );
			guest.IsInPark = true;

			if (entrance != null)
			{
				entrance.RemoveGuest(guest);

				var frontPosition = entrance.transform.position + entrance.transform.forward *
					MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.DistanceFowardAtEnter;

				guest.Agent.SetDestination(frontPosition);
				yield return new WaitForSecondsRealtime(0.5f);

				yield return new WaitUntil(() => guest.Agent.enabled && !float.IsInfinity(guest.Agent.remainingDistance) &&
				                                 guest.Agent.remainingDistance < 1f);

				guest.StateController.StateFinished(this, new WalkingState());

				MonoSingleton<GuestEventManager>.Instance.FireGuestEntersParkEvent(guest, entrance);

				MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(guest,
					MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.EntersPark);

				// Only after entering are the guest and its raycast points moved to the Guest
				// layer. That is a layer CheckInShadow counts as a blocking hit.
				guest.transform.gameObject.layer = LayerMask.NameToLayer("Guest");
				guest.RaycastHitTransforms.ForEach(t => t.gameObject.layer = LayerMask.NameToLayer("Guest"));
			}
		}

		public GuestStates GetState() => GuestStates.EnterPark;
	}
}
