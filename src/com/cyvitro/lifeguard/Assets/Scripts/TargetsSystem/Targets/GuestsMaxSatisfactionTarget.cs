/*
 * Scores the highest guest satisfaction seen, taken as the HUD's GuestSatisfaction value scaled by
 * 100. The starting value is read when the target is built, so HudManager must already hold its
 * Hud. Each GuestGetsSatisfiedEvent samples the HUD again and ignores the event's own values.
 * CheckTargetCompleted compares that peak with Amount by TargetCompletionType.
 */
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;
using System;

namespace com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets
{
  [System.Serializable]
  public class GuestsMaxSatisfactionTarget : BaseTarget
  {
    private float _guestsMaxSatisfaction;
    private float _guestCurrentSatisfaction;

    public GuestsMaxSatisfactionTarget(BaseTarget baseTarget)
        : base(baseTarget)
    {
      GuestEventManager.Instance.GuestGetsSatisfiedEvent += OnGuestGetsSatisfiedEvent;
      _guestsMaxSatisfaction = HudManager.Instance.Hud.GuestSatisfaction * 100;
    }

    private void OnGuestGetsSatisfiedEvent(Guest guest, float satisfaction)
    {
      // A HUD value of 0.62 becomes 62 here and replaces the peak only if it is higher.
      _guestCurrentSatisfaction = HudManager.Instance.Hud.GuestSatisfaction * 100;

      if (_guestCurrentSatisfaction > _guestsMaxSatisfaction)
        _guestsMaxSatisfaction = _guestCurrentSatisfaction;
    }

    public override bool CheckTargetCompleted()
    {
      switch (TargetCompletionType)
      {
        case TargetCompletionType.HAVE_LESS_THAN:
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsMaxSatisfaction < Amount)
              CompleteTarget();
            else
            {
              CantBeCompletedAnymore = true;
              FailTarget();
            }
          }
          break;
        case TargetCompletionType.HAVE_MORE_THAN:
          if (_guestsMaxSatisfaction > Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_EXACTLY:
          if (!CantBeCompletedAnymore)
          {
            // Equality uses the _floatPrecision tolerance; a miss below Amount does nothing, and
            // only a peak above Amount locks the target, without calling FailTarget.
            if (Math.Abs(_guestsMaxSatisfaction - Amount) < _floatPrecision)
              CompleteTarget();
            else if (_guestsMaxSatisfaction > Amount)
              CantBeCompletedAnymore = true;
          }
          break;
        case TargetCompletionType.HAVE_MINIMUM_INCLUDING_AMOUNT:
          if (_guestsMaxSatisfaction >= Amount)
            CompleteTarget();
          break;
        case TargetCompletionType.HAVE_MAXIMUM_INCLUDING_AMOUNT:
          // Once the peak passes Amount it cannot drop back, so the at-most goal is locked as
          // failed.
          if (!CantBeCompletedAnymore && !CheckLessThanAtEndOfDay)
          {
            if (_guestsMaxSatisfaction <= Amount)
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
      return _guestsMaxSatisfaction;
    }
  }
}
