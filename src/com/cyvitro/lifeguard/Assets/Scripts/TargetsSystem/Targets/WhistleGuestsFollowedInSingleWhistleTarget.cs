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
  public class WhistleGuestsFollowedInSingleWhistleTarget : RisingCountTarget
  {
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

      if (_guestsFollowedInCurrentWhistle > Count)
        Count = _guestsFollowedInCurrentWhistle;
    }
  }
}
