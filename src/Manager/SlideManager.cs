/*
 * Keeps the level's slides in a list that stays empty until StartManager fills it from the scene.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    /// <summary>
    /// The level's slides, gathered when the level starts.
    /// </summary>
    public class SlideManager : MonoSingleton<SlideManager>
    {
        public List<Slide> Slides { get; set; } = new List<Slide>();

        private SlideManager()
        {
        }

        public void StartManager()
        {
            // Finds only active Slides and replaces the list, so slides made later need another
            // call.
            Slides = new List<Slide>(FindObjectsOfType<Slide>());
        }
    }
}
