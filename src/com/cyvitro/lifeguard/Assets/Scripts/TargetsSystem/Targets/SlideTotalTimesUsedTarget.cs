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
  public class SlideTotalTimesUsedTarget : BaseTarget
  {
    private int _slideTimesUsed;

    public SlideTotalTimesUsedTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      GuestEventManager.Instance.GuestSwitchedStateEvent += OnGuestSwitchedStateEvent;
    }

    private void OnGuestSwitchedStateEvent(Guest guest, GuestStates guestState)
    {
      if (guestState == GuestStates.UsingSlide)
        _slideTimesUsed++;
    }

    /// <summary>
    /// The count only rises, so upper bounds once reached fail for good, as for GuestsBurned.
    /// </summary>
    public override bool CheckTargetCompleted()
    {
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_slideTimesUsed < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          if (_slideTimesUsed > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            if (_slideTimesUsed == (int)Amount)
              CompleteTarget();
            else
            {
              if (_slideTimesUsed > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_slideTimesUsed >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_slideTimesUsed <= Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
      }
      return Completed;
    }

    protected override float GetCurrentValue()
    {
      return _slideTimesUsed;
    }
  }
}
