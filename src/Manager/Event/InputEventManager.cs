/*
 * Singleton that relays the player's interact, action, alarm and pickup button presses and
 * releases as separate events. Handlers take no arguments, so a subscriber that needs the player
 * or the held item must look it up itself. Each Fire method checks for subscribers first, so
 * firing with none is a no-op. Unlike the other event managers here, it has no reset method, so
 * subscribers stay attached until they remove themselves.
 */
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event
{
    public class InputEventManager : MonoSingleton<InputEventManager>
    {
        public delegate void PlayerPressedInteractButtonEventHandler();

        public delegate void PlayerReleasedInteractButtonEventHandler();

        public delegate void PlayerPressedActionButtonEventHandler();

        public delegate void PlayerReleasedActionButtonEventHandler();

        public delegate void PlayerPressedAlarmButtonEventHandler();

        public delegate void PlayerReleasedAlarmButtonEventHandler();

        public delegate void PlayerPressedPickupButtonEventHandler();

        public delegate void PlayerReleasedPickupButtonEventHandler();

        /// <summary>
        /// Press and release are separate events, so a handler for holding a button must subscribe
        /// to both of its pair.
        /// </summary>
        public event PlayerPressedInteractButtonEventHandler PlayerPressedInteractButtonEvent;

        public event PlayerReleasedInteractButtonEventHandler PlayerReleasedInteractButtonEvent;

        public event PlayerPressedActionButtonEventHandler PlayerPressedActionButtonEvent;

        public event PlayerReleasedActionButtonEventHandler PlayerReleasedActionButtonEvent;

        public event PlayerPressedAlarmButtonEventHandler PlayerPressedAlarmButtonEvent;

        public event PlayerReleasedAlarmButtonEventHandler PlayerReleasedAlarmButtonEvent;

        public event PlayerPressedPickupButtonEventHandler PlayerPressedPickupButtonEvent;

        public event PlayerReleasedPickupButtonEventHandler PlayerReleasedPickupButtonEvent;

        /// <summary>
        /// Handlers run in subscription order, and an exception in one skips the rest.
        /// </summary>
        public void FirePlayerPressedInteractButtonEvent()
        {
            if (PlayerPressedInteractButtonEvent != null)
            {
                PlayerPressedInteractButtonEvent();
            }
        }

        public void FirePlayerReleasedInteractButtonEvent()
        {
            if (PlayerReleasedInteractButtonEvent != null)
            {
                PlayerReleasedInteractButtonEvent();
            }
        }

        public void FirePlayerPressedActionButtonEvent()
        {
            if (PlayerPressedActionButtonEvent != null)
            {
                PlayerPressedActionButtonEvent();
            }
        }

        public void FirePlayerReleasedActionButtonEvent()
        {
            if (PlayerReleasedActionButtonEvent != null)
            {
                PlayerReleasedActionButtonEvent();
            }
        }

        /// <summary>
        /// The alarm pair follows the same pattern as the other buttons.
        /// </summary>
        public void FirePlayerPressedAlarmButtonEvent()
        {
            if (PlayerPressedAlarmButtonEvent != null)
            {
                PlayerPressedAlarmButtonEvent();
            }
        }

        public void FirePlayerReleasedAlarmButtonEvent()
        {
            if (PlayerReleasedAlarmButtonEvent != null)
            {
                PlayerReleasedAlarmButtonEvent();
            }
        }

        /// <summary>
        /// Called once per press, so each subscriber reacts once per press.
        /// </summary>
        public void FirePlayerPressedPickupButtonEvent()
        {
            if (PlayerPressedPickupButtonEvent != null)
            {
                PlayerPressedPickupButtonEvent();
            }
        }

        public void FirePlayerReleasedPickupButtonEvent()
        {
            if (PlayerReleasedPickupButtonEvent != null)
            {
                PlayerReleasedPickupButtonEvent();
            }
        }
    }
}
