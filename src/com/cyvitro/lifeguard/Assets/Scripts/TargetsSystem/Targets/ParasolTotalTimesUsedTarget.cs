using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Counts parasols the player opened; the player can only use a closed parasol.
  /// </summary>
  [System.Serializable]
  public class ParasolTotalTimesUsedTarget : BaseTarget
  {
    private int _parasolTimesOpened;

    public ParasolTotalTimesUsedTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      PlayerEventManager.Instance.PlayerUsesInteractableEvent += OnPlayerUsesInteractableEvent;
    }

    private void OnPlayerUsesInteractableEvent(Player player, AbstractInteractable interactable)
    {
      if (interactable is Parasol)
        _parasolTimesOpened++;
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
            if (_parasolTimesOpened < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          if (_parasolTimesOpened > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            if (_parasolTimesOpened == (int)Amount)
              CompleteTarget();
            else
            {
              if (_parasolTimesOpened > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_parasolTimesOpened >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_parasolTimesOpened <= Amount)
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
      return _parasolTimesOpened;
    }
  }
}
