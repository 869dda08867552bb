using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Utils
{
    public static class Calculator
    {
        /// <summary>
        /// Channels from 0 to 255, e.g. (255, 0, 0) gives opaque red.
        /// </summary>
        public static Color ConvertRgbaToColor(float r, float g, float b, float a = 255)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        /// <summary>
        /// Weighted pick: the first index whose running sum of probabilities exceeds randomValue,
        /// e.g. {1, 2, 3} with 2.5 gives 1. A value past the total gives the last index.
        /// </summary>
        public static int ChoosrandomNumber(float randomValue, float[] probability)
        {
            float sum = 0f;
            for (int i = 0; i < probability.Length; i++)
            {
                sum += probability[i];
                if (sum > randomValue)
                {
                    return i;
                }
            }

            return probability.Length - 1;
        }

        /// <summary>
        /// Maps value linearly from one range to another, e.g. 0.5 from 0..1 to 0..450 gives 225.
        /// </summary>
        public static float Map(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
        }

        // TODO(issue 3): pick a random point within range of origin; for now origin's sample.
        public static NavMeshHit GetRandomPosition(Guest.Guest guest, int range, Vector3 origin)
        {
            NavMeshHit hit;
            NavMesh.SamplePosition(origin, out hit, 1f, NavMesh.AllAreas);
            return hit;
        }
    }
}
