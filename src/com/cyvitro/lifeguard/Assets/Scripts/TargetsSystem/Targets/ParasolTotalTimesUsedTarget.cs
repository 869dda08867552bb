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
  public class ParasolTotalTimesUsedTarget : RisingCountTarget
  {
    public ParasolTotalTimesUsedTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      PlayerEventManager.Instance.PlayerUsesInteractableEvent += OnPlayerUsesInteractableEvent;
    }

    private void OnPlayerUsesInteractableEvent(Player player, AbstractInteractable interactable)
    {
      if (interactable is Parasol)
        Count++;
    }
  }
}
