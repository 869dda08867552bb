/*
 * Per-level configuration component that wires a scene into the global managers. Awake registers
 * it as SceneManager.CurrentSceneInfo and applies the spawning flag, so later Start methods, such
 * as DayNightCycle's, can read it. Start then initializes targets, starts the level clock and the
 * slide manager, and collects the Entrance and DayNightCycle components from its own GameObject.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Config
{
    public class SceneConfig : MonoBehaviour
    {
        [Tooltip("This variable must be unique for each level !!! ")]
        public int LevelNumber;
        [Space(10)]
        public bool IsTutorial;
        [Space (12)] 
        public SpawnerConfig SpawnerConfig;

        public ScoreConfig ScoreConfig;
        public GuestConfig GuestConfig;
        public PlayerConfig PlayerConfig;
        public DayConfig DayConfig;
        public List<Entrance> Entrance { get; set; }
        
        private void Awake()
        {
            MonoSingleton<SceneManager>.Instance.CurrentSceneInfo = this;
            MonoSingleton<GuestManager>.Instance.SpawningEnabled = SpawnerConfig.SpawningEnabled;
        }

        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
            
            MonoSingleton<TargetCollector>.Instance.Initialize();
            MonoSingleton<GameTimeManager>.Instance.StartLevel();
            MonoSingleton<SlideManager>.Instance.StartManager();

            Entrance = new List<Entrance>(GetComponents<Entrance>());
            // GetComponent gives null when no DayNightCycle sits on this object, and this replaces
            // any value DayNightCycle.Start stored if that ran first.
            DayConfig.SunLight = GetComponent<DayNightCycle>();
        }
    }
}
