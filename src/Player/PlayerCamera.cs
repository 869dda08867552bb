/*
 * Makes the scene's main camera follow the player. While no camera is held, Update searches for
 * Camera.main, logs an error on each miss and waits two seconds before the next search. Once a
 * camera is found, each later Update applies the config's field of view and rebuilds the camera
 * pose from scratch.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player
{
    public class PlayerCamera
    {
        private float timeBetweenSearches = 2;
        private Camera _camera;
        private float _lastTimeSearchedForCamera;

        private Player _player;
        private PlayerConfig _playerConfig;

        private Vector3 _newCameraPosition;


        public PlayerCamera(Player player, PlayerConfig playerConfig)
        {
            _player = player;
            _playerConfig = playerConfig;
            // Because the check adds 2, starting at minus the interval gives 0 + ... < Time.time,
            // so the first search runs as soon as game time passes zero.
            _lastTimeSearchedForCamera = -timeBetweenSearches;
        }


        public void Update()
        {
            if (_camera == null)
            {
                // The interval here is the literal 2, so timeBetweenSearches only sets the
                // starting value.
                if (_lastTimeSearchedForCamera + 2 < Time.time)
                {
                    if (Camera.main == null)
                    {
                        _lastTimeSearchedForCamera = Time.time;
                        Log.Error(Log.Regards.Design, "Can't find a camera with the tag 'MainCamera' in the scene. The script will check again in 2 seconds.");
                        return;
                    }
                    else
                    {
                        _camera = Camera.main;
                    }
                }
            }
            else
            {
            _camera.fieldOfView = _playerConfig.FieldOfView;
            
            _camera.transform.position = _player.transform.position;
            // Zeroing the angles before Rotate stops rotation from building up across frames.
            // Translate then moves along the rotated local axes. For example, yaw 45 with offset
            // (10, -8) puts the camera 10 up and 8 behind along that heading.
            _camera.transform.localEulerAngles = Vector3.zero;
            _camera.transform.Rotate(new Vector3(0, _playerConfig.CameraYRotation, 0));
            _camera.transform.Translate(new Vector3(0, _playerConfig.CameraYzOffset.x, _playerConfig.CameraYzOffset.y));
            _camera.transform.LookAt(_player.transform);
            }
        }
    }
}
