/*
 * Tints a guest's first material by heat and fades the second material's alpha as sunscreen wears
 * off. Start caches both material instances and the guest config, and computes colour steps per
 * heat unit. Update then interpolates every frame, and does nothing if no Guest was assigned.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using UnityEngine;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    public class GuestMaterialUpdater : MonoBehaviour
    {  
        public Guest Guest;

        private Material _guestMaterial;
        private Material _guestMaterialSuncream;
        private Config.GuestConfig _config;

        // Some math for the steps between color states//
        private float _aStepToMiddle;
        private float _rStepToMiddle;
        private float _gStepToMiddle;
        private float _bStepToMiddle;
        private float _aStepToHot;
        private float _rStepToHot;
        private float _gStepToHot;
        private float _bStepToHot;

        private void Start()
        {
            if (Guest != null)
            {
                // Index 0 takes the heat tint and index 1 the sunscreen layer, so the renderer
                // needs at least two materials.
                _guestMaterial = gameObject.GetComponent<Renderer>().materials[0];
                _guestMaterialSuncream = gameObject.GetComponent<Renderer>().materials[1];
                _config = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig;
            }
            else
            {
                Utils.Log.Error(Log.Regards.Development, "There was no guest assigned to the guestMaterialUpdater");
                return;
            }

            // -----------------------------------------------------------------------
            // There are 100 temperature states, the cold ones to middle cold and middle to warm 
            // has to be 50, the maths calculates the step/state in the color change between the following 
            // trippels of colors: CoolColor >> MiddleColor >> WarmColor
            // -----------------------------------------------------------------------


            _aStepToMiddle = (_config.TemperatureConfig.MiddleColor.a -
                              _config.TemperatureConfig.CoolColor.a) / 50f;
            // Each step is one heat unit's share of the colour gap. CoolColor r 0.2 and
            // MiddleColor r 0.6 give a step of 0.008, so heat 25 yields r 0.4.
            _rStepToMiddle = (_config.TemperatureConfig.MiddleColor.r -
                              _config.TemperatureConfig.CoolColor.r) / 50f;
            _gStepToMiddle = (_config.TemperatureConfig.MiddleColor.g -
                              _config.TemperatureConfig.CoolColor.g) / 50f;
            _bStepToMiddle = (_config.TemperatureConfig.MiddleColor.b -
                              _config.TemperatureConfig.CoolColor.b) / 50f;

            _aStepToHot = (_config.TemperatureConfig.WarmColor.a - _config.TemperatureConfig.MiddleColor.a) / 50f;
            _rStepToHot = (_config.TemperatureConfig.WarmColor.r - _config.TemperatureConfig.MiddleColor.r) / 50f;
            _gStepToHot = (_config.TemperatureConfig.WarmColor.g - _config.TemperatureConfig.MiddleColor.g) / 50f;
            _bStepToHot = (_config.TemperatureConfig.WarmColor.b - _config.TemperatureConfig.MiddleColor.b) / 50f;
        }

        private void Update()
        {
            if (Guest == null)
                return;
   
            Color calcColor;

            // Cold to Middle
            if (Guest.HeatController.HeatLevel < 50F)
            {
                // The Color constructor takes r, g, b, a, so the steps are passed in that order.
                // Heat 50 lands exactly on MiddleColor and heat 100 on WarmColor.
                calcColor =
                    (_config.TemperatureConfig.CoolColor + new Color(_rStepToMiddle, _gStepToMiddle, _bStepToMiddle,
                         _aStepToMiddle) * Guest.HeatController.HeatLevel);
            }
            // Middle to hot
            else
            {
                calcColor =
                    (_config.TemperatureConfig.MiddleColor + new Color(_rStepToHot, _gStepToHot, _bStepToHot,
                        _aStepToHot) *
                        (Guest.HeatController.HeatLevel - 50F));
            }

            _guestMaterial.color = calcColor;

            if (Guest.HasSunscreen)
                UpdateEmission();
        }
        
        private void UpdateEmission()
        {
            // Alpha is the remaining fraction of the sunscreen time: 5 s into a 20 s coat gives
            // 0.75. It is updated only while HasSunscreen is true.
            var percentSecondsLeft = 1 - ((Time.time - Guest.StartSunscreen) / Guest.SecondsSunscreen);
            var cachedColor = _guestMaterialSuncream.color;
            cachedColor.a = percentSecondsLeft;
            _guestMaterialSuncream.color = cachedColor;
        }
    }
}
