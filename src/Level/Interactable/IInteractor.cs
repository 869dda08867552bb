/*
 * Declares no members, so implementing it requires nothing of a type.
 */
namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    public interface IInteractor
    {
    }
}
