using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using System;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// A goal on a value that rises and falls, so every bound is judged afresh each frame: the goal
  /// is completed while it holds and fails again when it no longer does.
  /// </summary>
  [Serializable]
  public abstract class ChangingValueTarget : BaseTarget
  {
    protected ChangingValueTarget()
    {
    }

    protected ChangingValueTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
    }

    /// <summary>
    /// The upper bounds wait for the end of the day while CheckLessThanAtEndOfDay is set.
    /// </summary>
    protected virtual bool WaitsForEndOfDay
    {
      get { return CheckLessThanAtEndOfDay; }
    }

    public override bool CheckTargetCompleted()
    {
      float value = GetCurrentValue();
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          if (!WaitsForEndOfDay)
            Judge(value < Amount);
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          Judge(value > Amount);
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          Judge(Math.Abs(value - Amount) < _floatPrecision);
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          Judge(value >= Amount);
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!WaitsForEndOfDay)
            Judge(value <= Amount);
          break;
      }
      return Completed;
    }

    private void Judge(bool holds)
    {
      if (holds)
        CompleteTarget();
      else
        FailTarget();
    }
  }
}
