using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Tracks the share of towel whips that hit at least one guest, in percent: 3 hits in 4 whips
  /// give 75.
  /// </summary>
  [System.Serializable]
  public class TowelAccuracyTarget : ChangingValueTarget
  {
    private int _towelTimesUsed;
    private int _towelTimesHit;
    private bool _currentWhipHit;

    public TowelAccuracyTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      PlayerEventManager.Instance.PlayerUsesActionToolEvent += OnPlayerUsesActionToolEvent;
      GuestEventManager.Instance.GuestGetSlappedEvent += OnGuestGetSlappedEvent;
    }

    /// <summary>
    /// The towel raises its use before it slaps the guests it hit.
    /// </summary>
    private void OnPlayerUsesActionToolEvent(Player player, AbstractPlayerActionTool actionTool)
    {
      if (actionTool is Towel)
      {
        _towelTimesUsed++;
        _currentWhipHit = false;
      }
    }

    /// <summary>
    /// A whip that hits several guests counts as one hit.
    /// </summary>
    private void OnGuestGetSlappedEvent(Guest guest, Player player)
    {
      if (!_currentWhipHit)
      {
        _currentWhipHit = true;
        _towelTimesHit++;
      }
    }

    /// <summary>
    /// No whip yet gives 0.
    /// </summary>
    protected override float GetCurrentValue()
    {
      return _towelTimesUsed == 0 ? 0 : _towelTimesHit * 100f / _towelTimesUsed;
    }
  }
}
