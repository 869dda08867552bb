/*
 * Whistle alarm tool: Use announces itself through the event manager and plays its sound at the
 * game's effects volume. It then taunts every guest with a collider on the Guest layer within
 * Radius of the whistle's own position, firing a second event when more than one guest was
 * reached. Stop only halts the sound.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools
{
    public class Whistle : AbstractPlayerAlarmTool
    {
        public float Radius = 30f;

        public override void Use()
        {
            PlayerEventManager.Instance.FirePlayerUsesAlarmToolEvent(Player, this);

            if (AudioSource != null)
            {
                AudioSource.volume = GameManager.Instance.SfxVolume;
                AudioSource.Play();
            }

            var guestsHit = new List<Guest.Guest>();
            // The sphere is centred on this tool's transform, not the player's; with Radius 30, a
            // guest collider 25 units away is included.
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, Radius, 1 << LayerMask.NameToLayer("Guest"));
            if (hitColliders != null && hitColliders.Length > 0)
            {
                foreach (var col in hitColliders)
                {
                    Guest.Guest guest = col.gameObject.GetComponent<Guest.Guest>();
                    // A guest with several colliders on the layer is lured once.
                    if (guest != null && !guestsHit.Contains(guest))
                    {
                        guest.GuestInteractionHandler.GetTaunted(Player);
                        guestsHit.Add(guest);
                    }
                    
                }

            }

            // A single taunted guest produces no multi-guest event.
            if (guestsHit.Count > 1)
            {
                PlayerEventManager.Instance.FirePlayerLuredMultipleGuestsEvent(Player, guestsHit);
            }
        }

        public override void Stop()
        {
            if (AudioSource != null)
            {
                // The volume is set from the game's effects volume before stopping, as in Use.
                AudioSource.volume = GameManager.Instance.SfxVolume;
                AudioSource.Stop();
            }
                
        }
    }

}
