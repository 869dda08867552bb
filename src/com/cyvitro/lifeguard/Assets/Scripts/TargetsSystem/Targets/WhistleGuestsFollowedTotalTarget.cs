using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Counts every guest lured into following the player; a guest lured twice counts twice.
  /// </summary>
  [System.Serializable]
  public class WhistleGuestsFollowedTotalTarget : RisingCountTarget
  {
    public WhistleGuestsFollowedTotalTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      GuestEventManager.Instance.GuestGetsLuredEvent += OnGuestGetsLuredEvent;
    }

    private void OnGuestGetsLuredEvent(Guest guest, Player player)
    {
      Count++;
    }
  }
}
