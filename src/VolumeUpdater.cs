/*
 * Keeps an AudioSource's volume in step with GameManager's music or sound-effect setting. Start
 * subscribes to the matching change event and applies the current value, and OnDestroy removes
 * that subscription.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class VolumeUpdater : MonoBehaviour
{
    private AudioSource _audioSource;
    /// <summary>
    /// Set this before Start and leave it unchanged, since OnDestroy uses it again to pick which
    /// event to leave.
    /// </summary>
    public bool IsMusic = true;

    private void Start()
    { 
        _audioSource = GetComponent<AudioSource>();
        if (IsMusic)
        {
            MonoSingleton<GameManager>.Instance.MusicVolumeChangedEvent += OnMusicVolumeChangedEvent;
        }
        else
        {
            MonoSingleton<GameManager>.Instance.SfxVolumeChangedEvent += OnSfxVolumeChangedEvent;
        }

        _audioSource.volume = IsMusic ? MonoSingleton<GameManager>.Instance.MusicVolume : MonoSingleton<GameManager>.Instance.SfxVolume;
    }

    private void OnDestroy()
    {
        // Any exception while reaching GameManager during teardown is swallowed, so it does not
        // propagate out of OnDestroy.
        try {
            if (IsMusic)
            {
                MonoSingleton<GameManager>.Instance.MusicVolumeChangedEvent -= OnMusicVolumeChangedEvent;
            }
            else
            {
                MonoSingleton<GameManager>.Instance.SfxVolumeChangedEvent -= OnSfxVolumeChangedEvent;
            }
        } catch {}

    }

    private void OnSfxVolumeChangedEvent(float sfxVolume)
    {
        if (_audioSource != null)
            _audioSource.volume = sfxVolume;
    }
    
    private void OnMusicVolumeChangedEvent(float musicVolume)
    {
        if (_audioSource != null)
            _audioSource.volume = musicVolume;
    }
}
