/*
 * Two control schemes, numbered 0 and 1 in declaration order.
 */
namespace PoolPartyPanic.Assets.Scripts.Player.Controls
{
    public enum ControlScheme
    {
        MouseOnly,
        KeyboardMouse
    }
}
