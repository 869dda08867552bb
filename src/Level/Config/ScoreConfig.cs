/*
 * Serializable scoring setup for a level: an end-of-day satisfaction target, three further
 * targets, and one sprite per target display state: incomplete, completed, golden and
 * incompletable.
 */
using System;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Config
{
    [Serializable]
    public class ScoreConfig
    {
        public global::com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets.GuestsSatisfactionAtEndOfDayTarget SatisfactionTarget;
        public TargetsSystem.Target Target1;
        public TargetsSystem.Target Target2;
        public TargetsSystem.Target Target3;

        public TargetGraphics Graphics;
        
        [Serializable]
        public class TargetGraphics
        {
            public Sprite Incompleted;
            public Sprite Completed;
            public Sprite Golden;
            public Sprite Incompletable;
        }
    }
}
