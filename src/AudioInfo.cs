using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// A sound: the clip's path under Resources, how loud and at what pitch it plays, and its mixer group.
/// </summary>
[System.Serializable]
public class AudioInfo {
    public string Path;
    public float Volume = 1.0f;
    public float Pitch = 1.0f;
    public AudioMixerGroup MixerGroup;

    public AudioClip GetAudioClipFromResource() {
        return Resources.Load<AudioClip>(Path);
    }
}
