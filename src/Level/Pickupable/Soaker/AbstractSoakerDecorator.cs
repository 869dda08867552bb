/*
 * Base for soaker add-ons that wrap the soaker the player already holds. PickUp stores that pickup
 * as Parent and makes this object the player's PickupablePickUp, without reparenting it or calling
 * the base PickUp. If the current pickup is not a soaker component, nothing changes and Parent
 * stays as it was.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker
{
    public class AbstractSoakerDecorator : AbstractSoakerComponent
    {
        protected AbstractSoakerComponent Parent;

        public override void PickUp()
        {
            var pick = MonoSingleton<GameManager>.Instance.Player.Interactions.CurrentPickup as AbstractSoakerComponent;
            if (pick != null)
            {
                Parent = pick;
                MonoSingleton<GameManager>.Instance.Player.Interactions.PickupablePickUp = this;
            }
        }
    }
}
