using System.Collections.Generic;
using UnityEngine;
using PoolPartyPanic.Assets.Scripts.Utils;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    /// <summary>
    /// Singleton holding the scene's sunbeds.
    /// </summary>
    public class ChairManager : MonoSingleton<ChairManager>
    {
        /// <summary>
        /// Null until the first AddToList or EmptyList call.
        /// </summary>
        public List<Sunbed> List { private set; get; }

        private ChairManager()
        {
        }

        public void AddToList(Sunbed bed)
        {
            if (List == null)
            {
                List = new List<Sunbed>();
            }
            // Duplicates are not checked, so registering a bed twice lists it twice.
            List.Add(bed);
        }

        public void EmptyList() {
            // Replaces the list rather than clearing it, so references taken earlier keep the old
            // contents.
            List = new List<Sunbed>();
        } 
        // Use this for initialization
        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
        }
    }
}
