/*
 * Keeps a slider and the saved sound-effects volume in step: it loads the stored value, default 1,
 * and saves and applies every change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SFXVolumeSlider : MonoBehaviour {

    private Slider m_slider;

    private void Start()
    {
        m_slider = GetComponent<Slider>();

        float savedVolume = PlayerPrefs.GetFloat("SFXVolume", 1f);

        m_slider.value = savedVolume;

        m_slider.onValueChanged.AddListener(SetValue);
    }

    public void SetValue(float v)
    {
        PlayerPrefs.SetFloat("SFXVolume", v);
        SoundController.Instance.SetSFXVolume(v);
    }
}
