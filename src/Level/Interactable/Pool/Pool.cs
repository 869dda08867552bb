using com.cyvitro.lifeguard.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool
{
    /// <summary>
    /// The water of a pool: a trigger that guests and the player swim in. Its heat, 0 to 100 like a
    /// guest's, rises by HeatIncreaseSpeed per second, and every change is reported.
    /// </summary>
    public class Pool : AbstractInteractable
    {
        [SerializeField] private float _heatlevel = 20f;

        public float HeatIncreaseSpeed = 0.5f;

        /// <summary>
        /// At or below this heat the water cools the guests in it; at or above PoolHeatinPoint it
        /// draws them toward its own heat.
        /// </summary>
        public float PoolCoolingPoint = 40f;

        public float PoolHeatinPoint = 60f;

        public float Heatlevel
        {
            get { return _heatlevel; }
            set
            {
                var heat = Mathf.Clamp(value, 0f, 100f);
                if (heat == _heatlevel)
                    return;

                _heatlevel = heat;
                MonoSingleton<InteractableEventManager>.Instance.FirePoolTemperatureChangedEvent(_heatlevel);
            }
        }

        private void Update()
        {
            Heatlevel += HeatIncreaseSpeed * Time.deltaTime;
        }

        protected override void OnTriggerEnter(Collider other)
        {
            // Only bodies swim: a guest's own trigger (its fire range) is not its body.
            if (other.isTrigger)
                return;

            if (other.CompareTag("Guest"))
            {
                var guest = other.GetComponent<Guest.Guest>();
                if (guest == null)
                    return;

                guest.GuestInteractionHandler.HitWater(true, this);
                MonoSingleton<GuestEventManager>.Instance.FireGuestEnteredPoolEvent(this, guest);
            }
            else if (other.CompareTag("Player"))
            {
                var player = other.GetComponent<Player.Player>();
                if (player == null)
                    return;

                player.Interactions.PlayerIsInPool = true;
                player.Interactions.CurrentPool = this;
                MonoSingleton<PlayerEventManager>.Instance.FirePlayerEnteredPoolEvent(player, this);
            }
        }

        protected override void OnTriggerExit(Collider other)
        {
            if (other.isTrigger)
                return;

            if (other.CompareTag("Guest"))
            {
                var guest = other.GetComponent<Guest.Guest>();
                if (guest == null)
                    return;

                guest.GuestInteractionHandler.HitWater(false);
                MonoSingleton<GuestEventManager>.Instance.FireGuestLeftPoolEvent(this, guest);
            }
            else if (other.CompareTag("Player"))
            {
                var player = other.GetComponent<Player.Player>();
                if (player == null)
                    return;

                player.Interactions.PlayerIsInPool = false;
                player.Interactions.CurrentPool = null;
                MonoSingleton<PlayerEventManager>.Instance.FirePlayerExitedPoolEvent(player, this);
            }
        }

        public override InteractableType GetInteractableType()
        {
            return InteractableType.Pool;
        }
    }
}
