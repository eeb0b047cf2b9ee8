// Stand-in for the Unity engine's UI and events (UnityEngine, UnityEngine.UI, UnityEngine.Events).
// Nothing is drawn: texts, images and groups hold their values; buttons and sliders call listeners.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_listeners.Add(call);
        public void Invoke() => new List<UnityAction>(m_listeners).ForEach(l => l());
    }

    public class UnityEvent<T0> {
        readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_listeners.Add(call);
        public void Invoke(T0 arg0) => new List<UnityAction<T0>>(m_listeners).ForEach(l => l(arg0));
    }
}

namespace UnityEngine {
    public class CanvasGroup : Behaviour {
        public float alpha = 1;
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
        public Color color = Color.black;
    }

    public class Image : Behaviour {
        public float fillAmount = 1;
    }

    /// <summary>The host calls onClick.Invoke when a user clicks an interactable button.</summary>
    public class Button : Behaviour {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour {
        float m_value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>Setting a new value calls onValueChanged.</summary>
        public float value {
            get => m_value;
            set {
                if (m_value == value)
                    return;
                m_value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
