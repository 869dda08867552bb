using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI.Hud
{
    // TODO(issue 5): placeholder, the countdown is written for real there.
    public class CountdownTimer : MonoBehaviour
    {
        public delegate void OnStartEventHandler();

        public event OnStartEventHandler StartEvent;
    }
}
