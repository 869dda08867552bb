using System.Collections.Generic;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level
{
    /// <summary>
    /// A gate of the park with its queue: the first guest in line stands at the gate, each other
    /// one StepInLine behind the one before, against the gate's forward direction.
    /// </summary>
    public class Entrance : MonoBehaviour
    {
        public float StepInLine = 1.5f;

        public List<Guest.Guest> GuestsInLine { get; set; } = new List<Guest.Guest>();

        /// <summary>
        /// Puts the guest at the end of the line and sends it to its place there.
        /// </summary>
        public void AddGuest(Guest.Guest guest)
        {
            GuestsInLine.Add(guest);
            SendToPlaceInLine(GuestsInLine.Count - 1);
        }

        /// <summary>
        /// Takes the guest out of the line; the ones behind it move up a place.
        /// </summary>
        public void RemoveGuest(Guest.Guest guest)
        {
            var index = GuestsInLine.IndexOf(guest);
            if (index < 0)
            {
                return;
            }

            GuestsInLine.RemoveAt(index);
            for (var i = index; i < GuestsInLine.Count; i++)
            {
                SendToPlaceInLine(i);
            }
        }

        private void SendToPlaceInLine(int index)
        {
            GuestsInLine[index].Agent.SetDestination(transform.position - transform.forward * StepInLine * index);
        }
    }
}
