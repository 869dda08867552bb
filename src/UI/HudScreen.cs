using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI
{
    /// <summary>
    /// The level's HUD. Keeps the guests' average satisfaction, from 0 to 1, that the satisfaction
    /// goals read.
    /// </summary>
    public class HudScreen : MonoBehaviour
    {
        /// <summary>
        /// Every day starts at an average satisfaction of 0.5.
        /// </summary>
        public float GuestSatisfaction { get; private set; }

        /// <summary>
        /// Registers in Awake, so the goals that TargetCollector builds in SceneConfig.Start find
        /// this HUD.
        /// </summary>
        private void Awake()
        {
            MonoSingleton<HudManager>.Instance.Hud = this;
            GuestSatisfaction = 0.5f;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsSatisfiedEvent += OnGuestGetsSatisfiedEvent;
        }

        /// <summary>
        /// Adds each guest's gain or loss, kept within 0 and 1: 0.95 plus 0.1 gives 1.
        /// </summary>
        private void OnGuestGetsSatisfiedEvent(Guest.Guest guest, float satisfaction)
        {
            GuestSatisfaction = Mathf.Clamp01(GuestSatisfaction + satisfaction);
        }
    }
}
