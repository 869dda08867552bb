/*
 * Singleton hub for guest events. Each event has a matching Fire method that checks for
 * subscribers and then invokes every handler in subscription order. An exception thrown by a
 * handler propagates out of the Fire call and skips the handlers after it. Some Fire method names
 * differ from their events, so search by the event when tracing subscribers.
 */
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event
{
    public class GuestEventManager : MonoSingleton<GuestEventManager>
    {
        public delegate void GuestSwitchedStateEventHandler(Guest.Guest guest, GuestStates guestState);

        public delegate void GuestCaughtFireEventHandler(Guest.Guest guest);

        public delegate void GuestBurnedToCrispEventHandler(Guest.Guest guest);

        public delegate void GuestJoinedParkEntranceQueueEventHandler(Guest.Guest guest,
            Level.Entrance entrance);

        public delegate void GuestEntersParkEventHandler(Guest.Guest guest,
            Level.Entrance entrance);

        public delegate void GuestClosesParasolEventHandler(Guest.Guest guest,
            Level.Interactable.Parasol parasol);

        public delegate void GuestGetsSlappedEventHandler(Guest.Guest guest, Player.Player player);

        public delegate void GuestGetsLuredEventHandler(Guest.Guest guest, Player.Player player);

        public delegate void GuestGetsExtinguishedEventHandler(Guest.Guest guest);

        public delegate void GuestGetsSatisfiedEventHandler(Guest.Guest guest, float satisfaction);

        /// <summary>
        /// Pool events take the pool first and the guest second, unlike the guest-first order of
        /// the others.
        /// </summary>
        public delegate void GuestEnteredPoolEventHandler(Level.Interactable.Pool.Pool pool, Guest.Guest guest);

        public delegate void GuestLeftPoolEventHandler(Level.Interactable.Pool.Pool pool, Guest.Guest guest);

        public delegate void GuestLayedDownEventHandler(Guest.Guest guest);

        public delegate void GuestStoodUpEventHandler(Guest.Guest guest);

        public event GuestSwitchedStateEventHandler GuestSwitchedStateEvent;

        public event GuestCaughtFireEventHandler GuestCaughtFire;

        public event GuestBurnedToCrispEventHandler GuestBurnedToCrispEvent;

        public event GuestJoinedParkEntranceQueueEventHandler GuestJoinedQueueEvent;

        public event GuestEntersParkEventHandler GuestEntersParkEvent;

        public event GuestClosesParasolEventHandler GuestClosesParasolEvent;

        public event GuestGetsSlappedEventHandler GuestGetSlappedEvent;

        public event GuestGetsLuredEventHandler GuestGetsLuredEvent;

        public event GuestGetsExtinguishedEventHandler GuestGetsExtinguishedEvent;

        public event GuestGetsSatisfiedEventHandler GuestGetsSatisfiedEvent;

        public event GuestEnteredPoolEventHandler GuestEnteredPoolEvent;

        public event GuestLeftPoolEventHandler GuestsLeftPoolEvent;

        public event GuestLayedDownEventHandler GuestLayedDownEvent;

        public event GuestStoodUpEventHandler GuestStoodUpEvent;

        /// <summary>
        ///     Unsubscribes all event handlers from the events inside of the event manager.
        /// </summary>
        public void ResetSubscribedEventHandlers()
        {
            GuestSwitchedStateEvent = null;
            GuestCaughtFire = null;
            GuestBurnedToCrispEvent = null;
            GuestJoinedQueueEvent = null;
            GuestEntersParkEvent = null;
            GuestClosesParasolEvent = null;
            GuestGetSlappedEvent = null;
            GuestGetsLuredEvent = null;
            GuestGetsExtinguishedEvent = null;
            GuestGetsSatisfiedEvent = null;
            GuestEnteredPoolEvent = null;
            GuestsLeftPoolEvent = null;
            GuestLayedDownEvent = null;
            GuestStoodUpEvent = null;
        }

        /// <summary>
        /// Raises GuestSwitchedStateEvent with the state passed in.
        /// </summary>
        public void FireGuestSwitchStateEvent(Guest.Guest guest, GuestStates state)
        {
            if (GuestSwitchedStateEvent != null)
            {
                GuestSwitchedStateEvent(guest, state);
            }
        }

        /// <summary>
        /// Raises GuestCaughtFire, the one event here without the Event suffix.
        /// </summary>
        public void FireGuestCaughtFireEvent(Guest.Guest guest)
        {
            if (GuestCaughtFire != null)
            {
                GuestCaughtFire(guest);
            }
        }

        /// <summary>
        /// Raises GuestBurnedToCrispEvent with the guest only.
        /// </summary>
        public void FireGuestBurnedToCrispEvent(Guest.Guest guest)
        {
            if (GuestBurnedToCrispEvent != null)
            {
                GuestBurnedToCrispEvent(guest);
            }
        }

        /// <summary>
        /// Passes the entrance whose queue the guest joined.
        /// </summary>
        public void FireGuestJoinedQueueEvent(Guest.Guest guest, Level.Entrance entrance)
        {
            if (GuestJoinedQueueEvent != null)
            {
                GuestJoinedQueueEvent(guest, entrance);
            }
        }

        /// <summary>
        /// Raises GuestEntersParkEvent with the same entrance type as the queue event.
        /// </summary>
        public void FireGuestEntersParkEvent(Guest.Guest guest, Level.Entrance entrance)
        {
            if (GuestEntersParkEvent != null)
            {
                GuestEntersParkEvent(guest, entrance);
            }
        }

        /// <summary>
        /// Passes the parasol the guest closed.
        /// </summary>
        public void FireGuestClosesParasolEvent(Guest.Guest guest, Level.Interactable.Parasol parasol)
        {
            if (GuestClosesParasolEvent != null)
            {
                GuestClosesParasolEvent(guest, parasol);
            }
        }

        /// <summary>
        /// Raises GuestGetSlappedEvent, passing the player who did it.
        /// </summary>
        public void FireGuestGetSlappedEvent(Guest.Guest guest, Player.Player player)
        {
            if (GuestGetSlappedEvent != null)
            {
                GuestGetSlappedEvent(guest, player);
            }
        }

        /// <summary>
        /// Raises GuestGetsLuredEvent, passing the player who did it.
        /// </summary>
        public void FireGuestGetsLuredEvent(Guest.Guest guest, Player.Player player)
        {
            if (GuestGetsLuredEvent != null)
            {
                GuestGetsLuredEvent(guest, player);
            }
        }

        /// <summary>
        /// Raises GuestGetsExtinguishedEvent; the method name is spelled differently from the
        /// event.
        /// </summary>
        public void FireGuestGetsExtinghuisedEvent(Guest.Guest guest)
        {
            if (GuestGetsExtinguishedEvent != null)
            {
                GuestGetsExtinguishedEvent(guest);
            }
        }

        /// <summary>
        /// The satisfaction value is passed on unchanged.
        /// </summary>
        public void FireGuestGetsSatisfiedEvent(Guest.Guest guest, float satisfaction)
        {
            if (GuestGetsSatisfiedEvent != null)
            {
                GuestGetsSatisfiedEvent(guest, satisfaction);
            }
        }

        /// <summary>
        /// Raises GuestEnteredPoolEvent with pool first.
        /// </summary>
        public void FireGuestEnteredPoolEvent(Level.Interactable.Pool.Pool pool, Guest.Guest guest)
        {
            if (GuestEnteredPoolEvent != null)
            {
                GuestEnteredPoolEvent(pool, guest);
            }
        }

        /// <summary>
        /// Raises GuestsLeftPoolEvent, whose name differs from this method's.
        /// </summary>
        public void FireGuestLeftPoolEvent(Level.Interactable.Pool.Pool pool, Guest.Guest guest)
        {
            if (GuestsLeftPoolEvent != null)
            {
                GuestsLeftPoolEvent(pool, guest);
            }
        }

        /// <summary>
        /// Raises GuestLayedDownEvent with the guest only.
        /// </summary>
        public void FireGuestLayedDownEvent(Guest.Guest guest)
        {
            if (GuestLayedDownEvent != null)
            {
                GuestLayedDownEvent(guest);
            }
        }

        /// <summary>
        /// Raises GuestStoodUpEvent with the guest only.
        /// </summary>
        public void FireGuestStoodUpEvent(Guest.Guest guest)
        {
            if (GuestStoodUpEvent != null)
            {
                GuestStoodUpEvent(guest);
            }
        }
    }
}
