using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.Controls;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable
{
	/// <summary>
	/// Items need a box collider, a capsule collider and a rigidbody; Start logs an error unless
	/// exactly two colliders are present.
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	[RequireComponent(typeof(CapsuleCollider))]
	[RequireComponent(typeof(Rigidbody))]
	public abstract class AbstractPickupable : MonoBehaviour, IPickupable
	{
		protected Rigidbody Body;
		/// <summary>
		/// Holds the BoxCollider found in Start; it is only on with mouse-only controls and is the
		/// collider whose contact with the player is toggled.
		/// </summary>
		protected Collider BoxCollider;
		
		public bool CanBePickedUp { get; set; }
		
		public bool IsPickedUp { get; set; }
		
		/// <summary>
		/// If a item is a toggle, you can use it by pressing the key once.
		/// It will automatically use it for you, until you press it again.
		/// </summary>
		public bool IsToggle;

		public bool IsToggled { get; set; }
		
		/// <summary>
		/// Should the player being slowed when using it?
		/// </summary>
		public bool SlowsPlayer;

		/// <summary>
		/// How should the picked up object be placed on the player hand?
		/// Rotation and Offset.
		/// </summary>
		public Vector3 AttachedToPlayerOffset;
		public Vector3 AttachedToPlayerRotation;

		public float VelocityConstrain = 3f;

		public float TurningSpeed = 1f;
		
		/// <summary>
		/// Turning speed from Start, restored by SetDefault after PickUp sets it to zero.
		/// </summary>
		private float _saveTurningSpeed;

		protected virtual void Start()
		{
			_saveTurningSpeed = TurningSpeed;
			
			CanBePickedUp = true;
			
			Body = GetComponent<Rigidbody>();

			Collider[] colliders = GetComponents<Collider>();
			// A count other than two is only logged, and the box collider is still searched for.
			if (colliders.Length != 2)
			{
				Log.Error(Log.Regards.Design, $"Pickup has {colliders.Length} colliders, should be 2");
			}

			foreach (Collider col in GetComponents<Collider>())
			{
				if (col is BoxCollider)
				{
					this.BoxCollider = col;
				}
			}

			MonoSingleton<GameManager>.Instance.PlayerControlsChangedEvent +=
				OnPlayerControlsChangedEvent;

			MonoSingleton<PlayerEventManager>.Instance.PlayerLoadedEvent += PlayerLoaded;
		}
		
		private void OnDestroy()
		{
			// The managers may already be destroyed on scene teardown, so unsubscribing is guarded
			// and any failure is ignored.
			if (MonoSingleton<GameManager>.Instance != null)
			{
				try
				{
					MonoSingleton<GameManager>.Instance.PlayerControlsChangedEvent -=
						OnPlayerControlsChangedEvent;
					
					MonoSingleton<PlayerEventManager>.Instance.PlayerLoadedEvent -= PlayerLoaded;
				}
				catch
				{
					// do nothing
				}
			}
		}

		private void PlayerLoaded(Player.Player player)
		{
			// Applies the current control scheme once the player exists, because the collision
			// setup below needs the player.
			OnPlayerControlsChangedEvent(MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfo.ControlScheme);
		}

		private void OnPlayerControlsChangedEvent(ControlScheme controlScheme)
		{
			ToggleBoxCollider(controlScheme == ControlScheme.MouseOnly);
			
			// Physics.IgnoreCollision is called with the negated flag, so passing true here means
			// player and box collider do collide; that happens with every scheme except
			// mouse-only.
			IgonoreCollision(MonoSingleton<GameManager>.Instance.Player, !(controlScheme == ControlScheme.MouseOnly));
		}

		private void FixedUpdate()
		{
			// Caps speed at VelocityConstrain each physics step; at the default of 3, a velocity
			// of (4, 0, 3) with length 5 becomes (2.4, 0, 1.8).
			Body.velocity = Vector3.ClampMagnitude(Body.velocity, VelocityConstrain);
			
			foreach (MeshRenderer meshRenderer in transform.GetComponentsInChildren<MeshRenderer>())
			{
				// Spins each child mesh by TurningSpeed degrees about Y every physics step, so the
				// speed depends on the fixed timestep.
				meshRenderer.transform.Rotate(new Vector3(0 ,TurningSpeed, 0));
			}
		}

        public virtual void StartUsing()
        {
			IsToggled = true;
        }

        public virtual void StopUsing()
        {
			IsToggled = false;
        }

		/// <summary>
		/// When we step on a item with player, it will save it in there.
		/// </summary>
		protected virtual void OnTriggerEnter(Collider other)
		{
			if (!other.CompareTag("Player"))
				return;
			
			Player.Player player = other.gameObject.GetComponent<Player.Player>();

			if (player == null)
			{
				return;
			}

			PlayerInteractionHandler interactionHandler = player.Interactions;

			if (interactionHandler == null)
			{
				return;
			}

			AbstractPickupable ap = interactionHandler.PickupablePickUp;
 			// The first item the player steps on is kept; a later one does not replace it until
 			// the first is left or taken.
 			if (ap == null && CanBePickedUp)
			{
				interactionHandler.PickupablePickUp = this;
				MonoSingleton<PlayerEventManager>.Instance.FirePlayerEnteredPickupTriggerEvent(player, this);
			}
		}

		/// <summary>
		/// When leaving the item. Otherwise it will be forever stuck in there
		/// </summary>
		protected virtual void OnTriggerExit(Collider other)
		{
			if (!other.CompareTag("Player"))
				return;

			Player.Player player = other.gameObject.GetComponent<Player.Player>();

			if (player == null)
			{
				return;
			}

			PlayerInteractionHandler interactionHandler = player.Interactions;

			if (interactionHandler == null)
			{
				return;
			}

			AbstractPickupable ap = interactionHandler.PickupablePickUp;
			// Clears only this item's claim, so leaving one item does not drop another item's
			// claim.
			if (ap == this)
			{
				interactionHandler.PickupablePickUp = null;
				MonoSingleton<PlayerEventManager>.Instance.FirePlayerLeavesPickupableTriggerEvent(player, this);
				player = null;
			}
		}

		protected void ToggleBoxCollider(bool isEnabled)
		{
			BoxCollider.enabled = isEnabled;
		}

		private void IgonoreCollision(Player.Player player, bool isIgnored)
		{
			foreach (Collider collider in player.GetComponentsInChildren<Collider>())
			{
				Physics.IgnoreCollision(collider, BoxCollider, !isIgnored);
			}
		}

		/// <summary>
		/// Is called when an item is dropped.
		/// That way you can sort it back "home"
		/// </summary>
		public virtual void Drop()
        {
			IsPickedUp = false;
			
			// The parent is expected to be the hand, so Drop must run before the item is
			// unparented.
			AudioSource source = transform.parent.gameObject.GetComponent<AudioSource>();
	        
			if (source)
			{
				source.clip = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.PlayerConfig.DropPickUp;
				source.Play();
			}

			transform.SetParent(null);
			
			Vector3 position = MonoSingleton<GameManager>.Instance.Player.transform.position;
			// Placed one unit above the player so it does not appear inside the player's body.
			position.y += 1;
			transform.position = position;
			
			StopUsing();
			SetDefault();
			MonoSingleton<PlayerEventManager>.Instance.FirePlayerDroppedPickupableEvent(MonoSingleton<GameManager>.Instance.Player, this);
        }

		/// <summary>
		/// If you drop an item, you want it back
		/// to its original non "picked up" state
		/// </summary>
		protected void SetDefault()
		{
			if (CanBePickedUp)
			{
				// Items that cannot be picked up, like an emptied bucket, keep the halo off and do
				// not spin.
				Transform auraIndicatorTransform = transform.FindChild("AuraIndicator");
				if (auraIndicatorTransform == null)
				{
					return;
				}
				
				Behaviour aurIndicatorHalo = (Behaviour) auraIndicatorTransform.GetComponent("Halo");
				if (aurIndicatorHalo != null)
				{
					aurIndicatorHalo.enabled = true;
				}

				TurningSpeed = _saveTurningSpeed;
			}
			
			// Stands the item upright again, the rotation IceBucket's Respawn gives too.
			transform.rotation = Quaternion.identity;
		}
		
		/// <summary>
		/// Is called when an item is picked up.
		/// So it can be attch to the player hand,
		/// and used properly
		/// </summary>
		public virtual void PickUp()
		{
			IsPickedUp = true;
			
			TurningSpeed = 0;
			
			// Without an AuraIndicator child, this returns before the sound and the picked-up
			// event.
			Transform auraIndicatorTransform = transform.FindChild("AuraIndicator");
			if (auraIndicatorTransform == null)
			{
				return;
			}
				
			Behaviour aurIndicatorHalo = (Behaviour) auraIndicatorTransform.GetComponent("Halo");
			if (aurIndicatorHalo != null)
			{
				aurIndicatorHalo.enabled = false;
			}
			
			AudioSource source = transform.parent.gameObject.GetComponent<AudioSource>();

			if (source)
			{
				source.clip = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.PlayerConfig.PickUp;
				source.Play();
			}
			
			MonoSingleton<PlayerEventManager>.Instance.FirePlayerPickedUpPickupableEvent(MonoSingleton<GameManager>.Instance.Player, this);
		}

		/// <summary>
		/// The use of the specific item
		/// </summary>
		public abstract void Use();

		/// <summary>
		/// Item volume, let us know wether or not the item
		/// can still be used
		/// </summary>
		public abstract float GetVolume();
		
		/// <summary>
		/// Get the type of the picked up item
		/// </summary>
		public abstract PickupableType GetPickupableType();

		public abstract bool CanBeUsed();

		public enum PickupableType
		{
			IceBucket,
			SuperSoaker,
			FireExtinghuiser,
			SunscreenBottle
		} 
	}
}
