using System;
using System.Linq;
using System.Reflection;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Scripts.Tests
{
    /// <summary>
    /// Each test starts a new player: no objects, no singletons, no saved prefs, time at zero.
    /// </summary>
    public abstract class World
    {
        protected World()
        {
            Engine.Reset();
            foreach (var type in typeof(MonoSingleton<>).Assembly.GetTypes().Where(t => !t.IsAbstract && IsSingleton(t)))
                typeof(MonoSingleton<>).MakeGenericType(type)
                    .GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, null);
            PlayerPrefs.DeleteAll();
            UnityEngine.Random.InitState(7);
        }

        private static bool IsSingleton(Type t) =>
            t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(MonoSingleton<>);

        /// <summary>Runs frames of 20 ms for the given seconds of real time.</summary>
        protected static void Run(float seconds) { Engine.Run(seconds); }

        /// <summary>A guest standing idle in the park at the given point, as one is once it has entered.</summary>
        protected static Guest GuestAt(float x, float z)
        {
            var guest = ((GameObject)Object.Instantiate(Level.GuestPrefab(), new Vector3(x, 0, z), Quaternion.identity)).GetComponent<Guest>();
            Engine.Step(0.02f);
            guest.IsInPark = true;
            guest.gameObject.layer = LayerMask.NameToLayer("Guest");
            guest.StateController.OverrideCurrentState(new IdleState());
            return guest;
        }

        /// <summary>Puts the cursor where the main camera sees the given point of the world.</summary>
        protected static void PointAt(Vector3 world)
        {
            var camera = Camera.main;
            var d = camera.transform.InverseTransformDirection(world - camera.transform.position);
            float half = (float)Math.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2f);
            Input.mousePosition = new Vector3((d.x / d.z / (half * Screen.width / Screen.height) + 1f) / 2f * Screen.width,
                (d.y / d.z / half + 1f) / 2f * Screen.height, 0);
        }
    }
}
