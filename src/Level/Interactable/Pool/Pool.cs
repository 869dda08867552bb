namespace PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool
{
    // TODO(issue 4): placeholder, the pool and its heat are written for real there.
    public class Pool : AbstractInteractable
    {
        public float Heatlevel { get; set; }

        public float PoolCoolingPoint { get; set; }

        public float PoolHeatinPoint { get; set; }

        public override InteractableType GetInteractableType()
        {
            return InteractableType.Pool;
        }
    }
}
