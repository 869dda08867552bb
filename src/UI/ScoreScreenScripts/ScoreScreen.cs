using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI.ScoreScreenScripts
{
    /// <summary>
    /// Shows the level's results when the day is over and leads back to the level select.
    /// </summary>
    public class ScoreScreen : MonoBehaviour
    {
        private const string LevelSelectScene = "LevelSelect";

        [SerializeField] private ScoreScreenResultsPanel _resultsPanel;

        private void Awake()
        {
            MonoSingleton<GameTimeManager>.Instance.OnLevelOverEvent += OnLevelOver;
        }

        /// <summary>
        /// GameTimeManager outlives the level, so the handler is removed with this screen.
        /// </summary>
        private void OnDestroy()
        {
            MonoSingleton<GameTimeManager>.Instance.OnLevelOverEvent -= OnLevelOver;
        }

        /// <summary>
        /// Goals deferred to the end of the day are judged before the panel reads them.
        /// </summary>
        private void OnLevelOver()
        {
            MonoSingleton<TargetCollector>.Instance.CheckEndOfDayTargets();
            _resultsPanel.gameObject.SetActive(true);
            _resultsPanel.CheckTargets();
        }

        public void LoadLevelSelect()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(LevelSelectScene);
        }
    }
}
