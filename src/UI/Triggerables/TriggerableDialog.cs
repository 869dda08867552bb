using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI.Triggerables
{
    // TODO(issue 8): placeholder, the tutorial dialog is written for real there.
    public class TriggerableDialog : MonoBehaviour
    {
    }
}
