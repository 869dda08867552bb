/*
 * Builds the level's scoring targets and checks them every frame. Initialize reads the current
 * scene's ScoreConfig and turns the three configured Target entries into concrete target objects
 * by TargetType. It also wraps the satisfaction target, writes the results back into the config
 * and caches them here. Update then asks each non-null target to check itself, while
 * CheckEndOfDayTargets runs the end-of-day check for targets flagged to wait for it. Initialize
 * must run before the first Update, because the satisfaction target is used without a null check.
 */
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;
using com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets;

namespace PoolPartyPanic.Assets.Scripts.TargetsSystem
{
  public class TargetCollector : MonoSingleton<TargetCollector>
  {
    private ScoreConfig _scoreConfig;
    private Target _target1;
    private BaseTarget _target1Details;
    private Target _target2;
    private BaseTarget _target2Details;
    private Target _target3;
    private BaseTarget _target3Details;
    private BaseTarget _satisfactionTarget;

    public void Initialize()
    {
      SetTargets();
    }

    private void SetTargets()
    {
      _scoreConfig = Manager.SceneManager.Instance.CurrentSceneInfo.ScoreConfig;
      _target1 = _scoreConfig.Target1;
      _target2 = _scoreConfig.Target2;
      _target3 = _scoreConfig.Target3;

      // The Target objects come from the config and are changed in place; each new target is built
      // from the current TargetDetails, so a second Initialize would wrap the already-built
      // targets and add another set of event subscriptions.
      _target1.TargetDetails = ChooseTarget(_target1);
      _target2.TargetDetails = ChooseTarget(_target2);
      _target3.TargetDetails = ChooseTarget(_target3);

      _target1Details = _target1.TargetDetails;
      _target2Details = _target2.TargetDetails;
      _target3Details = _target3.TargetDetails;

      // Unlike the three slots, the satisfaction target is always built, whatever its
      // configuration.
      _scoreConfig.SatisfactionTarget = new GuestsSatisfactionAtEndOfDayTarget(_scoreConfig.SatisfactionTarget);
      _satisfactionTarget = _scoreConfig.SatisfactionTarget;
    }

    /// <summary>
    /// Maps each TargetType to its target class and hands over the configured details; NONE and any
    /// unmapped type give null, the latter with a development warning, and both checks skip null
    /// slots.
    /// </summary>
    private BaseTarget ChooseTarget(Target target)
    {
      switch (target.TargetType)
      {
        case TargetType.NONE:
          return null;
        case TargetType.GUESTS_MAX_BURNING:
          return new GuestsMaxBurningTarget(target.TargetDetails);
        case TargetType.GUESTS_BURNED:
          return new GuestsBurnedTarget(target.TargetDetails);
        case TargetType.GUESTS_BURNED_TO_DEATH:
          return new GuestsBurnedToDeathTarget(target.TargetDetails);
        case TargetType.GUEST_MAX_SATISFACTION:
          return new GuestsMaxSatisfactionTarget(target.TargetDetails);
        case TargetType.GUEST_MAX_IN_POOL:
          return new GuestsMaxInPoolTarget(target.TargetDetails);
        case TargetType.TOWEL_TIMES_USED:
          return new TowelTimesUsedTarget(target.TargetDetails);
        case TargetType.TOWEL_GUESTS_HIT_TOTAL:
          return new TowelGuestsHitTotalTarget(target.TargetDetails);
        case TargetType.TOWEL_GUESTS_HIT_IN_A_SINGLE_WHIP:
          return new TowelGuestsHitInSingleWhipTarget(target.TargetDetails);
        case TargetType.TOWEL_ACCURACY:
          return new TowelAccuracyTarget(target.TargetDetails);
        case TargetType.WHISTLE_TIMES_USED:
          return new WhistleTimesUsedTarget(target.TargetDetails);
        case TargetType.WHISTLE_GUESTS_FOLLOWED_IN_SINGLE_WHISTLE:
          return new WhistleGuestsFollowedInSingleWhistleTarget(target.TargetDetails);
        case TargetType.WHISTLE_GUESTS_FOLLOWED_TOTAL:
          return new WhistleGuestsFollowedTotalTarget(target.TargetDetails);
        case TargetType.POOL_MAX_TEMPERATURE:
          return new PoolMaxTemperatureTarget(target.TargetDetails);
        case TargetType.POOL_TEMPERATURE_AT_END_OF_LEVEL:
          return new PoolTemperatureAtEndOfLevelTarget(target.TargetDetails);
        case TargetType.SLIDE_TIMES_USED:
          return new SlideTotalTimesUsedTarget(target.TargetDetails);
        case TargetType.PARASOL_TIMES_OPENED:
          return new ParasolTotalTimesUsedTarget(target.TargetDetails);
        default:
          Log.Warn(Log.Regards.Development, "Choosing default state in TargetCollector, because state {0} is missing in the switch.", target.TargetType.ToString());
          return null;
      }
    }

    private void Update()
    {
      // Called directly, so the satisfaction target is checked every frame even after it can no
      // longer be completed.
      _satisfactionTarget.CheckTargetCompleted();
      if (_target1Details != null)
        CheckTargetCompleted(_target1Details);

      if (_target2Details != null)
        CheckTargetCompleted(_target2Details);

      if (_target3Details != null)
        CheckTargetCompleted(_target3Details);
    }

    /// <summary>
    /// Covers only the three slots, and only those whose CheckLessThanAtEndOfDay is set; the
    /// satisfaction target is not included.
    /// </summary>
    public void CheckEndOfDayTargets()
    {
      if (_target1Details != null)
        CheckEndOfDayTargetCompleted(_target1Details);

      if (_target2Details != null)
        CheckEndOfDayTargetCompleted(_target2Details);

      if (_target3Details != null)
        CheckEndOfDayTargetCompleted(_target3Details);
    }

    private void CheckTargetCompleted(BaseTarget targetDetails)
    {
      // Once a target marks itself as impossible, it is no longer checked each frame.
      if (targetDetails == null || targetDetails.CantBeCompletedAnymore)
        return;
      targetDetails.CheckTargetCompleted();
    }

    private void CheckEndOfDayTargetCompleted(BaseTarget targetDetails)
    {
      if (targetDetails == null || !targetDetails.CheckLessThanAtEndOfDay)
        return;
      targetDetails.CheckTargetEndOfDayCompleted();
    }
  }
}
