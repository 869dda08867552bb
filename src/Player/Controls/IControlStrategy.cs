/*
 * Reads a player's input on each call and exposes its key bindings.
 */
namespace PoolPartyPanic.Assets.Scripts.Player.Controls
{
    public interface IControlStrategy
    {
        void CheckForInput(Player player);

        KeyBindings GetKeys();
    }
}
