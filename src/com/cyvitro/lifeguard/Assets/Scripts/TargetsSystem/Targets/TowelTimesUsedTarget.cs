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
  public class TowelTimesUsedTarget : RisingCountTarget
  {
    public TowelTimesUsedTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      // Counting starts when the target is built, so earlier whips are not counted.
      PlayerEventManager.Instance.PlayerUsesActionToolEvent += OnPlayerUsesActionToolEvent;
    }

    private void OnPlayerUsesActionToolEvent(Player player, AbstractPlayerActionTool actionTool)
    {
      // Other action tools are ignored; towel whips by any player count.
      if (actionTool is Towel)
        Count++;
    }
  }
}
