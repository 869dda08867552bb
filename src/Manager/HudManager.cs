using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.UI;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    // TODO(issue 5): placeholder, the HUD is written for real there.
    public class HudManager : MonoSingleton<HudManager>
    {
        public AbstractPickupable Pickupable { get; set; }

        public HudScreen Hud { get; set; }
    }
}
