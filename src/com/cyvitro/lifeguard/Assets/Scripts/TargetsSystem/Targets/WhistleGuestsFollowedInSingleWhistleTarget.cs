using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Tracks the most guests lured into following the player by one whistle blow.
  /// </summary>
  [System.Serializable]
  public class WhistleGuestsFollowedInSingleWhistleTarget : BaseTarget
  {
    private int _guestsMaxFollowedInSingleWhistle;
    private int _guestsFollowedInCurrentWhistle;

    public WhistleGuestsFollowedInSingleWhistleTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      PlayerEventManager.Instance.PlayerUsesAlarmToolEvent += OnPlayerUsesAlarmToolEvent;
      GuestEventManager.Instance.GuestGetsLuredEvent += OnGuestGetsLuredEvent;
    }

    /// <summary>
    /// The whistle raises its use before it lures the guests in range, so each blow starts a new
    /// count. Only guests actually lured count, not every guest in range.
    /// </summary>
    private void OnPlayerUsesAlarmToolEvent(Player player, AbstractPlayerAlarmTool alarmTool)
    {
      if (alarmTool is Whistle)
        _guestsFollowedInCurrentWhistle = 0;
    }

    private void OnGuestGetsLuredEvent(Guest guest, Player player)
    {
      _guestsFollowedInCurrentWhistle++;

      if (_guestsFollowedInCurrentWhistle > _guestsMaxFollowedInSingleWhistle)
        _guestsMaxFollowedInSingleWhistle = _guestsFollowedInCurrentWhistle;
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
            if (_guestsMaxFollowedInSingleWhistle < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          if (_guestsMaxFollowedInSingleWhistle > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            if (_guestsMaxFollowedInSingleWhistle == (int)Amount)
              CompleteTarget();
            else
            {
              if (_guestsMaxFollowedInSingleWhistle > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_guestsMaxFollowedInSingleWhistle >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsMaxFollowedInSingleWhistle <= Amount)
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
      return _guestsMaxFollowedInSingleWhistle;
    }
  }
}
