/*
 * Ends a guest that burned to death. It stops and freezes the guest, raises the burned event and
 * notifies GuestManager. Then it strips the Guest component, agent, body, colliders and every
 * child, and spawns ash in their place.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
	public class BurnedToCrispState : IGuestState
	{
		public IEnumerator Perform(Guest guest)
		{
			if (guest.Agent.isActiveAndEnabled)
				guest.Agent.Stop();

			guest.Body.isKinematic = true;

			// The agent, body, colliders and GameObject are read through guest before the Guest
			// component is destroyed.
			var agent = guest.Agent;
			var body = guest.Body;

			var colliders = guest.GetComponents<Collider>();
			var chariableGuestGameObject = guest.gameObject;

			MonoSingleton<GuestEventManager>.Instance.FireGuestBurnedToCrispEvent(guest);
			MonoSingleton<GuestManager>.Instance.BurnedToDeath(guest);

			Object.DestroyImmediate(guest);
			Object.DestroyImmediate(agent);
			Object.DestroyImmediate(body);

			foreach (var collider in colliders)
			{
				Object.DestroyImmediate(collider);
			}

			int childCount = chariableGuestGameObject.transform.childCount;
			// The loop always removes child 0, because DestroyImmediate detaches it at once; the
			// count is taken beforehand.
			for (int i = 0; i < childCount; i++)
			{
				Object.DestroyImmediate(chariableGuestGameObject.transform.GetChild(0).gameObject);
			}

			// Instantiate ashes.
			var ash = (GameObject) Object.Instantiate(
				MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig.AshPrefab,
				chariableGuestGameObject.transform);
			
			ash.transform.position = chariableGuestGameObject.transform.position;
			
			yield return null;
		}

		public GuestStates GetState() => GuestStates.BurnedCrisp;
	}
}
