/*
 * Makes a sunbed a spot that guests may rest on and players may service. At start it registers
 * with the chair manager and subscribes to player-use events. A guest passing an unoccupied sunbed
 * may be switched into a resting state by a percentage roll. While a player stands in the trigger
 * of an occupied sunbed, the sunbed is outlined and becomes that player's current interactable,
 * and both are undone when the sunbed frees up or the player leaves. Using an interactable while a
 * guest is set can satisfy that guest, and CloseParasol shuts the linked parasol and raises a
 * guest event for it.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.Controls;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Random = System.Random;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
	public class Sunbed : AbstractInteractable
	{
		public bool IsOccupied { get; set; }
		
		public Guest.Guest Guest { get; set; }

		public Parasol Parasol;

		public Transform GuestStartAnimTransform;
		
		/// <summary>
		/// Holds the second material's original shader while the outline shader is shown, so the
		/// restore paths can put it back; while it is null nothing is restored.
		/// </summary>
		public Shader SaveShader { get; private set; }
		
		private bool isUsable = true;

		private void Start()
		{
			MonoSingleton<ChairManager>.Instance.AddToList(this);
			MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent += OnPlayerOpensParasol;
		}
		
		private void OnPlayerOpensParasol(Player.Player player, AbstractInteractable interactable)
		{
			// Returns only when the sunbed is occupied and the used interactable is not this
			// sunbed's parasol; when unoccupied, any interactable passes this check.
			if (IsOccupied && interactable != Parasol)
			{
				return;
			}

			if (Guest == null)
			{
				return;
			}

			// The satisfaction amount comes from the current scene's guest config.
			MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(Guest, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.OpenParaol);
		}

		private void OnTriggerStay(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				Player.Player player = other.GetComponent<Player.Player>();
				
				if (IsOccupied)
				{
					// Only claims a player who holds no interactable yet, so the first occupied
					// sunbed stood in keeps the claim until it is released.
					if (player != null && player.Interactions.Interactable == null)
					{
						if (
							MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfo.ControlScheme.Equals(
								ControlScheme.MouseOnly)) return;

						// The original shader must be saved before the swap, or there would be
						// nothing to put back later.
						SaveShader = GetComponent<Renderer>().materials[1].shader;
						GetComponent<Renderer>().materials[1].shader = Shader.Find("Outlined/Silhouetted Bumped Diffuse");
						player.Interactions.Interactable = this;
					}
				}
				else
				{
					// Once the guest has left, the highlight and the claim are dropped even though
					// the player is still inside the trigger.
					if (player != null && player.Interactions.Interactable == this)
					{
						if (SaveShader != null)
						{
							GetComponent<Renderer>().materials[1].shader = SaveShader;
						}

						player.Interactions.Interactable = null;
					}
				}
			}
		}

		protected override void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Guest") && !IsOccupied)
			{
				Guest.Guest guest = other.GetComponent<Guest.Guest>();

				if (guest == null)
				{
					return;
				}

				// Next(100) gives 0 to 99, so a chance of 30 passes for 0 to 29, 30 times in 100;
				// a chance of 0 never passes and 100 or more always does.
				int percentage = new Random().Next(100);

				int chance = (int)MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceRestingOnChairWhenWalkingBy;
					
				if (percentage < chance)
				{
					guest.StateController.OverrideCurrentState(new RestingOnSunbedState(false));
				}
			}
		}
		
		protected override void OnTriggerExit(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				Player.Player player = other.GetComponent<Player.Player>();
				
				if (player != null)
				{
					if (player.Interactions.Interactable == this)
					{
						if (SaveShader != null)
						{
							GetComponent<Renderer>().materials[1].shader = SaveShader;
						}

						player.Interactions.Interactable = null;
					}
				}
			}
		}

		/// <summary>
		/// Runs the callback at once; isPhysical is ignored.
		/// </summary>
		public override void Interact(Action action, bool isPhysical = false)
		{
			action.Invoke();
		}

		public void CloseParasol()
		{
			if (Parasol != null)
			{
				Parasol.Interact(() =>
				{
					// Acts only on an opened parasol whose wait time has passed: with
					// LastTimeInteractedWith 10 and InteractionWaitTime 2, calls before Time.time
					// passes 12 do nothing.
					if (Parasol.CurrentState == Level.Interactable.Parasol.ParasolState.Opened && Parasol.LastTimeInteractedWith + Parasol.InteractionWaitTime < Time.time)
					{
						Parasol.LastTimeInteractedWith = Time.time;
						// Given the opened check above, this always sets Closed.
						Parasol.CurrentState = Parasol.CurrentState.Equals(Level.Interactable.Parasol.ParasolState.Closed)
							? Level.Interactable.Parasol.ParasolState.Opened
							: Level.Interactable.Parasol.ParasolState.Closed;
						Parasol.Animator.SetTrigger("SwapMesh");
						MonoSingleton<GuestEventManager>.Instance.FireGuestClosesParasolEvent(Guest, Parasol);

						if (Parasol.AudioSource != null && Parasol.ClosingSound != null)
						{
							Parasol.AudioSource.clip = Parasol.ClosingSound;
							Parasol.AudioSource.volume = MonoSingleton<GameManager>.Instance.SfxVolume;
							Parasol.AudioSource.Play();
						}
					}
				});
			}
		}

		public override bool CanInteract()
		{
			return isUsable;
		}

		public override InteractableType GetInteractableType()
		{
			return InteractableType.Sunbed;
		}
	}
}
