/*
 * Scores the highest number of guests burning at the same time. Catching fire raises a running
 * count and the peak, while being extinguished or burning to a crisp lowers only the running
 * count. CheckTargetCompleted, run every frame by TargetCollector, compares the peak with Amount
 * according to TargetCompletionType. Since the peak never falls, a less-than or at-most goal that
 * is missed once is locked as failed.
 */
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets
{
  [System.Serializable]
  public class GuestsMaxBurningTarget : BaseTarget
  {
    private int _guestsMaxBurning;
    private int _guestsCurrentBurning;

    public GuestsMaxBurningTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      GuestEventManager.Instance.GuestCaughtFire += OnGuestCaughtFire;
      GuestEventManager.Instance.GuestGetsExtinguishedEvent += OnGuestGetsExtinguishedEvent;
      GuestEventManager.Instance.GuestBurnedToCrispEvent += OnGuestBurnedToCrispEvent;
    }

    private void OnGuestBurnedToCrispEvent(Guest.Guest guest)
    {
      _guestsCurrentBurning--;
    }

    private void OnGuestGetsExtinguishedEvent(Guest.Guest guest)
    {
      _guestsCurrentBurning--;
    }

    private void OnGuestCaughtFire(Guest.Guest guest)
    {
      _guestsCurrentBurning++;

      // Example: three guests ignite, one is put out, then another ignites; the current count goes
      // 1, 2, 3, 2, 3 and the peak stays 3.
      if (_guestsCurrentBurning > _guestsMaxBurning)
        _guestsMaxBurning = _guestsCurrentBurning;
    }

    public override bool CheckTargetCompleted()
    {
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          // When CheckLessThanAtEndOfDay is set, this branch is skipped and the goal is left to
          // the end-of-day check.
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsMaxBurning < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          if (_guestsMaxBurning > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            // With Amount 3, a peak of 2 calls FailTarget but keeps checking, a peak of 3
            // completes, and a peak of 4 locks the target as failed.
            if (_guestsMaxBurning == (int)Amount)
              CompleteTarget();
            else
            {
              if (_guestsMaxBurning > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_guestsMaxBurning >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsMaxBurning <= Amount)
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
      return _guestsMaxBurning;
    }
  }
}
