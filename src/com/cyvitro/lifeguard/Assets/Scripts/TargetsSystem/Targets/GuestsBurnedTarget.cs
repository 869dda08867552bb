/*
 * Counts every time a guest catches fire and scores that total against Amount. The count only
 * grows, so CheckTargetCompleted locks a less-than or at-most goal as failed once the total
 * reaches or passes the limit. More-than and at-least goals complete once the total gets there.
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
  public class GuestsBurnedTarget : BaseTarget
  {
    private int _guestsBurned;

    public GuestsBurnedTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      GuestEventManager.Instance.GuestCaughtFire += OnGuestCaughtFire;
    }

    /// <summary>
    /// Each raise of the event counts, so one guest catching fire twice adds 2.
    /// </summary>
    private void OnGuestCaughtFire(Guest guest)
    {
      _guestsBurned++;
    }

    public override bool CheckTargetCompleted()
    {
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsBurned < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          if (_guestsBurned > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            // Amount is cast to int here: with Amount 2.5 the cast gives 2, so a count of 2
            // completes while a count of 3 locks the target as failed.
            if (_guestsBurned == (int)Amount)
              CompleteTarget();
            else
            {
              if (_guestsBurned > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_guestsBurned >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          // This check runs each frame only while the goal is still achievable and not deferred to
          // the end of the day; a count equal to Amount still completes.
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsBurned <= Amount)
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
      return _guestsBurned;
    }
  }
}
