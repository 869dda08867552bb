using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI.Hud
{
    /// <summary>
    /// The countdown before play, on the main camera: counts Seconds of game time down, then
    /// raises StartEvent once.
    /// </summary>
    public class CountdownTimer : MonoBehaviour
    {
        public delegate void OnStartEventHandler();

        public event OnStartEventHandler StartEvent;

        public float Seconds = 3f;

        private bool _started;

        private void Update()
        {
            if (_started) return;

            // Scaled time, so the countdown holds while the game is paused.
            Seconds -= Time.deltaTime;
            if (Seconds > 0f) return;

            _started = true;
            StartEvent?.Invoke();
        }
    }
}
