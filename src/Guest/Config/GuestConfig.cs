/*
 * Serializable guest settings for a level. They are grouped into movement, state chances and
 * timings, satisfaction amounts and temperature, plus an optional tutorial sequence. The classes
 * hold only data with inspector attributes and defaults. Guest code reads them through the scene's
 * CurrentSceneInfo.GuestConfig, for example for speed, the chair chance, the fire range and pool
 * cooling.
 */
namespace PoolPartyPanic.Assets.Scripts.Guest.Config
{
    using System;
    using UnityEngine;
    using PoolPartyPanic.Assets.Scripts.Guest.State.States.Tutorial;
    using PoolPartyPanic.Assets.Scripts.level.samplePositions;
    using PoolPartyPanic.Assets.Scripts.Utils;
    
    /// <summary>
    ///     This serializable class represents the config needed for the guests in a level.
    /// </summary>
    [Serializable]
    public class GuestConfig
    {
        [Header("General")]
        public TemperatureConfig TemperatureConfig;
        public MovementConfig MovementConfig;
        public StateConfig States;
        public SatisfactionConfig Satisfaction;

        /// <summary>
        /// When this is set, a guest starts in the tutorial state instead of entering the park
        /// normally.
        /// </summary>
        [Header("Tutorial")]
        public bool UseTutorialSequence;
        public TutorialStates[] TutorialSequence;
    }

    #region Sub configs

    [Serializable]
    public class MovementConfig
    {
        public SampleCenter SamplePoint;
        /// <summary>
        /// Copied into the guest's agent speed when the guest starts.
        /// </summary>
        public float GuestSpeed = 5f;

        public float BurningGuestSpeedMultiplier = 1.5f;
        public float MinimumActionDistance = 20f;
        public float MaximumActionDistance = 75f;
        public float FactorDivideChance = 0.9f;
    }

    [Serializable]
    public class SatisfactionConfig
    {
        [Serializable]
        public class SliderGraphics
        {
            public Sprite SadFace;

            [Space]
            public Sprite AverageFace; // default
            
            [Space]
            public Sprite HappyFace;

            [Space]
            public Sprite SatisfactionTreshholdGraphic;

            public Color SadColor = Calculator.ConvertRgbaToColor(251, 65, 56);

            public Color AverageColor = Calculator.ConvertRgbaToColor(255, 245, 53); // default

            public Color HappyColor = Calculator.ConvertRgbaToColor(88, 244, 57);
        }

        public SliderGraphics graphics;


        [Header("Negative")]
        [Range(0, -0.2f)]
        public float GetSlapped = -0.01f;

        [Range(0, -0.2f)]
        public float ToHot = -0.02f;

        [Range(0, -0.2f)]
        public float OnFire = -0.05f;

        [Range(0, -0.2f)]
        public float BurnedToDeath = -0.08f;

        [Tooltip("subtracted when a all beds are occupied and a guest wants to go on a bed")]
        [Range(0, -0.2f)]
        public float CantFindBed = -0.01f;

        [Header("Positive")]
        [Range(0, 0.2f)]
        public float UsedSlide = 0.05f;

        [Range(0, 0.2f)]
        public float GetCreamed = 0.04f;

        [Range(0, 0.2f)]
        public float EntersPark = 0.001f;

        [Range(0, 0.2f)]
        public float LayDown = 0.01f;

        [Range(0, 0.2f)]
        public float Extinghuised = 0.05f;

        [Range(0, 0.2f)]
        public float GuestCooled = 0.05f;

        [Tooltip("for each chair connected to the parasol")]
        [Range(0, 0.2f)]
        public float OpenParaol = 0.001f;

        /// <summary>
        /// Guest sends this amount with the satisfied event when a player uses a pickup in the same
        /// pool as the guest.
        /// </summary>
        [Tooltip("for each guest in the pool wich is cooled down")]
        [Range(0, 0.2f)]
        public float PoolCooled = 0.001f;

