/*
 * Turns player and world interactions with a guest into state changes, heat changes and
 * satisfaction events. Slaps and taunts from a Player switch the state controller, and water
 * contact toggles swimming and puts out fire. Sunscreen starts a timed coroutine that sets the
 * guest's HasSunscreen, StartSunscreen and SecondsSunscreen values, which heat and material code
 * read.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
	public class GuestInteractionHandler
	{
		private readonly Guest _guest;
		private Vector3 _destination;
		private float _oldSpeed;

		private bool _canApplySunScreen = true;

		public GuestInteractionHandler(Guest guest) => _guest = guest;

		public void GetSlapped(IInteractor interactor)
		{
			try
			{
				// An interactor that is not a Player is only logged. The slapped event is raised
				// only after the cast succeeds.
				var player = (Player.Player)interactor;

				_guest.Interact(
					() =>
					{
						_guest.StateController.OverrideCurrentState(new KnockBackState(player));
					}, true);

				MonoSingleton<GuestEventManager>.Instance.FireGuestGetSlappedEvent(_guest, player);
			}
			catch (InvalidCastException e)
			{
				Log.Error(Log.Regards.Development, "IInteractor could not be cast to Player in #GetSlapped");
			}
		}

		public void GetTaunted(IInteractor interactor)
		{
			// Taunting affects only a burning guest, which then follows the player.
			if (_guest.IsOnFire)
			{
				try
				{
					var player = (Player.Player)interactor;
					_guest.StateController.OverrideCurrentState(new FollowPlayerState(player));
					MonoSingleton<GuestEventManager>.Instance.FireGuestGetsLuredEvent(_guest, player);
				}
				catch (InvalidCastException e)
				{
					Log.Error(Log.Regards.Development, "IInteractor could not be cast to Player in #GetTaunted");
				}
			}
		}

		public void DecreaseHeatByValue(float heatReduceValue) => _guest.HeatController.HitByExtinguisher(heatReduceValue);


		public void HitWater(bool inWater, Pool pool = null)
		{
			_guest.Interact(
				() =>
				{
					// Entering water puts out fire on every call with inWater set, even if the
					// guest is already swimming. The swim setup runs only on the first such call.
					if (inWater)
					{
						if (!_guest.IsInWater)
						{
							_guest.IsInWater = true;
							var randomNumber = new System.Random();
							// Next(0, 2) excludes 2, so SwimmingState is 0 or 1.
							_guest.Animator.SetInteger("SwimmingState", randomNumber.Next(0, 2));
							_guest.StartCoroutine(_guest.TransistionMeshOffsetTransform(0.05f, 0.95f, true));

							if (pool != null)
								_guest.HeatController.CurrentPool = pool;
						}

						if (_guest.IsOnFire)
						{
							_guest.IsOnFire = false;
							_guest.StateController.OverrideCurrentState(new OffFireState());
						}
					}
					else if (_guest.IsInWater)
					{
						_guest.IsInWater = false;
						_guest.HeatController.CurrentPool = null;
						_guest.StartCoroutine(_guest.TransistionMeshOffsetTransform(0.9f, 0.9f, false));
					}
				}, true);
		}

		public void ApplySunscreen(float precentProtected, float secondsProtected)
		{
			if(!_canApplySunScreen)
				return;

			_canApplySunScreen = false;
			
			_guest.StartCoroutine(SunScreenProtect(precentProtected, secondsProtected));
			MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(_guest,
				MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction
					.GetCreamed);
		}

		private System.Collections.IEnumerator SunScreenProtect(float precentProtected, float secondsProtected)
		{
			_guest.HasSunscreen = true;
			_guest.StartSunscreen = Time.time;
			_guest.SecondsSunscreen = secondsProtected;
			
			// A new coat is accepted after three quarters of the duration, for example 15 s into a
			// 20 s coat.
			yield return new WaitForSeconds(secondsProtected * 0.75f);

			_canApplySunScreen = true;

			// The end check reads the shared StartSunscreen, so a reapplication also pushes back
			// an earlier coroutine's end. Protection of the same length is therefore not cut
			// short.
			yield return new WaitUntil(() => _guest.StartSunscreen + secondsProtected < Time.time);

			_guest.HasSunscreen = false;
		}
	}
}
