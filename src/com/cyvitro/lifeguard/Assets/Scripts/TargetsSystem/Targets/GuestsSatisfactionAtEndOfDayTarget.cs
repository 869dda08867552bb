using System;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
    // TODO(issue 7): placeholder, the satisfaction goal is written for real there.
    [Serializable]
    public class GuestsSatisfactionAtEndOfDayTarget : BaseTarget
    {
        public GuestsSatisfactionAtEndOfDayTarget()
        {
        }

        public GuestsSatisfactionAtEndOfDayTarget(BaseTarget baseTarget)
            : base(baseTarget)
        {
        }
    }
}