        [Header("indicators")]
        [Tooltip("This variable should be lower than the lowest Satisfactor")]
        [Range(0.01f, 0.001f)]
        public float IndicatorsPerSatisfactionProcent = 0.005f;

        [Header("Trashholds")]
        [Range(0.1f, 0.9f)]
        public float SadFaceRange = 0.33f; // default

        [Range(0.1f, 0.9f)]
        public float HappyFaceRange = 0.67f; // default
    }

    [Serializable]
    public class StateConfig
    {
        [Space(3)]
        public int MaxTimeIdle;

        public int MinTimeIdle;

        [Space(7)]
        public float ChanceIdle;

        public float ChanceUseSlide;

        [Space(3)]
        public float ChanceRestingOnChairWhenWalkingBy;

        [Header("Enter Park")]
        public float SecondsAtGate = 2.0f;
        
        public float DistanceFowardAtEnter = 10.0f;

        [Header("Action Config")]
        public int MaxTimeChair = 15;

        public int MinTimeChair = 10;

        [Space(3)]
        public int MaxTimeSwim = 20;

        public int MinTimeSwim = 15;

        [Space(3)]
        public int MaxTimeWander = 10;

        public int MinTimeWander = 75;

        public float ChanceWandering = 10.0f;

        /// <summary>
        /// A percentage that AbstractGuest compares against Random.Range(0, 100) on chair contact.
        /// A value of 45 lets about 45 of every 100 contacts through.
        /// </summary>
        public float ChanceRestingOnChair = 45.0f;
        public float ChanceSwimming = 45.0f;
        public float ChanceClosingParasol = 50f;


        [Header("Player Interactions")]
        public float SecondsToFollowPlayer = 7.5f;

        public float KnockBackForce = 10f;

        public float SecondsStunned = 1f;
        public float SecondsSunCream = 30f;

        /// <summary>
        /// Limited to a 0–100 percentage in the inspector.
        /// </summary>
        [Range(0, 100)]
        public float PrecentageSunBlock = 100f;
    }

    [Serializable]
    public class TemperatureConfig
    {
        [Header("Death")]
        public GameObject AshPrefab;

        public float HeatIncreaseSpeed = 0.6f;

        public float HeatDecreaseSpeedPool = 20;

        public float HeatDecreaseSpeedShadow = 5;

        public float AuraEffectBurningSpeed = 0.3f;

        /// <summary>
        /// Distance in world units within which a touching burning guest ignites another guest.
        /// </summary>
        public float TransmitFireRange = 2f;
        
        public float HeatWarningTreshold = 60f;

        /// <summary>
        /// The 0.1–99.9 ranges keep these thresholds strictly below the heat of 100 that ignition
        /// sets.
        /// </summary>
        [Range(0.1f, 99.9f)]
        [Header("Satisfaction")]
        public float ToHotTreshhold = 80f;

        [Range(0.1f, 99.9f)]
        public float CooledTreshhold = 30f;

        /// <summary>
        /// The light-smoke range (0.1–0.45) and the heavy-smoke range (0.55–0.9) don't overlap, so
        /// SmokeStart can't be set at or above HeavySmokeStart.
        /// </summary>
        [Header("Particles")]
        [Range(0.1f, 0.45f)]
        public float SmokeStart = 0.33f;

        [Range(0.55f, 0.9f)]
        public float HeavySmokeStart = 0.8f;

        [Header("Material")]
        public Color CoolColor = Calculator.ConvertRgbaToColor(0, 0, 255);

        public Color MiddleColor = Calculator.ConvertRgbaToColor(255, 255, 0);

        public Color WarmColor = Calculator.ConvertRgbaToColor(255, 0, 0);

        //When the guest is on Fire for this time, the guests dies. In seconds
        public float SecondsTillFireKills = 20;
    }

    #endregion
}
