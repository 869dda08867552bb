/*
 * A bottle held in the left hand that applies sunscreen to the guest on the sunbed the player is
 * interacting with. PickUp caches the player that Use and CanBeUsed read later, so they depend on
 * a prior PickUp. Use hands the sunbed a callback that gives its guest PrecentBlockedBySunscreen
 * protection for Secondsprotected. The bottle's volume is fixed at 100 and never consumed.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Sunscreen
{
    public class SunscreenBottle : AbstractPickupable
    {
        private Player.Player _player;

        /// <summary>
        /// Fraction of exposure blocked, limited in the inspector to 0 through 1.
        /// </summary>
        [Range(0f, 1f)] public float PrecentBlockedBySunscreen = 0.5f;
        public int Secondsprotected = 10;

        protected override void Start()
        {
            base.Start();
        }

        public override void PickUp()
        {
            // _player is assigned only here.
            _player = MonoSingleton<GameManager>.Instance.Player;
            if (_player == null)
            {
                return;
            }
            // With no left hand the bottle stays unattached and base.PickUp is skipped; with no
            // Interactions placement is skipped but base.PickUp still runs.
            if (_player.Interactions != null && _player.Interactions.LeftHand == null)
            {
                return;
            }
            if (_player.Interactions != null)
            {
                // The hand's world pose is copied before parenting, so the bottle sits exactly at
                // the hand with no offset.
                transform.rotation = _player.Interactions.LeftHand.rotation;
                transform.position = _player.Interactions.LeftHand.position;

                transform.SetParent(_player.Interactions.LeftHand);
            }
            
            base.PickUp();
        }

        public override void StartUsing()
        {
            base.StartUsing();
            // Starting use applies the sunscreen at once.
            Use();
        }

        public override void Use()
        {
            var interactable = _player.Interactions.Interactable;
            if (interactable != null)
            {
                try
                {
                    // Any interactable that is not a Sunbed throws here; the empty catch makes Use
                    // do nothing in that case.
                    var sunbed = (Sunbed) interactable;
                    sunbed.Interact(() =>
                    {
                        // The guest is checked when the sunbed runs the callback, not when Use is
                        // called.
                        if(sunbed.Guest != null) 
                        { 
                            sunbed.Guest.GuestInteractionHandler.ApplySunscreen(PrecentBlockedBySunscreen,Secondsprotected);
                        }
                    }, false);
                }
                catch (InvalidCastException)
                {
                }
            }
        }

        public override float GetVolume()
        {
            return 100;
        }

        public override PickupableType GetPickupableType()
        {
            return PickupableType.SunscreenBottle;
        }

        public override bool CanBeUsed()
        {
           // Same condition under which Use can reach a sunbed.
           return _player.Interactions.Interactable is Sunbed;
        }
    }
}
