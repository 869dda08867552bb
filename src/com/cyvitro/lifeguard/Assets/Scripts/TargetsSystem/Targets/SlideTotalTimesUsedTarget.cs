using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Counts guests switching to the slide state, once per switch.
  /// </summary>
  [System.Serializable]
  public class SlideTotalTimesUsedTarget : RisingCountTarget
  {
    public SlideTotalTimesUsedTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      // The switch of any guest counts, so several guests sliding add up.
      GuestEventManager.Instance.GuestSwitchedStateEvent += OnGuestSwitchedStateEvent;
    }

    private void OnGuestSwitchedStateEvent(Guest guest, GuestStates guestState)
    {
      // A guest entering the slide state again counts again. Other state switches are ignored.
      if (guestState == GuestStates.UsingSlide)
        Count++;
    }
  }
}
