using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.UI;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// The level's satisfaction goal: the HUD satisfaction scaled by 100, so Amount is on a 0 to 100
  /// scale. Its value when the day ends decides the level.
  /// </summary>
  [System.Serializable]
  public class GuestsSatisfactionAtEndOfDayTarget : ChangingValueTarget
  {
    public GuestsSatisfactionAtEndOfDayTarget()
    {
    }

    public GuestsSatisfactionAtEndOfDayTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
    }

    /// <summary>
    /// TargetCollector checks this goal every frame and never at the end of the day, so
    /// CheckLessThanAtEndOfDay plays no part.
    /// </summary>
    protected override bool WaitsForEndOfDay
    {
      get { return false; }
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
