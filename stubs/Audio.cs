// Stand-in for the Unity engine's audio (UnityEngine, UnityEngine.Audio). Nothing plays: sources
// and mixers hold their values.
using System.Collections.Generic;

namespace UnityEngine {
    public class AudioClip : Object { }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool playOnAwake = true;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public void Play() { }
    }
}

namespace UnityEngine.Audio {
    public class AudioMixerGroup : Object { }

    /// <summary>Holds its exposed parameters by name.</summary>
    public class AudioMixer : Object {
        readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) {
            m_parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => m_parameters.TryGetValue(name, out value);
    }
}
