/*
 * Wraps two AudioSource components: one for one-shot sound effects and one for looping background
 * music. Effects can be loaded by Resources path or passed as clips, and both sources can be muted
 * independently.
 */
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager> {
    [SerializeField]
    private AudioSource _soundEffect;

    [SerializeField]
    private AudioSource _music;

    private AudioClip _clipLastTime;

    /// <summary>
    /// Loads the clip from a Resources path on every call. The volume is set on the shared effect
    /// source, so it applies to every later one-shot too, not only to this clip.
    /// </summary>
    public void PlaySound(string path, float volume = 3.6f) {
        AudioClip clip = Resources.Load<AudioClip>(path);
        _soundEffect.volume = volume;
        this.PlaySound(clip);
    }

    public void PlaySound(AudioClip clip) {
        _soundEffect.PlayOneShot(clip);
    }

    public void StopSound() {
        _soundEffect.Stop();
    }

    public void PauseSound() {
        _soundEffect.Pause();
    }

    public void ResumeSound() {
        _soundEffect.UnPause();
    }

    public void MuteSound(bool muted) {
        _soundEffect.mute = muted;
    }

    public void MuteMusic(bool muted) {
        _music.mute = muted;
    }

    public void PlayBackgroundMusic(string musicPath, bool reset = false) {
        if (_music != null) {
            // The path is loaded only while no clip is assigned, so once a clip is set, later
            // calls with a different path keep playing the first clip.
            if (_music.clip == null) {
                _music.clip = Resources.Load<AudioClip>(musicPath);
            }

            // With reset true, music that is already playing is left alone, so it doesn't restart;
            // with reset false, Play starts the clip again from the beginning.
            if (reset) {
                if (!_music.isPlaying) {
                    _music.Play();
                    _music.loop = true;
                }
            }
            else {
                _music.Play();
                _music.loop = true;
            }
        }
    }

    public void StopBackgroundMusic() {
        if (_music != null) {
            _music.Stop();
        }
    }

    public void PauseBackgroundMusic() {
        if (_music != null) {
            _music.Pause();
        }
    }

    public void UnPauseBackgroundMusic() {
        if (_music != null) {
            _music.UnPause();
        }
    }
}
