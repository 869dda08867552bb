using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Counts the player's whistle blows, whether or not a guest follows.
  /// </summary>
  [System.Serializable]
  public class WhistleTimesUsedTarget : RisingCountTarget
  {
    public WhistleTimesUsedTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      // Counting starts when the target is built, so earlier blows are not counted.
      PlayerEventManager.Instance.PlayerUsesAlarmToolEvent += OnPlayerUsesAlarmToolEvent;
    }

    private void OnPlayerUsesAlarmToolEvent(Player player, AbstractPlayerAlarmTool alarmTool)
    {
      // Only whistles count among the alarm tools, blown by any player.
      if (alarmTool is Whistle)
        Count++;
    }
  }
}
