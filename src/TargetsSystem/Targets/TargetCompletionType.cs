/*
 * Five ways a target can be completed, numbered 0 to 4 in declaration order.
 */
namespace PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets
{
    public enum TargetCompletionType
    {
        HAVE_LESS_THAN,
        HAVE_MORE_THAN,
        HAVE_EXACTLY,
        HAVE_MINIMUM_INCLUDING_AMOUNT,
        HAVE_MAXIMUM_INCLUDING_AMOUNT
    }
}
