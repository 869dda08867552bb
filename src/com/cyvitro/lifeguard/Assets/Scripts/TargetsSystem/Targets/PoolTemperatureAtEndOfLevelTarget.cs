using com.cyvitro.lifeguard.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Tracks the pool's last reported temperature; what it is when the day ends is what counts.
  /// </summary>
  [System.Serializable]
  public class PoolTemperatureAtEndOfLevelTarget : ChangingValueTarget
  {
    private float _poolTemperature;

    public PoolTemperatureAtEndOfLevelTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      InteractableEventManager.Instance.PoolTemperatureChangedEvent += OnPoolTemperatureChangedEvent;
    }

    private void OnPoolTemperatureChangedEvent(float temperature)
    {
      _poolTemperature = temperature;
    }

    protected override float GetCurrentValue()
    {
      return _poolTemperature;
    }
  }
}
