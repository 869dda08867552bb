/*
 * Three settings as properties that read and write PlayerPrefs directly with nothing cached, so a
 * value set here is seen at once by any reader. Reading an unset key gives scheme 0 and full
 * volume 1.
 */
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    /// <summary>
    /// Player settings kept in PlayerPrefs; every read and write goes straight to PlayerPrefs.
    /// </summary>
    public class SaveManager : MonoSingleton<SaveManager>
    {
        private const string ControlSchemeIndexKey = "ControlSchemeIndex";
        private const string SfxVolumeKey = "SfxVolume";
        private const string MusicVolumeKey = "MusicVolume";

        public int ControlSchemeIndex
        {
            get { return PlayerPrefs.GetInt(ControlSchemeIndexKey, 0); }
            // Any int is stored as given; no range is enforced here.
            set { PlayerPrefs.SetInt(ControlSchemeIndexKey, value); }
        }

        public float SfxVolume
        {
            get { return PlayerPrefs.GetFloat(SfxVolumeKey, 1f); }
            set { PlayerPrefs.SetFloat(SfxVolumeKey, value); }
        }

        public float MusicVolume
        {
            get { return PlayerPrefs.GetFloat(MusicVolumeKey, 1f); }
            set { PlayerPrefs.SetFloat(MusicVolumeKey, value); }
        }
    }
}
