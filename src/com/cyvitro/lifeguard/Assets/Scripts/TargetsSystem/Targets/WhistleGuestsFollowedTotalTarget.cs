using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    // TODO(issue 7): placeholder, this goal is written for real there.
    public class WhistleGuestsFollowedTotalTarget : BaseTarget
    {
        public WhistleGuestsFollowedTotalTarget(BaseTarget baseTarget)
            : base(baseTarget)
        {
        }
    }
}
