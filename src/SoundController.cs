using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Sets the music and effects volumes on the mixer's exposed parameters, in decibels.
/// </summary>
public class SoundController : MonoBehaviourSingleton<SoundController> {
    public AudioMixer Mixer;

    private void Start() {
        // The sliders load the saved volumes without calling SetValue, so they are applied here.
        SetMusicVolume(PlayerPrefs.GetFloat("MusicVolume", 1f));
        SetSFXVolume(PlayerPrefs.GetFloat("SFXVolume", 1f));
    }

    public void SetMusicVolume(float v) {
        Mixer.SetFloat("MusicVolume", ToDecibels(v));
    }

    public void SetSFXVolume(float v) {
        Mixer.SetFloat("SFXVolume", ToDecibels(v));
    }

    // A volume of 1 is 0 dB; silence is clamped to -80 dB.
    static float ToDecibels(float v) {
        return Mathf.Log10(Mathf.Clamp(v, 0.0001f, 1f)) * 20f;
    }
}
