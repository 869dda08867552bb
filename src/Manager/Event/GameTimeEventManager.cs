/*
 * Singleton relaying the start and end of a day to subscribers. Each Fire method checks for
 * subscribers first, so firing with none is a no-op. ResetSubscribedEventHandlers drops every
 * subscriber, and handlers must subscribe again after it.
 */
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event
{
    public class GameTimeEventManager : MonoSingleton<GameTimeEventManager>
    {
        public delegate void DayStartedEventHandler();

        public delegate void DayEndedEventHandler();

        public event DayStartedEventHandler DayStartedEvent;
        public event DayEndedEventHandler DayEndedEvent;

        /// <summary>
        ///     Unsubscribes all event handlers from the events inside of the event manager.
        /// </summary>
        public void ResetSubscribedEventHandlers()
        {
            DayStartedEvent = null;
            DayEndedEvent = null;
        }

        public void FireDayStartedEvent()
        {
            if (DayStartedEvent != null)
            {
                // Handlers run in subscription order; an exception in one propagates out of this
                // call and skips the rest.
                DayStartedEvent();
            }
        }

        public void FireDayEndedEvent()
        {
            if (DayEndedEvent != null)
            {
                DayEndedEvent();
            }
        }
    }
}
