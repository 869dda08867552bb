using com.cyvitro.lifeguard.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using System;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Tracks the pool's last reported temperature; what it is when the day ends is what counts.
  /// </summary>
  [System.Serializable]
  public class PoolTemperatureAtEndOfLevelTarget : BaseTarget
  {
    private float _poolTemperature;

    public PoolTemperatureAtEndOfLevelTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      InteractableEventManager.Instance.PoolTemperatureChangedEvent += OnPoolTemperatureChangedEvent;
    }

    private void OnPoolTemperatureChangedEvent(float temperature)
    {
      _poolTemperature = temperature;
    }

    /// <summary>
    /// The temperature rises and falls, so every bound is judged afresh each frame: the goal is
    /// completed while it holds and fails again when it no longer does.
    /// </summary>
    public override bool CheckTargetCompleted()
    {
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          if (!CheckLessThanAtEndOfDay)
            Judge(_poolTemperature < Amount);
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          Judge(_poolTemperature > Amount);
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          Judge(Math.Abs(_poolTemperature - Amount) < _floatPrecision);
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          Judge(_poolTemperature >= Amount);
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CheckLessThanAtEndOfDay)
            Judge(_poolTemperature <= Amount);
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

    protected override float GetCurrentValue()
    {
      return _poolTemperature;
    }
  }
}
