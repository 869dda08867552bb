using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.UI;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    /// <summary>
    /// Holds what the HUD shows: the pickup the player holds (null when none) and the HUD screen.
    /// </summary>
    public class HudManager : MonoSingleton<HudManager>
    {
        public AbstractPickupable Pickupable { get; set; }

        public HudScreen Hud { get; set; }
    }
}
