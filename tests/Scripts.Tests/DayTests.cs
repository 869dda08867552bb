/*
 * Checks the day clock of a loaded level through its singletons. The day-started event fires once,
 * the time of day advances while the game runs and holds still while GameManager.Paused is set,
 * and the level-over and day-ended events each fire exactly once when the day runs out. A second
 * test shows that the day-ended event stays silent when nothing subscribes to level over. A third
 * follows the sun light's green channel from the configured start colour through the afternoon
 * colour to the end-of-day colour.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Xunit;

namespace Scripts.Tests
{
    public class DayTests : World
    {
        [Fact]
        public void TheClockRunsTheDayAndEndsItOnce()
        {
            int started = 0, over = 0, ended = 0;
            // The handlers are attached before the scene is built, so any event the level raises
            // from its very start is counted.
            MonoSingleton<GameTimeEventManager>.Instance.DayStartedEvent += () => started++;
            MonoSingleton<GameTimeEventManager>.Instance.DayEndedEvent += () => ended++;
            MonoSingleton<GameTimeManager>.Instance.OnLevelOverEvent += () => over++;
            var config = Level.Scene(c => c.DayConfig.GameplayDurationInSeconds = 2);
            Assert.Same(config, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo);

            Run(1f);
            var clock = MonoSingleton<GameTimeManager>.Instance;
            Assert.Equal(1, started);
            // Halfway through the 2-second day, the clock must read between 780 and 830.
            Assert.InRange(clock.CurrentTimeOfDay, 780f, 830f);

            MonoSingleton<GameManager>.Instance.Paused = true;
            var paused = clock.CurrentTimeOfDay;
            Run(1f);
            // Exact equality means that no time at all may pass while paused, and the level-over
            // event must not have fired yet.
            Assert.Equal(paused, clock.CurrentTimeOfDay);
            Assert.Equal(0, over);

            MonoSingleton<GameManager>.Instance.Paused = false;
            // Two more running seconds carry the day past its 2-second length, so the clock
            // reaches at least 1080 and each end event fires only once despite the extra frames.
            Run(2f);
            Assert.True(clock.CurrentTimeOfDay >= 1080f);
            Assert.Equal(1, over);
            Assert.Equal(1, ended);
        }

        [Fact]
        public void TheDayEndsSilentlyWithoutALevelOverListener()
        {
            int ended = 0;
            MonoSingleton<GameTimeEventManager>.Instance.DayEndedEvent += () => ended++;
            Level.Scene(c => c.DayConfig.GameplayDurationInSeconds = 1);
            Run(1.5f);
            // Nothing subscribes to OnLevelOverEvent here, and DayEndedEvent must stay silent even
            // half a second after a 1-second day has ended.
            Assert.Equal(0, ended);
        }

        [Fact]
        public void TheSunTurnsFromMorningThroughNoonToEvening()
        {
            var config = Level.Scene(c => c.DayConfig.GameplayDurationInSeconds = 6);
            var sun = Level.Sun().GetComponent<Light>();
            // After one 0.02 s frame, the config's SunLight must be this sun's DayNightCycle, and
            // the light must match the start colour to two decimals.
            Engine.Step(0.02f);
            Assert.Same(config.DayConfig.SunLight, sun.GetComponent<PoolPartyPanic.Assets.Scripts.Level.DayNightCycle>());
            Assert.Equal(config.DayConfig.DayStartSunColor.g, sun.color.g, 2);

            Run(2f);  // 720: noon
            // The colours are compared on the green channel only, and to one decimal.
            Assert.Equal(config.DayConfig.AfternoonSunColor.g, sun.color.g, 1);
            // Four more seconds take the 6-second day to its end, so the light reaches the
            // end-of-day colour.
            Run(4f);
            Assert.Equal(config.DayConfig.EndOfDaySunColor.g, sun.color.g, 1);
        }
    }
}
