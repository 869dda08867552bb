/*
 * Runs the in-game clock for a level, counted in minutes of the day. On each level load it finds
 * the scene's SceneConfig, resets CurrentTimeOfDay to the day start and clears the over flag.
 * FixedUpdate then advances the clock so the configured day span passes in
 * GameplayDurationInSeconds of game time. Update detects the stop time and raises the level-over
 * and day-ended events once per level, while StartLevel only raises the day-started event.
 */
using UnityEngine;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using Log = PoolPartyPanic.Assets.Scripts.Utils.Log;

namespace PoolPartyPanic.Assets.Scripts.Manager {
    public class GameTimeManager : MonoSingleton<GameTimeManager> {
        /// <summary>
        /// Level over event is fired when level is over.
        /// </summary>
        public event LevelOverEventHandler OnLevelOverEvent;
        public delegate void LevelOverEventHandler();

        /// <summary>
        /// Represents game time in minutes.
        /// Default value is 0.
        /// </summary>
        public float CurrentTimeOfDay { get; set; }

        private bool _isOver;
        private SceneConfig _currentSceneConfig;

        private GameTimeManager () { }

        private void Start () {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
            MonoSingleton<SceneManager>.Instance.OnLevelLoadedEvent += OnLevelLoaded;
            // Called directly once because the subscription above only catches later loads. This
            // call configures the scene that is already open.
            OnLevelLoaded();
        }

        public void OnLevelLoaded()
        {
           // If no SceneConfig exists, the clock keeps its old value and Update and FixedUpdate do
           // nothing, but the guest counters are still reset.
           _currentSceneConfig = FindObjectOfType<SceneConfig>();

           if (_currentSceneConfig != null)
           {
               CurrentTimeOfDay = _currentSceneConfig.DayConfig.DayStartTimeInMinutes;
               _isOver = false;
           }

            MonoSingleton<GuestManager>.Instance.ResetCounters();
        }

        private void Update () {
            if (MonoSingleton<GameManager>.Instance.Paused 
                || _currentSceneConfig == null
                || _isOver)
                return;

            // Uses >= because FixedUpdate adds whole steps and can carry the clock slightly past
            // the stop time.
            if (CurrentTimeOfDay >= _currentSceneConfig.DayConfig.DayStopTimeInMinutes) {

                // FireDayEndedEvent is inside this check, so with no OnLevelOverEvent subscriber
                // neither event is raised. _isOver is still set, so the check does not run again
                // this level.
                if (OnLevelOverEvent != null && !_isOver) {
                    OnLevelOverEvent();
                    MonoSingleton<GameTimeEventManager>.Instance.FireDayEndedEvent();
                    Log.Info(Log.Regards.Development, "Day ended event was fired");
                }

                _isOver = true;
            }
        }

        private void FixedUpdate () {
            // No Paused check is needed here because Time.timeScale at 0 stops FixedUpdate calls.
            // The clock also stops advancing once it reaches the stop time.
            if (_currentSceneConfig != null 
                && CurrentTimeOfDay < _currentSceneConfig.DayConfig.DayStopTimeInMinutes) {

                // End of day - Start of day
                float durationOfDayInMinutes = (float)_currentSceneConfig.DayConfig.DayStopTimeInMinutes - (float)_currentSceneConfig.DayConfig.DayStartTimeInMinutes;
                // Example: a start of 480 and a stop of 1080 give 600 minutes. With
                // GameplayDurationInSeconds at 300 that is 2 in-game minutes per second, so a 0.02
                // s fixed step adds 0.04 minutes.
                float timeScaling = durationOfDayInMinutes / _currentSceneConfig.DayConfig.GameplayDurationInSeconds;

                float minutesToAdd = Time.fixedDeltaTime * timeScaling;
                CurrentTimeOfDay += minutesToAdd;
            }
        }

        /// <summary>
        /// Does not reset the clock, because OnLevelLoaded does that.
        /// </summary>
        public void StartLevel()
        {
            MonoSingleton<GameTimeEventManager>.Instance.FireDayStartedEvent();
        }
    }
}
