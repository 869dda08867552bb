using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    // TODO(issue 7): placeholder, saving level progress is written for real there.
    public class LevelProgressManager : MonoSingleton<LevelProgressManager>
    {
        public LevelStatistic GetLevelStatistics(int levelNumber)
        {
            return new LevelStatistic();
        }

        public void SaveLevelStatistics(int levelNumber, LevelStatistic statistic)
        {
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
