/*
 * Towel action tool: each Use plays its sound and whip animation, then sweeps a fan of parallel
 * line casts in front of the player and collects every guest they hit. It then fires the
 * action-tool event, fires a multi-guest event when more than one guest was hit, and slaps each
 * collected guest.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools
{
    public class Towel : AbstractPlayerActionTool
    {
        /// <summary>
        /// Reach of each sweep line along the player's forward, in transform units.
        /// </summary>
        public float Distance = 5f;

        /// <summary>
        /// Also the line count: the loop runs while i is below it, so 45 gives 45 lines.
        /// </summary>
        public float Angle = 45f;

        public override void Use()
        {
            if (AudioSource != null)
            {
                AudioSource.volume = GameManager.Instance.SfxVolume;
                AudioSource.Play();
            }
            if (Animator != null)
                Animator.SetTrigger("doTowelWhip");

            // A set, so a guest crossed by several lines is slapped once.
            HashSet<Guest.Guest> guests = new HashSet<Guest.Guest>();

            for (int i = 0; i < Angle; i++)
            {
                Vector3 origin = Player.transform.position;
                // Subtracting dir1 raises each line by one unit and shifts it sideways by Angle *
                // 0.005, scaled by the transform; with Angle 45 the lines span local x from -0.225
                // to +0.215 in steps of 0.01.
                Vector3 dir1 = Player.transform
                    .TransformVector(new Vector3(Angle * 0.005f, -1f, 0.0f));
                Vector3 dir2 = Player.transform.TransformVector(new Vector3(i * 0.01f, 0f, -0.1f));

                // Mask raycast and tiny bit of forward movement to make sure we don't hit the player
                Vector3 towelTop = origin - dir1 + Player.transform.forward + dir2;
                Vector3 towelBottom = origin - dir1 + (Player.transform.forward * Distance) + dir2;

                bool hitFlag = false;
                RaycastHit hit;
                // Linecast reports only the first collider, so anything solid in front of a guest
                // shields it on that line.
                if (Physics.Linecast(towelTop, towelBottom, out hit))
                {
                    // Trigger hits count neither as a guest nor as a hit for the debug colour.
                    if (!hit.collider.isTrigger)
                    {
                        if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Guest"))
                        {
                            var guest = hit.collider.gameObject.GetComponent<Guest.Guest>();
                            if (guest != null)
                            {
                                guests.Add(guest);
                            }
                            
                        }
                        hitFlag = true;
                    }
                }

                if (SceneManager.Instance.CurrentSceneInfo.PlayerConfig.DrawDebugRays)
                {
                    var color = hitFlag ? Color.green : Color.red;
                    Debug.DrawLine(towelTop, towelBottom, color, 2);

                    if (hitFlag)
                        Debug.DrawLine(towelTop, hit.point, Color.red, 2);
                }
            }

            // Fired before any guest is slapped.
            PlayerEventManager.Instance.FirePlayerUsesActionToolEvent(Player, this);

            if(guests.Count > 1)
                PlayerEventManager.Instance.FirePlayerSlappedMultipleGuestsEvent(Player, new List<Guest.Guest>(guests));

            foreach (var guest in guests)
            {
                guest.GuestInteractionHandler.GetSlapped(Player);
            }
        }
    }
}
