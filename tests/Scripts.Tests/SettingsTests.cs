/*
 * Checks that GameManager's control scheme and volume settings survive replacing the manager, and
 * that an out-of-range saved scheme index falls back to 0. It also checks that a VolumeUpdater's
 * AudioSource follows the sound-effect volume, and that pausing raises PauseStateChangedEvent and
 * stops time.
 */
using System.Reflection;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player.Controls;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Xunit;

namespace Scripts.Tests
{
    public class SettingsTests : World
    {
        [Fact]
        public void SettingsAreSavedAndReadBackByANewGameManager()
        {
            var game = MonoSingleton<GameManager>.Instance;
            Assert.Equal(ControlScheme.MouseOnly, game.CurrentControlSchemeInfo.ControlScheme);
            Assert.Equal(1f, game.SfxVolume);
            game.CurrentControlSchemeInfoIndex = 1;
            game.SfxVolume = 0.3f;
            game.MusicVolume = 0.6f;

            Object.DestroyImmediate(game.gameObject);
            // Clearing the private static _instance makes the next Instance read give a new
            // GameManager, which must read the settings the first one saved.
            typeof(MonoSingleton<GameManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var fresh = MonoSingleton<GameManager>.Instance;
            Assert.NotSame(game, fresh);
            // Index 1, set on the old manager, comes back as KeyboardMouse.
            Assert.Equal(ControlScheme.KeyboardMouse, fresh.CurrentControlSchemeInfo.ControlScheme);
            Assert.Equal(0.3f, fresh.SfxVolume);
            Assert.Equal(0.6f, fresh.MusicVolume);
        }

        [Fact]
        public void ASavedSchemeIndexPastTheListFallsBackToTheFirst()
        {
            // Index 5 is written straight to SaveManager and is past the list of schemes, so
            // GameManager reports index 0.
            MonoSingleton<SaveManager>.Instance.ControlSchemeIndex = 5;
            Assert.Equal(0, MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfoIndex);
        }

        [Fact]
        public void VolumeFollowsTheSettingAndPauseStopsTime()
        {
            MonoSingleton<GameManager>.Instance.SfxVolume = 0.4f;
            var sfx = new GameObject("Sfx").AddComponent<VolumeUpdater>();
            sfx.IsMusic = false;
            // One frame lets the VolumeUpdater set up the AudioSource that is read next.
            Engine.Step(0.02f);
            var source = sfx.GetComponent<AudioSource>();
            Assert.Equal(0.4f, source.volume);
            MonoSingleton<GameManager>.Instance.SfxVolume = 0.2f;
            // The change applies without another frame, and a music volume change leaves this
            // sound-effect source alone.
            Assert.Equal(0.2f, source.volume);
            MonoSingleton<GameManager>.Instance.MusicVolume = 0.9f;
            Assert.Equal(0.2f, source.volume);

            bool? raised = null;
            MonoSingleton<GameManager>.Instance.PauseStateChangedEvent += p => raised = p;
            MonoSingleton<GameManager>.Instance.Paused = true;
            Assert.True(raised);
            Assert.Equal(0f, Time.timeScale);
        }
    }
}
