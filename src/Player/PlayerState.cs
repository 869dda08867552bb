/*
 * Keeps the player's grounded, swimming, above-pool and input-blocking flags. Update must be
 * called every frame by the owner. It casts a sphere down on the Ground layer for IsGrounded. It
 * also casts a long line down on the same layer, and the tag of the first hit sets IsAbovePool
 * and, when not on a slide, IsSwimming. The constructor subscribes to pool enter and exit events
 * and to the pickup-animation event, so those manager instances must exist before a PlayerState is
 * built.
 */
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using System;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player
{
  [Serializable]
  public class PlayerState
  {
    private readonly Player _player;

    private Vector3 _currentPoolWaterPosition;

    public PlayerState(Player player)
    {
      _player = player;

      PlayerEventManager.Instance.PlayerEnteredPoolEvent += OnPlayerEnteredPoolEvent;
      PlayerEventManager.Instance.PlayerExitedPoolEvent += OnPlayerExitedPoolEvent;
      PlayerAnimationEventManager.Instance.PlayerStoppedPickingUpPickupEvent += OnPlayerStoppedPickingUpPickupEvent;
    }

    public bool MouseRotationStopped { get; private set; }

    public bool MovementStopped { get; private set; }

    public bool IsSwimming { get; private set; }

    public bool IsGrounded { get; private set; }

    public bool IsAbovePool { get; private set; }

    /// <summary>
    /// The only flag with a public setter; while it is true, Update does not change IsSwimming, but
    /// the pool events still can.
    /// </summary>
    public bool IsOnSlide { get; set; }

    public void Update()
    {
      // Ray starts 0.3 above the player and points straight down, toward 0.25 below the player.
      Vector3 upDirectedVector = _player.gameObject.transform.position + new Vector3(0, 0.3f, 0);
      Vector3 downDirectedVector = _player.gameObject.transform.position - new Vector3(0, 0.25f, 0);
      Ray ray = new Ray(upDirectedVector, downDirectedVector - upDirectedVector);

      // Ray normalises the 0.55-long direction, so the 0.25-radius sphere sweeps 1 unit down from
      // 0.3 above the player, reaching 0.7 below; any Ground-layer contact on that path counts as
      // grounded.
      IsGrounded = Physics.SphereCast(ray, 0.25f, 1, 1 << LayerMask.NameToLayer("Ground"));

      RaycastHit hit;
      Vector3 surfaceUpDirectedVector = _player.gameObject.transform.position + new Vector3(0, 0.5f, 0);
      Vector3 surfaceDownDirectedVector = _player.gameObject.transform.position - new Vector3(0, 50, 0);

      // Only the first Ground-layer hit between 0.5 above and 50 below is used; with no hit the
      // player is not above a pool, but IsSwimming keeps its last value.
      if (Physics.Linecast(surfaceUpDirectedVector, surfaceDownDirectedVector, out hit, 1 << LayerMask.NameToLayer("Ground")))
      {
        IsAbovePool = hit.transform.CompareTag("Pool");

        // Only PoolStairs and Pool change IsSwimming; Stone, Grass and any other tag keep the
        // previous value.
        if (!IsOnSlide)
          switch (hit.transform.tag)
          {
            case "Stone":
            case "Grass":
              break;
            case "PoolStairs":
              IsSwimming = false;
              break;
            case "Pool":
              IsSwimming = true;
              break;
          }
      }
      else
        IsAbovePool = false;
    }

    public void SetMovementStopped(bool shouldBeStopped)
    {
      MovementStopped = shouldBeStopped;
    }

    public void SetMouseRotationStopped(bool shouldBeStopped)
    {
      MouseRotationStopped = shouldBeStopped;
    }

    private void OnPlayerEnteredPoolEvent(Player player, Level.Interactable.Pool.Pool pool)
    {
      IsSwimming = true;
      _currentPoolWaterPosition = pool.gameObject.transform.position;
    }

    private void OnPlayerExitedPoolEvent(Player player, Level.Interactable.Pool.Pool pool)
    {
      IsSwimming = false;
      _currentPoolWaterPosition = new Vector3(-100, -100, -100);
    }

    /// <summary>
    /// Clears both input blocks when the pickup animation ends; the player and pickup arguments are
    /// not checked.
    /// </summary>
    private void OnPlayerStoppedPickingUpPickupEvent(Player player, Level.Pickupable.AbstractPickupable pickup)
    {
      MouseRotationStopped = false;
      MovementStopped = false;
    }
  }
}
