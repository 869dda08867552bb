using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using System;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  /// <summary>
  /// Tracks the share of towel whips that hit at least one guest, in percent: 3 hits in 4 whips
  /// give 75.
  /// </summary>
  [System.Serializable]
  public class TowelAccuracyTarget : BaseTarget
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
    /// Accuracy rises and falls, so every bound is judged afresh each frame: the goal is completed
    /// while it holds and fails again when it no longer does.
    /// </summary>
    public override bool CheckTargetCompleted()
    {
      float accuracy = GetCurrentValue();
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          if (!CheckLessThanAtEndOfDay)
            Judge(accuracy < Amount);
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          Judge(accuracy > Amount);
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          Judge(Math.Abs(accuracy - Amount) < _floatPrecision);
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          Judge(accuracy >= Amount);
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CheckLessThanAtEndOfDay)
            Judge(accuracy <= Amount);
          break;
      }
      return Completed;
    }

    private void Judge(bool holds)
    {
      if (holds)
        CompleteTarget();
      else
        FailTarget();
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
