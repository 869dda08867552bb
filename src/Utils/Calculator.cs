using PoolPartyPanic.Assets.Scripts.Manager;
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

        /// <summary>
        /// A random point on the nav mesh area for the guest to go to: near a random sample
        /// position of the level (within that position's range) when the level has them, else
        /// between MinimumActionDistance and MaximumActionDistance from origin.
        /// </summary>
        public static NavMeshHit GetRandomPosition(Guest.Guest guest, int area, Vector3 origin)
        {
            var movement = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.MovementConfig;
            var minimum = movement.MinimumActionDistance;
            var maximum = movement.MaximumActionDistance;
            if (movement.SamplePoint != null && movement.SamplePoint.positions != null && movement.SamplePoint.positions.Length > 0)
            {
                var sample = movement.SamplePoint.positions[Random.Range(0, movement.SamplePoint.positions.Length)];
                origin = sample.transform.position;
                minimum = sample.MinimumRange;
                maximum = sample.MaximumRange;
            }

            var point = origin + Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward * Random.Range(minimum, maximum);
            NavMeshHit hit;
            NavMesh.SamplePosition(point, out hit, maximum, 1 << area);
            return hit;
        }
    }
}
