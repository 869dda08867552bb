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
            base.PickUp();
            Parent.PickUp();
            // MaxVolume grows on every pickup, so picking the tank up twice adds 150 twice.
            Parent.MaxVolume += MaxVolumeIncrease;

        }
    }
}
