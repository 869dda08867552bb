namespace PoolPartyPanic.Assets.Scripts.Guest.State
{
    /// <summary>
    /// The first five are indexes into the weighted pick of AbstractStateController, so their
    /// values and order are fixed.
    /// </summary>
    public enum GuestStates
    {
        Idle = 0,
        Swimming = 1,
        RestingOnChair = 2,
        Walking = 3,
        UsingSlide = 4,
        EnterPark,
        WalkingTowards,
        Followplayer,
        KnockBack,
        OnFire,
        FireOut,
        BurnedCrisp,
        TutorialState
    }
}
