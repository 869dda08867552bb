/*
 * Broadcasts target outcomes. Callers pass the BaseTarget to FireTargetCompletedEvent or
 * FireTargetFailedEvent, which invoke any subscribed handlers. ResetSubscribedEventHandlers
 * detaches every handler from both events.
 */
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event
{
    using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

    public class TargetEventManager : MonoSingleton<TargetEventManager>
    {
        public delegate void TargetCompletedEventHandler(BaseTarget target);
        public event TargetCompletedEventHandler TargetCompletedEvent;

        public delegate void TargetFailedEventHandler(BaseTarget target);
        public event TargetFailedEventHandler TargetFailedEvent;

        /// <summary>
        /// Both events lose all handlers at once, so any listener that still needs them must
        /// subscribe again afterwards.
        /// </summary>
        public void ResetSubscribedEventHandlers()
        {
            TargetCompletedEvent = null;
            TargetFailedEvent = null;
        }

        public void FireTargetCompletedEvent(BaseTarget target)
        {
            this.TargetCompletedEvent?.Invoke(target);
        }

        public void FireTargetFailedEvent(BaseTarget target)
        {
            this.TargetFailedEvent?.Invoke(target);
        }
    }
}
