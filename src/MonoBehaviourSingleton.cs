using UnityEngine;

/// <summary>
/// Instance is the one live T in the scene, looked up when first asked for and again once it is
/// destroyed, so it works before the T's own Awake has run.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour {
    static T m_instance;

    public static T Instance {
        get {
            if (m_instance == null)
                m_instance = FindObjectOfType<T>();
            return m_instance;
        }
    }
}
