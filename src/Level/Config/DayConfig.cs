/*
 * Settings for a level's day: a gameplay duration in seconds (0 to 600), the clock span in minutes
 * from midnight, and three sun colors that DayNightCycle blends between start, noon and stop.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Config
{
    [Serializable]
    public class DayConfig
    {
        [Range(0, 600)] public int GameplayDurationInSeconds = 300;
        public int DayStartTimeInMinutes = 540; //9Uhr
        public int DayStopTimeInMinutes = 1080; //18Uhr

        public Color DayStartSunColor = Calculator.ConvertRgbaToColor(255f, 183, 134, 255);
        public Color AfternoonSunColor = Calculator.ConvertRgbaToColor(255f, 244, 243, 255);
        public Color EndOfDaySunColor = Calculator.ConvertRgbaToColor(255f, 50, 26, 255);
        
        public DayNightCycle SunLight { get; set; }
    }
}
