/*
 * Holds game-wide settings and state as a singleton: the chosen control scheme, sound-effect and
 * music volume, the pause flag, whether the game has ended and the current player. The
 * control-scheme index and both volumes are read from SaveManager lazily on the first get, with -1
 * set in the constructor as a not-yet-loaded marker. Each setter writes to SaveManager, updates
 * the cache and raises its change event. Setting Paused raises PauseStateChangedEvent and sets
 * Time.timeScale, which stops time-scaled gameplay while paused.
 */
using UnityEngine;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.Controls;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager {
    public class GameManager : MonoSingleton<GameManager> {
        public static string VersionName = "0.4.29";
        public static int VersionCode = 117;

        /// <summary>
        /// Sfx volume event is fired whenever sfx volume is updated.
        /// Parameters: New sfx volume.
        /// </summary>
        public event SfxVolumeChangedHandler SfxVolumeChangedEvent;
        public delegate void SfxVolumeChangedHandler(float sfxVolume);

        /// <summary>
        /// Music volume event is fired whenever music volume is updated.
        /// Parameters: New music volume.
        /// </summary>
        public event MusicVolumeChangedHandler MusicVolumeChangedEvent;
        public delegate void MusicVolumeChangedHandler(float musicVolume);

        /// <summary>
        /// Player controls event is fired whenever the control scheme is switched.
        /// Parameters: New control scheme.
        /// </summary>
        public event PlayerControlsChangedHandler PlayerControlsChangedEvent;
        public delegate void PlayerControlsChangedHandler(ControlScheme controlScheme);

        /// <summary>
        /// Pause state event is fired whenever the game is paused or unpaused.
        /// Parameters: New pause state.
        /// </summary>
        public event PauseStateChangedEventHandler PauseStateChangedEvent;
        public delegate void PauseStateChangedEventHandler(bool isPaused);

        /// <summary>
        /// The constructor fills this with two entries: MouseOnly at index 0 and KeyboardMouse at
        /// index 1. CurrentControlSchemeInfoIndex indexes into this list.
        /// </summary>
        public List<ControlSchemeInfo> ControlSchemes;

        /// <summary>
        /// Holds -1 until the first get of CurrentControlSchemeInfoIndex loads it from SaveManager.
        /// </summary>
        private int _currentControlSchemeInfoIndex;
        public ControlSchemeInfo CurrentControlSchemeInfo
        {
            get
            {
                // Reads through the property rather than the field, so the first read triggers the
                // lazy load.
                return ControlSchemes[CurrentControlSchemeInfoIndex];
            }
        }

        public int CurrentControlSchemeInfoIndex
        {
            get
            {
                // Bounds-checks the saved index against the list. With two schemes a saved 1 is
                // kept, while a saved 2 or more falls back to 0.
                if (_currentControlSchemeInfoIndex == -1) {
                    _currentControlSchemeInfoIndex =
                        MonoSingleton<SaveManager>.Instance.ControlSchemeIndex < ControlSchemes.Count
                            ? MonoSingleton<SaveManager>.Instance.ControlSchemeIndex : 0;
                }

                return _currentControlSchemeInfoIndex;
            } set {
                // Saves before caching and notifying. The value is stored as given, because only
                // the lazy load in the getter compares it with ControlSchemes.Count.
                MonoSingleton<SaveManager>.Instance.ControlSchemeIndex = value;
                _currentControlSchemeInfoIndex = value;

                Log.Info(Log.Regards.Development, "Player switched to {0} control scheme", value);

                // Raising an event with no subscribers would throw a NullReferenceException, hence
                // the check. The same guard is used before every event in this class.
                if (PlayerControlsChangedEvent != null) {
                    PlayerControlsChangedEvent(CurrentControlSchemeInfo.ControlScheme);
                }
            }
        }

        private float _sfxVolume;
        public float SfxVolume {
            get {
                // -1 marks an unloaded volume. The exact float comparison works because the
                // constructor assigns exactly -1f.
                if (_sfxVolume == -1) {
                    _sfxVolume = MonoSingleton<SaveManager>.Instance.SfxVolume;
                }

                return _sfxVolume;
            } set {
                // The order is save, cache, then notify, so SfxVolumeChangedEvent handlers that
                // read SfxVolume get the new value without another SaveManager read.
                MonoSingleton<SaveManager>.Instance.SfxVolume = value;
                _sfxVolume = value;

                if (SfxVolumeChangedEvent != null) {
                    SfxVolumeChangedEvent(value);
                }
            }
        }

        private float _musicVolume;
        public float MusicVolume {
            get {
                if (_musicVolume == -1) {
                    _musicVolume = MonoSingleton<SaveManager>.Instance.MusicVolume;
                }

                return _musicVolume;
            }
            set {
                MonoSingleton<SaveManager>.Instance.MusicVolume = value;
                _musicVolume = value;

                if (MusicVolumeChangedEvent != null) {
                    MusicVolumeChangedEvent(value);
                }
            }
        }

        private bool _paused;

        public bool Paused {
            get
            {
                return _paused;
            }
            set
            {
                // There is no change check, so assigning the current value again still raises
                // PauseStateChangedEvent, logs and rewrites Time.timeScale.
                _paused = value;


                if (value) {
                    // A null texture restores the default system cursor when pausing. Unpausing
                    // leaves the cursor as it is.
                    Cursor.SetCursor(null, new Vector2(0, 0), CursorMode.Auto);
                }
                
                if (PauseStateChangedEvent != null) {
                    PauseStateChangedEvent(value);
                }

                Log.Info(Log.Regards.Development, "Player has {0} the game", value? "paused" : "unpaused");
                // Set last, after the listeners have run, so PauseStateChangedEvent handlers still
                // see the old time scale. At 0, Unity stops calling FixedUpdate, which freezes the
                // clock in GameTimeManager.
                Time.timeScale = value? 0 : 1;
            }
        }

        public bool GameEnded { get; set; }
        public Player.Player Player { get; set; }

        private GameManager()
        {
            ControlSchemes = new List<ControlSchemeInfo>
            {
                new ControlSchemeInfo {
                    ControlScheme = ControlScheme.MouseOnly,
                    ControlSchemeName = "Mouse Only",
                    ControlSchemeExplanation = "Use the mouse to rotate the player, move the mouse way from the player to walk in that direction. \nClick on objects to interact, Click on player to use whistle." 
                },
                new ControlSchemeInfo {
                     ControlScheme = ControlScheme.KeyboardMouse,
                     ControlSchemeName = "Keyboard and Mouse",
                     ControlSchemeExplanation = "Use the mouse to rotate the player, Left click to walk. \nUse [E] to interact, [W] to whistle, [A] for tools \nand [Space] to pickup or drop."
                }
            };

            // The -1 markers make the first get of the index and of each volume read from
            // SaveManager.
            _currentControlSchemeInfoIndex = -1;
            _sfxVolume = -1f;
            _musicVolume = -1f;
        }

        /// <summary>
        /// Serializable so that Unity can show and store ControlSchemes entries in the Inspector.
        /// </summary>
        [System.Serializable]
        public struct ControlSchemeInfo {
            public string ControlSchemeName;
            public string ControlSchemeExplanation;
            public ControlScheme ControlScheme;
        }

        private void Start () {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
        }
    }
}
