using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Counts every guest slapped with the towel; a whip hitting three guests counts three.
  /// </summary>
  [System.Serializable]
  public class TowelGuestsHitTotalTarget : BaseTarget
  {
    private int _guestsHit;

    public TowelGuestsHitTotalTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      GuestEventManager.Instance.GuestGetSlappedEvent += OnGuestGetSlappedEvent;
    }

    private void OnGuestGetSlappedEvent(Guest guest, Player player)
    {
      _guestsHit++;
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
            if (_guestsHit < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          if (_guestsHit > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            if (_guestsHit == (int)Amount)
              CompleteTarget();
            else
            {
              if (_guestsHit > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_guestsHit >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsHit <= Amount)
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
      return _guestsHit;
    }
  }
}
