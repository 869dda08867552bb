/*
 * Serializable tuning values for the player, read from the current scene's info by the player, its
 * control schemes and its tools.
 */
using System;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Config
{
    [Serializable]
    public class PlayerConfig
    {
        /// <summary>
        /// Makes the player draw the mouse ray and a short upward line at the ground point it hits.
        /// </summary>
        public bool DrawMouseDebugRays;
        public bool Autoconfig = true;

        /// <summary>
        /// Makes the towel draw each of its sweep lines, green where it struck a solid collider and
        /// red otherwise.
        /// </summary>
        public bool DrawDebugRays = true;

        [Space(3)]
        public float MovementSpeed = 10f;

        public GameObject DefaultActionToolPrefab;

        [Header("Action tool")]
        public float ActionToolWaitTime = 1f;

        public GameObject DefaultAlarmToolPrefab;

        [Header("Alarm tool")]
        public float AlarmToolWaitTime = 10f;

        /// <summary>
        /// The inspector slider limits this multiplier to between 0 and 1.
        /// </summary>
        [Header("Pick-up")]
        [Range(0f, 1f)]
        public float SpeedMultiplierWithPickUp = 0.8f;

        public AudioClip PickUp;

        public AudioClip DropPickUp;


        /// <summary>
        /// The mouse-only scheme treats an interactable as reachable only when its distance from
        /// the player is below this value.
        /// </summary>
        [Header("Interactable")]
        public float MaxRangeToInteract = 6f;

        [Header("Player prefab")]
        public GameObject PlayerPrefab;

        public MouseSpritesConfig MouseConfig;





        [Header("Player Camera")]

        public Vector2 CameraYzOffset = new Vector2(35, -45);

        public float CameraYRotation = -45;

        /// <summary>
        /// The inspector slider keeps the angle between 1 and 179.
        /// </summary>
        [Range(1f, 179f)]
        public float FieldOfView = 25f;
    }
}
