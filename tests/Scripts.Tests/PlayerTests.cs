using System;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.UI.Hud;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Xunit;

namespace Scripts.Tests
{
    public class PlayerTests : World
    {
        /// <summary>A level with the player made by PlayerStart at the origin, in the given control scheme.</summary>
        private static Player Play(int scheme, float countdown = 1f, int daySeconds = 60)
        {
            MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfoIndex = scheme;
            Level.Scene(c =>
            {
                c.DayConfig.GameplayDurationInSeconds = daySeconds;
                Level.SetUpPlayer(c.PlayerConfig);
            });
            Level.StartPlayer(Vector3.zero, countdown);
            Run(0.06f);
            return MonoSingleton<GameManager>.Instance.Player;
        }

        /// <summary>Puts the cursor where the main camera sees the given point of the world.</summary>
        private static void PointAt(Vector3 world)
        {
            var camera = Camera.main;
            var d = camera.transform.InverseTransformDirection(world - camera.transform.position);
            float half = (float)Math.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2f);
            Input.mousePosition = new Vector3((d.x / d.z / (half * Screen.width / Screen.height) + 1f) / 2f * Screen.width,
                (d.y / d.z / half + 1f) / 2f * Screen.height, 0);
        }

        [Fact]
        public void TheCountdownStartsInputThenTheLeftButtonWalksWhereThePlayerFacesAndTheCameraFollows()
        {
            var player = Play(1, countdown: 1f);
            int started = 0;
            Camera.main.GetComponent<CountdownTimer>().StartEvent += () => started++;
            PointAt(player.transform.position + new Vector3(6, 0, 0));
            Input.SetMouseButton(0, true);
            Run(0.5f);
            Assert.Equal(0, started);
            Assert.Equal(0f, player.transform.position.x, 2);
            Assert.Equal(1f, player.transform.forward.x, 2);

            Run(1f);
            Assert.Equal(1, started);
            Assert.InRange(player.transform.position.x, 3f, 6f);
            Assert.Equal(0f, player.transform.position.z, 2);
            var config = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.PlayerConfig;
            var camera = Camera.main.transform;
            Assert.Equal(config.CameraYzOffset.x, camera.position.y - player.transform.position.y, 1);
            Assert.Equal(1f, Vector3.Dot(camera.forward, (player.transform.position - camera.position).normalized), 3);
        }

        [Fact]
        public void MouseOnlyWalksTowardTheCursorOnlyBeyondTheActionToolRadius()
        {
            var player = Play(0, countdown: 0f);
            var mouse = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.PlayerConfig.MouseConfig;
            PointAt(player.transform.position + new Vector3(0, 0, -7));
            Run(0.5f);
            Assert.InRange(player.transform.position.z, -6f, -3f);
            Assert.Equal(0f, player.transform.position.x, 1);
            Assert.Same(mouse.WalkSprite, Cursor.Current);

            PointAt(player.transform.position + new Vector3(3, 0, 0));
            Run(0.04f);
            var stop = player.transform.position;
            Run(0.5f);
            Assert.Equal(stop.z, player.transform.position.z, 1);
            Assert.Equal(1f, player.transform.forward.x, 2);
            Assert.Same(mouse.TowelSprite, Cursor.Current);
        }

        [Fact]
        public void AtDayEndInputStops()
        {
            var player = Play(1, countdown: 0f, daySeconds: 1);
            Run(1.2f);
            PointAt(player.transform.position + new Vector3(6, 0, 0));
            Input.SetMouseButton(0, true);
            Run(0.5f);
            Assert.False(player.InputController.CheckInput);
            Assert.Equal(0f, player.transform.position.x, 2);
        }
    }
}
