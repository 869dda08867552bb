/*
 * Holds a serializable target whose completion or failure is announced through TargetEventManager
 * events. Subclasses supply the real checks by overriding CheckTargetCompleted and
 * GetCurrentValue, whose base versions return false and 0. CurrentValue calls GetCurrentValue on
 * every read.
 */
using PoolPartyPanic.Assets.Scripts.Manager.Event;

using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets
{
  [System.Serializable]
  public class BaseTarget
  {
    public TargetCompletionType TargetCompletionType;

    public float Amount;

    [Tooltip("Checks if the current amount is less than the specified amount. Only works for HAVE_LESS_THAN and HAVE_MAXIMUM_INCLUDING_AMOUNT.")] public bool CheckLessThanAtEndOfDay;

    public string Description;
    public string TargetHudDescription;

    public string TargetCompletedText;
    public string TargetFailedText;

    protected float _floatPrecision = 0.05f;

    public BaseTarget() { }

    /// <summary>
    /// Copies only the configured fields, so Completed and CantBeCompletedAnymore start false in
    /// the copy.
    /// </summary>
    public BaseTarget(BaseTarget baseTarget)
    {
      TargetCompletionType = baseTarget.TargetCompletionType;
      Amount = baseTarget.Amount;
      CheckLessThanAtEndOfDay = baseTarget.CheckLessThanAtEndOfDay;
      Description = baseTarget.Description;
      TargetHudDescription = baseTarget.TargetHudDescription;
      TargetCompletedText = baseTarget.TargetCompletedText;
      TargetFailedText = baseTarget.TargetFailedText;
    }

    public float CurrentValue
    {
      get { return GetCurrentValue(); }
      // Assignments are discarded, because the value is always recomputed by GetCurrentValue.
      protected set { }
    }

    public bool Completed { get; set; }
    public bool CantBeCompletedAnymore { get; set; }

    public virtual bool CheckTargetCompleted()
    {
      return false;
    }

    public virtual void CheckTargetEndOfDayCompleted()
    {
      if (CheckLessThanAtEndOfDay)
      {
        // The flag is cleared before the check, so a second end-of-day call does nothing.
        CheckLessThanAtEndOfDay = false;
        CheckTargetCompleted();
      }
    }

    protected virtual void CompleteTarget()
    {
      // Once CantBeCompletedAnymore is set, completion neither sets Completed nor fires the event.
      // FailTarget has no such guard.
      if (!CantBeCompletedAnymore)
      {
        Completed = true;
        TargetEventManager.Instance.FireTargetCompletedEvent(this);
      }
    }

    protected virtual void FailTarget()
    {
      Completed = false;
      TargetEventManager.Instance.FireTargetFailedEvent(this);
    }

    protected virtual float GetCurrentValue()
    {
      return 0;
    }
  }
}
