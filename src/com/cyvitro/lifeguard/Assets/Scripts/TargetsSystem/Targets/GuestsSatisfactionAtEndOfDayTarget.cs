using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.UI;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using System;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// The level's satisfaction goal: the HUD satisfaction scaled by 100, so Amount is on a 0 to 100
  /// scale. Its value when the day ends decides the level.
  /// </summary>
  [Serializable]
  public class GuestsSatisfactionAtEndOfDayTarget : BaseTarget
  {
    public GuestsSatisfactionAtEndOfDayTarget()
    {
    }

    public GuestsSatisfactionAtEndOfDayTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
    }

    /// <summary>
    /// Satisfaction rises and falls, so every bound is judged afresh each frame: the goal is
    /// completed while it holds and fails again when it no longer does. TargetCollector checks it
    /// every frame and never at the end of the day, so CheckLessThanAtEndOfDay plays no part.
    /// </summary>
    public override bool CheckTargetCompleted()
    {
      float satisfaction = GetCurrentValue();
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          Judge(satisfaction < Amount);
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          Judge(satisfaction > Amount);
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          Judge(Math.Abs(satisfaction - Amount) < _floatPrecision);
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          Judge(satisfaction >= Amount);
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          Judge(satisfaction <= Amount);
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

    /// <summary>
    /// E.g. 0.65 on the HUD gives 65. A level without a HUD has no satisfaction and gives 0.
    /// </summary>
    protected override float GetCurrentValue()
    {
      HudScreen hud = HudManager.Instance.Hud;
      return hud == null ? 0 : hud.GuestSatisfaction * 100;
    }
  }
}
