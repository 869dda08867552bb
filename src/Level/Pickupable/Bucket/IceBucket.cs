/*
 * A one-shot cooling item that the player carries in the right hand and, while in a pool, uses
 * once to lower that pool's heat level. Use hides a child mesh and marks the bucket empty.
 * Dropping an empty bucket blocks pickup and starts a timer that Update checks each frame. When
 * the timer runs out, Respawn returns the bucket to its start position, shows the mesh again and
 * reenables pickup.
 */
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Bucket
{
	/// <summary>
	/// Ice Bucket, a child class of movable item.
	/// Allowing you to pick it up and with it use it.
	/// </summary>
	public class IceBucket : AbstractPickupable
	{
		/// <summary>
		/// Added to the pool's heat level on use; the inspector range keeps it between -100 and 0.
		/// </summary>
		[Range(-100, 0)]
		public float Tempature = -52f;
		public float RespawnDelay = 20f;
		
		private bool _isEmpty;
		private bool _startRespawn;

		private float _timeDropped;
		
		private Vector3 _spawnPosition;
		private Quaternion _spawnRotation;

		protected override void Start()
		{
			base.Start();
			
			// A zero vector is treated as unset and replaced by these defaults for the hand.
			if (AttachedToPlayerOffset == Vector3.zero)
			{
				AttachedToPlayerOffset = new Vector3(0.346f, -0.074f, 0.019f);
			}
			
			if (AttachedToPlayerRotation == Vector3.zero)
			{
				AttachedToPlayerRotation = new Vector3(12.949f, 23.432f, 64.64f);
			}

			_spawnPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
			_spawnRotation = Quaternion.identity;
			
		}

		/// <summary>
		/// Attach IceBucket to the player right hand.
		/// </summary>
		public override void PickUp()
		{
			Player.Player player = MonoSingleton<GameManager>.Instance.Player;

			if (player == null)
			{
				return;
			}

			if (player.Interactions == null || player.Interactions.RightHand == null)
			{
				return;
			}

			// Parenting must come before base.PickUp, because base looks up its AudioSource on
			// transform.parent.
			transform.SetParent(player.Interactions.RightHand);
			transform.localEulerAngles = AttachedToPlayerRotation;
			transform.localPosition = AttachedToPlayerOffset;

			base.PickUp();
		}

		/// <summary>
		/// Use the Icebucket, an emit connected particle effect and
		/// call for reduce the heat on the pool
		/// </summary>
		public override void Use()
		{
			if (!CanBeUsed())
			{
				return;
			}
			
			EmitParticle();

			_isEmpty = true;

			PlayerInteractionHandler player = MonoSingleton<GameManager>.Instance.Player.Interactions;

			Pool pool = player.CurrentPool;
				
			if (pool != null)
			{
				CoolPool(pool);
			}
		}

		private void CoolPool(Pool pool)
		{
			if (pool == null)
			{
				Log.Error(Log.Regards.Development, "Pool is null, Fucked up!");
				return;
			}
			
			pool.Interact(() => {
				// With Heatlevel 80 and Tempature -52, the pool ends at 28.
				pool.Heatlevel += Tempature;
			}) ;
		}

		private void EmitParticle()
		{
			// Hides the renderer of the second child; Respawn shows it again.
			MeshRenderer meshRenderer = transform.GetChild(1).GetComponent<MeshRenderer>();
			meshRenderer.enabled = false;
		}

		public override void Drop()
		{
			if (_isEmpty)
			{
				_startRespawn = true;
				_timeDropped = Time.time;
				
				// Set before base.Drop, so SetDefault there skips restoring the halo and the spin
				// and only stands the bucket upright.
				CanBePickedUp = false;
			}
			
			base.Drop();
		}

		private void Update()
		{
			// Dropped at Time.time 100 with a delay of 20, the bucket respawns on the first frame
			// after 120.
			if (!_startRespawn || !(_timeDropped + RespawnDelay < Time.time)) return;
			
			Respawn();
		}

		private void Respawn()
		{
			_startRespawn = false;
			// Pickup is reenabled before SetDefault, because SetDefault restores the halo and spin
			// only when CanBePickedUp is true.
			CanBePickedUp = true;
			_isEmpty = false;

			transform.position = _spawnPosition;
			transform.rotation = _spawnRotation;

			MeshRenderer meshRenderer = transform.GetChild(1).GetComponent<MeshRenderer>();
			meshRenderer.enabled = true;
			
			SetDefault();
		}
		
		public override float GetVolume()
		{
			return _isEmpty ? 0 : 100;
		}

		public override PickupableType GetPickupableType()
		{
			return PickupableType.IceBucket;
		}

		public override bool CanBeUsed()
		{
			// Also requires the player to be in a pool, so Use does nothing on dry land.
			return MonoSingleton<GameManager>.Instance.Player != null
				&& MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool
			        && !_isEmpty;
		}
	}
}
