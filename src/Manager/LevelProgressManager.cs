/*
 * Reading builds a LevelStatistic from five PlayerPrefs entries whose keys join the level number
 * and a field name. Saving reads the stored record first, so that completed targets merge by OR,
 * then writes all five entries and flushes them. Key is the one place keys are formed, so reads
 * and writes stay in step.
 */
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    /// <summary>
    /// Each level's results kept in PlayerPrefs under its level number. A level never played reads
    /// as an empty statistic: no target completed, satisfaction 0.
    /// </summary>
    public class LevelProgressManager : MonoSingleton<LevelProgressManager>
    {
        /// <summary>
        /// The level number, then the field: level 3's satisfaction is stored under
        /// Level3.Satisfaction.
        /// </summary>
        private const string LevelKey = "Level{0}.{1}";

        public LevelStatistic GetLevelStatistics(int levelNumber)
        {
            // Flags are stored as ints, and only exactly 1 reads as true.
            return new LevelStatistic()
            {
                FirstTarget = PlayerPrefs.GetInt(Key(levelNumber, "FirstTarget")) == 1,
                SecondTarget = PlayerPrefs.GetInt(Key(levelNumber, "SecondTarget")) == 1,
                ThirdTarget = PlayerPrefs.GetInt(Key(levelNumber, "ThirdTarget")) == 1,
                Satisfaction = PlayerPrefs.GetFloat(Key(levelNumber, "Satisfaction")),
                IsTutorial = PlayerPrefs.GetInt(Key(levelNumber, "IsTutorial")) == 1
            };
        }

        /// <summary>
        /// A target completed in an earlier run stays completed; the satisfaction is the latest.
        /// </summary>
        public void SaveLevelStatistics(int levelNumber, LevelStatistic statistic)
        {
            // Read before any write so earlier completions survive: stored true with a new false
            // still writes 1.
            LevelStatistic saved = GetLevelStatistics(levelNumber);
            // The || binds before the conditional, so this is (saved || new) ? 1 : 0.
            PlayerPrefs.SetInt(Key(levelNumber, "FirstTarget"), saved.FirstTarget || statistic.FirstTarget ? 1 : 0);
            PlayerPrefs.SetInt(Key(levelNumber, "SecondTarget"), saved.SecondTarget || statistic.SecondTarget ? 1 : 0);
            PlayerPrefs.SetInt(Key(levelNumber, "ThirdTarget"), saved.ThirdTarget || statistic.ThirdTarget ? 1 : 0);
            PlayerPrefs.SetFloat(Key(levelNumber, "Satisfaction"), statistic.Satisfaction);
            // Unlike the targets, this flag takes the latest run's value.
            PlayerPrefs.SetInt(Key(levelNumber, "IsTutorial"), statistic.IsTutorial ? 1 : 0);
            // Writes the changed PlayerPrefs to disk now instead of leaving them in memory.
            PlayerPrefs.Save();
        }

        private static string Key(int levelNumber, string field)
        {
            return string.Format(LevelKey, levelNumber, field);
        }

        public class LevelStatistic
        {
            public bool FirstTarget;
            public bool SecondTarget;
            public bool ThirdTarget;
            public float Satisfaction;
            public bool IsTutorial;
        }
    }
}
