namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Components
{
    public class TankComponent : AbstractSoakerDecorator
    {
        public float TankVolume;
        public float MaxVolumeIncrease = 150f;

        /// <summary>
        /// Reported volume is this tank's own amount plus the wrapped soaker's.
        /// </summary>
        public override float GetVolume()
        {
            return TankVolume + Parent.GetVolume();
        }

        public override void PickUp()
        {
            var wrapped = Parent;
            base.PickUp();
            Parent.PickUp();
            // MaxVolume grows once, when the tank first wraps a soaker; picking the pair up again
            // adds nothing.
            if (Parent != wrapped)
                Parent.MaxVolume += MaxVolumeIncrease;

        }
    }
}
