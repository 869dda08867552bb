using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    // TODO(issue 3): placeholder, collecting the scene's slides is written for real there.
    public class SlideManager : MonoSingleton<SlideManager>
    {
        public List<Slide> Slides { get; set; } = new List<Slide>();

        public void StartManager()
        {
        }
    }
}
