/*
 * Forwards start and stop to the wrapped soaker, so using this add-on drives the wrapped soaker's
 * spraying and state.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Components
{
    public class SplashComponent : AbstractSoakerDecorator
    {
        public override void StartUsing()
        {
            Parent.StartUsing();
        }

        public override void StopUsing()
        {
            Parent.StopUsing();
        }
    }
}
