using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Counts every guest slapped with the towel; a whip hitting three guests counts three.
  /// </summary>
  [System.Serializable]
  public class TowelGuestsHitTotalTarget : RisingCountTarget
  {
    public TowelGuestsHitTotalTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      GuestEventManager.Instance.GuestGetSlappedEvent += OnGuestGetSlappedEvent;
    }

    private void OnGuestGetSlappedEvent(Guest guest, Player player)
    {
      Count++;
    }
  }
}
