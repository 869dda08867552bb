/*
 * Tints a Light over the game day by linear interpolation through three configured colors. Start
 * caches the light, the game clock and the current SceneConfig, sets the start color, and
 * registers itself as the day's SunLight if none is set. Each unpaused frame, Update reads the
 * clock in minutes. Before noon (720) it moves from DayStartSunColor toward AfternoonSunColor;
 * from noon on it moves toward EndOfDaySunColor, reached at DayStopTimeInMinutes.
 */
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level
{
    [RequireComponent(typeof(Light))]
    public class DayNightCycle : MonoBehaviour
    {
        private Light _sun;
        private SceneConfig _sceneConfig;
        private GameTimeManager _gameTimeManager;

        private void Start()
        {
            _sun = GetComponent<Light>();
            _gameTimeManager = MonoSingleton<GameTimeManager>.Instance;
            _sceneConfig = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo;

            // Without a SceneConfig the component stays inert, because Update also checks for
            // null.
            if (_sceneConfig == null) return;
            _sun.color = _sceneConfig.DayConfig.DayStartSunColor;
            if (_sceneConfig.DayConfig.SunLight == null)
            {
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.DayConfig.SunLight = this;
            }
        }

        private void Update()
        {
            // While paused, the color is left as it was.
            if (MonoSingleton<GameManager>.Instance.Paused) return;
            if (_sceneConfig != null)
            {
                float alpha, red, green, blue;
                Color color;
                if (_gameTimeManager.CurrentTimeOfDay < 720f)
                {
                    // This is the per-minute change of each channel, and it needs
                    // DayStartTimeInMinutes below 720, since equal values divide by zero. With 540
                    // the span is 180 minutes, so at 630 the result is the start color plus half
                    // the difference to the afternoon color.
                    alpha = (_sceneConfig.DayConfig.AfternoonSunColor.a - _sceneConfig.DayConfig.DayStartSunColor.a) /
                            (720 - _sceneConfig.DayConfig.DayStartTimeInMinutes);
                    red = (_sceneConfig.DayConfig.AfternoonSunColor.r - _sceneConfig.DayConfig.DayStartSunColor.r) /
                          (720 - _sceneConfig.DayConfig.DayStartTimeInMinutes);
                    green = (_sceneConfig.DayConfig.AfternoonSunColor.g - _sceneConfig.DayConfig.DayStartSunColor.g) /
                            (720 - _sceneConfig.DayConfig.DayStartTimeInMinutes);
                    blue = (_sceneConfig.DayConfig.AfternoonSunColor.b - _sceneConfig.DayConfig.DayStartSunColor.b) /
                           (720 - _sceneConfig.DayConfig.DayStartTimeInMinutes);

                    color = _sceneConfig.DayConfig.DayStartSunColor +
                            new Color(red, green, blue, alpha) *
                            (_gameTimeManager.CurrentTimeOfDay - _sceneConfig.DayConfig.DayStartTimeInMinutes);
                }
                else
                {
                    // The same scheme applies after noon: with DayStopTimeInMinutes 1080 the span
                    // is 360 minutes, so at 900 the color lies halfway from afternoon to end of
                    // day.
                    alpha = (_sceneConfig.DayConfig.EndOfDaySunColor.a - _sceneConfig.DayConfig.AfternoonSunColor.a) /
                            (_sceneConfig.DayConfig.DayStopTimeInMinutes - 720);
                    red = (_sceneConfig.DayConfig.EndOfDaySunColor.r - _sceneConfig.DayConfig.AfternoonSunColor.r) /
                          (_sceneConfig.DayConfig.DayStopTimeInMinutes - 720);
                    green = (_sceneConfig.DayConfig.EndOfDaySunColor.g - _sceneConfig.DayConfig.AfternoonSunColor.g) /
                            (_sceneConfig.DayConfig.DayStopTimeInMinutes - 720);
                    blue = (_sceneConfig.DayConfig.EndOfDaySunColor.b - _sceneConfig.DayConfig.AfternoonSunColor.b) /
                           (_sceneConfig.DayConfig.DayStopTimeInMinutes - 720);

                    color = _sceneConfig.DayConfig.AfternoonSunColor +
                            new Color(red, green, blue, alpha) *
                            (_gameTimeManager.CurrentTimeOfDay - 720f);
                }

                _sun.color = color;
            }
        }
    }
}
