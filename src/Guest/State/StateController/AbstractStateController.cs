/*
 * Runs a guest's behaviour as one coroutine per state. OverrideCurrentState stops the running
 * state coroutine, starts the new state's Perform on the guest and raises a switch event. States
 * call StateFinished when done, which takes their preferred next state or draws one at random from
 * the configured chances.
 */
using System.Collections;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.StateController
{
	public abstract class AbstractStateController : IGuestStateController
	{
		private readonly Guest _guest;

		private IEnumerator _currentCoroutine;

		protected AbstractStateController(Guest guest) => _guest = guest;

		public IGuestState CurrentState { get; private set; }

		protected IGuestState ChooseState(GuestStates state)
		{
			// A burning guest always gets WalkingState, whatever was picked.
			if (_guest.IsOnFire)
				return new WalkingState();

			switch (state)
			{
				case GuestStates.Idle:
					return new IdleState();
				case GuestStates.Swimming:
					return new SwimmingState();
				case GuestStates.RestingOnChair:
					return new RestingOnSunbedState(false);
				case GuestStates.Walking:
					return new WalkingState();
				case GuestStates.UsingSlide:
					return new UseSlideState();
				
				default:
					Log.Error(Log.Regards.Development, "Missing switch case: {0}", state);
					return new IdleState();
			}
		}

		/// <summary>
		/// Probability that Guest will do an act.
		/// </summary>
		protected virtual GuestStates PickRandomState()
		{
			var totalSum =
				MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceIdle
				+ MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceSwimming
				+ MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceWandering
				+ MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceRestingOnChair
				+ MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceUseSlide;

			var probability = new float[]
			{
				MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceIdle,
				MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceSwimming,
				MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceRestingOnChair,
				MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceWandering,
				MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceUseSlide
			};

			// The random value lies between 0 and the sum of all chances and is passed with the
			// weights to Calculator.ChoosrandomNumber. The returned index is cast straight to
			// GuestStates, so the array order must match the enum order.
			int choosenRandom = Calculator.ChoosrandomNumber(Random.Range(0f, totalSum), probability);

			return (GuestStates) choosenRandom;
		}

		public IGuestState OverrideCurrentState(IGuestState newState)
		{
			// The coroutine of a RestingOnChair or KnockBack state is not stopped here. On the
			// first call no coroutine exists, so the null CurrentState is never read.
			if (_currentCoroutine != null && 
				!CurrentState.GetState().Equals(GuestStates.RestingOnChair) && 
				!CurrentState.GetState().Equals(GuestStates.KnockBack))
			{
				_guest.StopCoroutine(_currentCoroutine);
			}
			
			// The only transition refused is a KnockBack arriving during RestingOnChair; the
			// method then returns the resting state. For other transitions out of RestingOnChair,
			// the new state starts while the old coroutine keeps running.
			if (_currentCoroutine == null 
			    || !CurrentState.GetState().Equals(GuestStates.RestingOnChair)
			    || !newState.GetState().Equals(GuestStates.KnockBack))
			{
				CurrentState = newState;
				_currentCoroutine = newState.Perform(_guest);
				_guest.StartCoroutine(_currentCoroutine);
				MonoSingleton<GuestEventManager>.Instance.FireGuestSwitchStateEvent(_guest, newState.GetState());
			}

			return CurrentState;
		}

		public void StateFinished(IGuestState callerState, IGuestState preferredNextState)
		{
			if (preferredNextState != null)
			{
				OverrideCurrentState(preferredNextState);
			}
			else
			{
				OverrideCurrentState(ChooseState(PickRandomState()));
			}
		}
	}
}
