/*
 * A guest state runs as an enumerator over a guest and reports its GuestStates value.
 */
using System.Collections;

namespace PoolPartyPanic.Assets.Scripts.Guest.State
{
    public interface IGuestState
    {
        IEnumerator Perform(Guest guest);

        GuestStates GetState();
    }
}
