using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Counts the player's towel whips, whether or not they hit anyone.
  /// </summary>
  [System.Serializable]
  public class TowelTimesUsedTarget : BaseTarget
  {
    private int _towelTimesUsed;

    public TowelTimesUsedTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      PlayerEventManager.Instance.PlayerUsesActionToolEvent += OnPlayerUsesActionToolEvent;
    }

    private void OnPlayerUsesActionToolEvent(Player player, AbstractPlayerActionTool actionTool)
    {
      if (actionTool is Towel)
        _towelTimesUsed++;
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
            if (_towelTimesUsed < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          if (_towelTimesUsed > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            if (_towelTimesUsed == (int)Amount)
              CompleteTarget();
            else
            {
              if (_towelTimesUsed > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_towelTimesUsed >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_towelTimesUsed <= Amount)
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
      return _towelTimesUsed;
    }
  }
}
