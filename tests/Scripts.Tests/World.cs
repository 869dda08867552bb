using System;
using System.Linq;
using System.Reflection;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Xunit;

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
    }
}
