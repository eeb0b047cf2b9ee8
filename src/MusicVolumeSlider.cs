/*
 * Keeps a slider and the saved music volume in step: it loads the stored value, default 1, and
 * saves and applies every change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class MusicVolumeSlider : MonoBehaviour {

    private Slider m_slider;

    private void Start()
    {
        m_slider = GetComponent<Slider>();

        float savedVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);

        m_slider.value = savedVolume;

        // The listener is added after the value is set, so loading the saved volume doesn't call
        // SetValue.
        m_slider.onValueChanged.AddListener(SetValue);
    }

    public void SetValue(float v)
    {
        PlayerPrefs.SetFloat("MusicVolume", v);
        SoundController.Instance.SetMusicVolume(v);
    }
}
