/*
 * Keyboard-and-mouse input strategy polled with the player each frame: holding the left mouse
 * button anywhere off the player walks forward, and the A, E, Space and W keys trigger action,
 * interact, pick-up and alarm on the player's interaction handler, while releasing A resets the
 * action. GetKeys reports fixed names matching those keys.
 */
using PoolPartyPanic.Assets.Scripts.Player.Controls;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Controls
{
    public class KeyboardControlScheme : IControlStrategy
    {
        private readonly KeyBindings _keys = new KeyBindings("A", "E", "Space", "W");

        public void CheckForInput(Player player)
        {
            Vector2 mousePos = Input.mousePosition;
            var mouseRay = Camera.main.ScreenPointToRay(mousePos);

            RaycastHit hit;
            float xAxisMovement = 0f;
            float zAxisMovement = 0f;
            // The ray tests only the Player layer, so holding the button over the player's own
            // collider does not walk.
            var mouseOnPlayer = Physics.Raycast(mouseRay, out hit, 200.0f, LayerMask.GetMask("Player"));
            var mouseDown = Input.GetMouseButton(0);

            // Forward is local z; Player.Move scales it by speed and frame time.
            if (!mouseOnPlayer && mouseDown) zAxisMovement = 1f;

            Vector3 movement = new Vector3(xAxisMovement, 0f, zAxisMovement);
            if (movement != Vector3.zero)
                player.Move(movement);

            // && binds tighter than ||, so holding A repeats the action every frame while no
            // pickupable is targeted, and otherwise fires it only on the frame A goes down.
            if (Input.GetKey(KeyCode.A) && player.Interactions.PickupablePickUp == null ||
                Input.GetKeyDown(KeyCode.A))
                player.Interactions.Action();


            if (Input.GetKeyDown(KeyCode.E))
                player.Interactions.Interact();

            if (Input.GetKeyDown(KeyCode.Space))
                player.Interactions.PickUpPickUp();

            if (Input.GetKeyDown(KeyCode.W))
                player.Interactions.Alarm();

            if (Input.GetKeyUp(KeyCode.A))
                player.Interactions.ResetAction();
        }

        public KeyBindings GetKeys()
        {
            return _keys;
        }
    }
}
