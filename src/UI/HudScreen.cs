using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI
{
    // TODO(issue 7): placeholder, the HUD screen is written for real there.
    public class HudScreen : MonoBehaviour
    {
        public float GuestSatisfaction { get; }
    }
}
