using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// A goal on a whole count that only rises, judged as GuestsBurned judges its count: upper
  /// bounds once reached fail for good.
  /// </summary>
  [System.Serializable]
  public abstract class RisingCountTarget : BaseTarget
  {
    /// <summary>
    /// Subclasses only raise Count, which is what lets reached upper bounds fail for good.
    /// </summary>
    protected int Count;

    protected RisingCountTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
    }

    public override bool CheckTargetCompleted()
    {
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (Count < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          // The lower bounds complete once and never fail, since Count never falls.
          if (Count > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            // Amount is a float and the cast truncates. An Amount of 2.7 needs exactly 2 here,
            // while the other checks compare against 2.7 itself.
            if (Count == (int)Amount)
              CompleteTarget();
            else
            {
              // Below Amount the goal fails for now but can still be reached. Above it the goal
              // never can be, since Count only rises.
              if (Count > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (Count >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (Count <= Amount)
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
      return Count;
    }
  }
}
