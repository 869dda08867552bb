using System.Collections;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    // TODO(issue 3): placeholder, the slide ride is written for real there.
    public class Slide : AbstractInteractable
    {
        public IEnumerator DoSlide(GameObject user)
        {
            yield break;
        }

        public override InteractableType GetInteractableType()
        {
            return InteractableType.Slide;
        }
    }
}
