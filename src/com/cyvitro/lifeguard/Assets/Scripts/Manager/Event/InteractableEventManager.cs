/*
 * Singleton that relays pool temperature changes, passing the new temperature unchanged to every
 * subscriber. Firing with no subscribers does nothing, and ResetSubscribedEventHandlers drops all
 * of them.
 */
using PoolPartyPanic.Assets.Scripts.Utils;

namespace com.cyvitro.lifeguard.Assets.Scripts.Manager.Event
{
    public class InteractableEventManager : MonoSingleton<InteractableEventManager>
    {
        public delegate void PoolTemperatureChangedEventHandler(float temperature);
        
        public event PoolTemperatureChangedEventHandler PoolTemperatureChangedEvent;

        /// <summary>
        ///     Unsubscribes all event handlers from the events inside of the event manager.
        /// </summary>
        public void ResetSubscribedEventHandlers()
        {
            PoolTemperatureChangedEvent = null;
        }

        public void FirePoolTemperatureChangedEvent(float temperature)
        {
            if (PoolTemperatureChangedEvent != null)
            {
                PoolTemperatureChangedEvent(temperature);
            }
        }
    }
}
