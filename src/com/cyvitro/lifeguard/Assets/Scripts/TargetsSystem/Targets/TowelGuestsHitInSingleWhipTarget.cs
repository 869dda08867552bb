using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Tracks the most guests slapped by one towel whip.
  /// </summary>
  [System.Serializable]
  public class TowelGuestsHitInSingleWhipTarget : BaseTarget
  {
    private int _guestsMaxHitInSingleWhip;
    private int _guestsHitInCurrentWhip;

    public TowelGuestsHitInSingleWhipTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      PlayerEventManager.Instance.PlayerUsesActionToolEvent += OnPlayerUsesActionToolEvent;
      GuestEventManager.Instance.GuestGetSlappedEvent += OnGuestGetSlappedEvent;
    }

    /// <summary>
    /// The towel raises its use before it slaps the guests it hit, so each whip starts a new
    /// count.
    /// </summary>
    private void OnPlayerUsesActionToolEvent(Player player, AbstractPlayerActionTool actionTool)
    {
      if (actionTool is Towel)
        _guestsHitInCurrentWhip = 0;
    }

    private void OnGuestGetSlappedEvent(Guest guest, Player player)
    {
      _guestsHitInCurrentWhip++;

      if (_guestsHitInCurrentWhip > _guestsMaxHitInSingleWhip)
        _guestsMaxHitInSingleWhip = _guestsHitInCurrentWhip;
    }

    /// <summary>
    /// The peak only rises, so upper bounds once reached fail for good, as for GuestsMaxBurning.
    /// </summary>
    public override bool CheckTargetCompleted()
    {
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsMaxHitInSingleWhip < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          if (_guestsMaxHitInSingleWhip > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            if (_guestsMaxHitInSingleWhip == (int)Amount)
              CompleteTarget();
            else
            {
              if (_guestsMaxHitInSingleWhip > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_guestsMaxHitInSingleWhip >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsMaxHitInSingleWhip <= Amount)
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
      return _guestsMaxHitInSingleWhip;
    }
  }
}
