using System.Collections.Generic;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level
{
    // TODO(issue 3): placeholder, the entrance queue is written for real there.
    public class Entrance : MonoBehaviour
    {
        public List<Guest.Guest> GuestsInLine { get; set; } = new List<Guest.Guest>();

        public void AddGuest(Guest.Guest guest)
        {
            GuestsInLine.Add(guest);
        }

        public void RemoveGuest(Guest.Guest guest)
        {
            GuestsInLine.Remove(guest);
        }
    }
}
