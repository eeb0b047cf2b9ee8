using UnityEngine;

/// <summary>
/// Settings of the world. The world reaches WorldHeight / 2 above and below y = 0.
/// </summary>
public class GameSettings : ScriptableObject {
    public float WorldHeight = 40.0f;
}
