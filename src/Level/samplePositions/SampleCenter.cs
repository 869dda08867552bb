/*
 * SampleCenter gathers the SamplePosition components on itself and its active children in Start;
 * positions is null until then. Each SamplePosition carries a minimum and maximum range set in the
 * inspector.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.level.samplePositions
{
    public class SampleCenter : MonoBehaviour
    {
        public SamplePosition[] positions { get; private set; }

        private void Start()
        {
            positions = GetComponentsInChildren<SamplePosition>();
        }
    }

    public class SamplePosition : MonoBehaviour
    {
        public float MaximumRange;
        public float MinimumRange;
    }
}
