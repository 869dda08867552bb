/*
 * Scores the highest number of guests in a pool at once, counted across every pool because the
 * pool argument is ignored. Entering raises a running count and the peak; leaving lowers only the
 * count. CheckTargetCompleted compares the peak with Amount by TargetCompletionType. Because the
 * peak never drops, a missed less-than or at-most goal is locked as failed.
 */
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets
{
  [System.Serializable]
  public class GuestsMaxInPoolTarget : BaseTarget
  {
    private int _guestsMaxInPool;
    private int _guestsCurrentInPool;

    public GuestsMaxInPoolTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      GuestEventManager.Instance.GuestsLeftPoolEvent += OnGuestsLeftPoolEvent;
      GuestEventManager.Instance.GuestEnteredPoolEvent += OnGuestEnteredPoolEvent;
    }

    private void OnGuestEnteredPoolEvent(Pool pool, Guest.Guest guest)
    {
      _guestsCurrentInPool++;

      // Example: guests enter, enter, leave, enter, enter; the count goes 1, 2, 1, 2, 3 and the
      // peak becomes 3 only on the last entry.
      if (_guestsCurrentInPool > _guestsMaxInPool)
        _guestsMaxInPool = _guestsCurrentInPool;
    }

    private void OnGuestsLeftPoolEvent(Pool pool, Guest.Guest guest)
    {
      _guestsCurrentInPool--;
    }

    public override bool CheckTargetCompleted()
    {
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          // Skipped when CheckLessThanAtEndOfDay is set, which leaves the goal to the end-of-day
          // check.
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsMaxInPool < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          if (_guestsMaxInPool > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            if (_guestsMaxInPool == (int)Amount)
              CompleteTarget();
            else
            {
              // Below Amount, FailTarget is called without locking, so a later rise can still
              // complete the target.
              if (_guestsMaxInPool > Amount)
                CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_guestsMaxInPool >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsMaxInPool <= Amount)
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
      return _guestsMaxInPool;
    }
  }
}
