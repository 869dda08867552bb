/*
 * Forwards player input to a control strategy that can be swapped at runtime, with input gated by
 * the game's pause state and a countdown start. The constructor picks the strategy from the game
 * manager's current scheme, then subscribes to scheme changes and to the main camera's countdown
 * start event. Update passes the player to the strategy only once that start event has fired and
 * while the game is not paused.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player.Controls;
using PoolPartyPanic.Assets.Scripts.UI.Hud;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player
{
    public class PlayerInputController
    {
        private readonly Player _player;

        /// <summary>
        /// Stays false until the countdown's start event fires, so input is ignored before the
        /// round begins.
        /// </summary>
        public bool CheckInput;

        public PlayerInputController(Player player)
        {
            _player = player;
            SetPlayerControlScheme(MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfo.ControlScheme);
            MonoSingleton<GameManager>.Instance.PlayerControlsChangedEvent += new GameManager.PlayerControlsChangedHandler(OnPlayerControlsChangedEvent);
            Camera.main.GetComponent<CountdownTimer>().StartEvent += new CountdownTimer.OnStartEventHandler(OnStartEvent);
        }

        private void OnStartEvent()
        {
            CheckInput = true;
        }

        private void OnPlayerControlsChangedEvent(ControlScheme controlScheme)
        {
            SetPlayerControlScheme(controlScheme);
        }

        public IControlStrategy ControlStrategy { get; private set; }

        private void SetPlayerControlScheme(ControlScheme controlScheme)
        {
            switch (controlScheme)
            {
                case ControlScheme.MouseOnly:
                    ControlStrategy = new MouseOnlyControlScheme();
                    break;
                // Every scheme other than MouseOnly falls back to keyboard controls.
                default:
                    ControlStrategy = new KeyboardControlScheme();
                    break;
            }
        }

        public void Update()
        {
            // Pause is checked first, so a paused game blocks input even after the countdown has
            // started.
            if (MonoSingleton<GameManager>.Instance.Paused)
            {
                return;
            }

            if (!CheckInput)
            {
                return;
            }

            ControlStrategy.CheckForInput(_player);
        }
    }
}
