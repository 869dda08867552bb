/*
 * Mouse-only input strategy: each frame it casts the mouse ray against several layers in turn,
 * sets a cursor texture for what lies under it and maps both buttons onto the player's interaction
 * handler. The order is whistle hotspot, held-pickup cursor, walk check, pickupable, interactable,
 * then a plain action. A whistle hit, any pickupable or an in-range interactable ends that frame's
 * checks, while walking does not. Later SetCursor calls in a frame replace earlier ones, so the
 * last match decides the cursor.
 */
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Controls
{
    public class MouseOnlyControlScheme : IControlStrategy
    {
        /// <summary>
        /// Cursor textures from the scene's player config, captured once at construction.
        /// </summary>
        private readonly MouseSpritesConfig _config;

        /// <summary>
        /// Set when the right button picks something up and cleared when that button is released,
        /// so the same press cannot also trigger the held-pickup right-button call below.
        /// </summary>
        private bool _justPickedUp = false;
        private readonly KeyBindings _keys = new KeyBindings("Left Mouse", "Left Mouse", "Left Mouse", string.Empty);

        public MouseOnlyControlScheme()
        {
            // Requires SceneManager's current scene info to exist when the scheme is constructed.
            _config = SceneManager.Instance.CurrentSceneInfo.PlayerConfig.MouseConfig;
        }

        public void CheckForInput(Player player)
        {
            // Button-up handling runs before any early return, so releases are seen even when the
            // cursor is over the whistle, a pickupable or an interactable.
            if (Input.GetMouseButtonUp(0)) player.Interactions.ResetAction();

            if (Input.GetMouseButtonUp(1)) _justPickedUp = false;

            Vector2 mousePos = Input.mousePosition;
            var mouseRay = Camera.main.ScreenPointToRay(mousePos);

            // Checks are separate, instead of a single if as there are 3 different movement checks.
            if (CheckMouseOnPlayer(player, mouseRay)) return;

            UpdateCursor(player);

            // Walking forward does not end the frame: a pickupable or interactable under the
            // cursor can still take the click and replace the walk cursor.
            bool outsideActionToolRadius = CheckMouseOutsideActionToolRadius(player, mouseRay);

            if (CheckMouseOnPickupable(player, mouseRay)) return;

            if (CheckMouseOnInteractable(player, mouseRay)) return;

            // && binds tighter than ||: while a pickup is held the left button fires the action
            // every frame it is down, otherwise only on the frame it is pressed.
            if (Input.GetMouseButton(0) && player.Interactions.IsHoldingPickUp() || Input.GetMouseButtonDown(0))
                player.Interactions.Action();

            // Holding the right button with a pickup in hand calls PickUpPickUp each frame, except
            // during the press that just picked it up.
            if (Input.GetMouseButton(1) && player.Interactions.IsHoldingPickUp() && !_justPickedUp)
                player.Interactions.PickUpPickUp();
        }

        private bool CheckMouseOnInteractable(Player player, Ray mouseRay)
        {
            RaycastHit hit;
            // 1 << NameToLayer builds the same single-layer mask that GetMask builds in the other
            // checks.
            if (Physics.Raycast(mouseRay, out hit, 200.0f, 1 << LayerMask.NameToLayer("Interactable")))
            {
                var interactable = hit.collider.gameObject.GetComponent<AbstractInteractable>();
                if (interactable == null)
                {
                    Log.Warn(Log.Regards.Development,
                        "Raycast hit the interactable layer, tried to convert the object but seems to be null! Object was a {0}",
                        hit.collider.tag);
                    // An object on the layer without the component still ends the frame's checks,
                    // so no action fires.
                    return true;
                }

                // Example: with MaxRangeToInteract 6, an interactable 5 units away is handled
                // here; at 7 units the method returns false and the click falls through to the
                // action.
                if (SceneManager.Instance.CurrentSceneInfo.PlayerConfig.MaxRangeToInteract >
                    Vector3.Distance(player.transform.position, interactable.transform.position))
                {
                    // Only parasols and sunbeds change the cursor and become the handler's
                    // Interactable; other types leave whatever the handler held, yet Interact
                    // still runs below.
                    switch (interactable.GetInteractableType())
                    {
                        case AbstractInteractable.InteractableType.Parasol:
                            SetCursor(_config.ParasolSprite);
                            player.Interactions.Interactable = interactable;

                            break;
                        case AbstractInteractable.InteractableType.Sunbed:
                            SetCursor(_config.SunscreenSprite);
                            player.Interactions.Interactable = interactable;
                            SetCursor(_config.SunscreenSprite);
                            break;
                    }

                    // Interact is called on every frame the left button is held, not just on the
                    // press.
                    if (Input.GetMouseButton(0))
                        player.Interactions.Interact();
                    return true;
                }

                return false;
            }

            return false;
        }

        private bool CheckMouseOnPickupable(Player player, Ray mouseRay)
        {
            RaycastHit hit;
            if (Physics.Raycast(mouseRay, out hit, 200.0f, 1 << LayerMask.NameToLayer("Pickupable")))
            {
                var pickupable = hit.collider.gameObject.GetComponent<AbstractPickupable>();

                if (pickupable == null)
                {
                    Log.Warn(Log.Regards.Design,
                        "Raycast hit the pickupable layer, tried to convert the object but seems to be null! Object was a {0}",
                        hit.collider.tag);
                    return true;
                }

                // The hovered pickupable is recorded whatever its distance, before any button is
                // checked.
                player.Interactions.PickupablePickUp = pickupable;

                switch (pickupable.GetPickupableType())
                {
                    case AbstractPickupable.PickupableType.IceBucket:
                        SetCursor(_config.IceSprite);
                        break;
                    case AbstractPickupable.PickupableType.FireExtinghuiser:
                        SetCursor(_config.ExtinguisherSprite);
                        break;
                    case AbstractPickupable.PickupableType.SuperSoaker:
                        SetCursor(_config.SuperSoakerSprite);
                        break;
                }

                // The press itself picks up and flags _justPickedUp; returning true means no
                // action fires while a pickupable is hovered.
                if (Input.GetMouseButtonDown(1))
                {
                    _justPickedUp = true;
                    player.Interactions.PickUpPickUp();
                }
                return true;
            }

            return false;
        }

        private void UpdateCursor(Player player)
        {
            // The towel cursor is the default; a held pickup's texture replaces it, and later
            // checks this frame may replace it again.
            SetCursor(_config.TowelSprite);

            if (!player.Interactions.IsHoldingPickUp())
                return;

            switch (player.Interactions.CurrentPickup.GetPickupableType())
            {
                case AbstractPickupable.PickupableType.IceBucket:
                    SetCursor(_config.IceSprite);
                    break;
                case AbstractPickupable.PickupableType.SuperSoaker:
                    SetCursor(_config.SuperSoakerSprite);
                    break;
                case AbstractPickupable.PickupableType.FireExtinghuiser:
                    SetCursor(_config.ExtinguisherSprite);
                    break;
            }
        }

        private bool CheckMouseOnPlayer(Player player, Ray mouseRay)
        {
            RaycastHit hit;
            // The whistle hotspot is any collider on the Whistle layer under the cursor.
            var cursorOnPlayer = Physics.Raycast(mouseRay, out hit, 200.0f, LayerMask.GetMask("Whistle"));
            if (cursorOnPlayer)
            {
                SetCursor(_config.WistleSprite);
                // Alarm is called every frame the left button is held over the hotspot.
                if (Input.GetMouseButton(0))
                    player.Interactions.Alarm();
                return true;
            }

            return false;
        }

        private bool CheckMouseOutsideActionToolRadius(Player player, Ray mouseRay)
        {
            RaycastHit hit;

            // Without ground under the cursor there is no point to measure to, so no walking.
            if (!Physics.Raycast(mouseRay, out hit, 200f, LayerMask.GetMask("Ground"))) return false;
            // Example: with ActionToolRadius 5 and the ground hit 7 units from the player, the
            // walk cursor is set and the player moves forward; at 4 units nothing happens here.
            float dist = Vector3.Distance(player.transform.position, hit.point);
            if (dist > SceneManager.Instance.CurrentSceneInfo.PlayerConfig.MouseConfig.ActionToolRadius)
            {
                SetCursor(_config.WalkSprite);
                // Local forward, so the player walks toward where Player.Update turned it to face.
                player.Move(new Vector3(0f, 0f, 1f));
                return true;
            }
            return false;
        } 

        private void SetCursor(Texture2D sprite)
        {
            // Hotspot at the texture centre, e.g. (16, 16) for a 32 by 32 texture, drawn in
            // software.
            Cursor.SetCursor(sprite, new Vector2(sprite.width / 2f, sprite.height / 2f), CursorMode.ForceSoftware);
        }

        public KeyBindings GetKeys()
        {
            return _keys;
        }
    }
}
