using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Counts every guest lured into following the player; a guest lured twice counts twice.
  /// </summary>
  [System.Serializable]
  public class WhistleGuestsFollowedTotalTarget : BaseTarget
  {
    private int _guestsFollowed;

    public WhistleGuestsFollowedTotalTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      GuestEventManager.Instance.GuestGetsLuredEvent += OnGuestGetsLuredEvent;
    }

    private void OnGuestGetsLuredEvent(Guest guest, Player player)
    {
      _guestsFollowed++;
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
            if (_guestsFollowed < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          if (_guestsFollowed > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            if (_guestsFollowed == (int)Amount)
              CompleteTarget();
            else
            {
              if (_guestsFollowed > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_guestsFollowed >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsFollowed <= Amount)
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
      return _guestsFollowed;
    }
  }
}
