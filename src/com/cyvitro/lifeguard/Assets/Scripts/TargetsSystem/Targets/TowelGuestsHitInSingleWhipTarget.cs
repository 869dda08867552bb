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
  public class TowelGuestsHitInSingleWhipTarget : RisingCountTarget
  {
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

      if (_guestsHitInCurrentWhip > Count)
        Count = _guestsHitInCurrentWhip;
    }
  }
}
