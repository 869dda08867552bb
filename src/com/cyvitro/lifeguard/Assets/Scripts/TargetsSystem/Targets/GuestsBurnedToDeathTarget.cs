/*
 * Counts guests who burn to a crisp and scores the total against Amount. Each
 * GuestBurnedToCrispEvent adds one, and the total never falls. CheckTargetCompleted therefore
 * locks a less-than or at-most goal as failed once the limit is met or passed, while more-than and
 * at-least goals complete from then on.
 */
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  [System.Serializable]
  public class GuestsBurnedToDeathTarget : BaseTarget
  {
    private int _guestsBurnedToDeath;

    public GuestsBurnedToDeathTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      GuestEventManager.Instance.GuestBurnedToCrispEvent += OnGuestBurnedToCrispEvent;
    }

    private void OnGuestBurnedToCrispEvent(Guest guest)
    {
      _guestsBurnedToDeath++;
    }

    public override bool CheckTargetCompleted()
    {
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            // With Amount 1, the goal completes while no guest has died and is locked as failed at
            // the first death.
            if (_guestsBurnedToDeath < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          // More-than and at-least goals call CompleteTarget on every check once reached and never
          // fail here.
          if (_guestsBurnedToDeath > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            if (_guestsBurnedToDeath == (int)Amount)
              CompleteTarget();
            else
            {
              // A total below Amount calls FailTarget but is not locked, so reaching Amount later
              // can still complete the target.
              if (_guestsBurnedToDeath > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_guestsBurnedToDeath >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsBurnedToDeath <= Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
      }
      return Completed;
    }

    protected override float GetCurrentValue()
    {
      return _guestsBurnedToDeath;
    }
  }
}
