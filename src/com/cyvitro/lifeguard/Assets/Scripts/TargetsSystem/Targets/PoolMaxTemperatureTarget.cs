using com.cyvitro.lifeguard.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using System;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Tracks the highest pool temperature reported during the day.
  /// </summary>
  [System.Serializable]
  public class PoolMaxTemperatureTarget : BaseTarget
  {
    /// <summary>
    /// The peak starts at 0, so a day with only negative temperatures keeps a peak of 0.
    /// </summary>
    private float _poolMaxTemperature;

    public PoolMaxTemperatureTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      InteractableEventManager.Instance.PoolTemperatureChangedEvent += OnPoolTemperatureChangedEvent;
    }

    private void OnPoolTemperatureChangedEvent(float temperature)
    {
      if (temperature > _poolMaxTemperature)
        _poolMaxTemperature = temperature;
    }

    public override bool CheckTargetCompleted()
    {
      switch (TargetCompletionType)
      {
        // The peak never falls, so reaching Amount once fails this goal for good.
        case TargetCompletionType.HAVE_LESS_THAN:
          // While CheckLessThanAtEndOfDay is set, the upper bounds are left to the end of the day
          // and are never judged here.
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_poolMaxTemperature < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          // The lower bounds only complete and never fail, since a rising peak can still reach
          // them.
          if (_poolMaxTemperature > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          // The goal stays open while the peak is below Amount. Once the peak passes Amount it can
          // never match, so checking stops. This case never calls FailTarget.
          if (!CantBeCompletedAnymore)
          {
            // Floats are compared within _floatPrecision, as for GuestsMaxSatisfaction.
            if (Math.Abs(_poolMaxTemperature - Amount) < _floatPrecision)
              CompleteTarget();
            else if (_poolMaxTemperature > Amount)
              CantBeCompletedAnymore = true;
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_poolMaxTemperature >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_poolMaxTemperature <= Amount)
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
      return _poolMaxTemperature;
    }
  }
}
