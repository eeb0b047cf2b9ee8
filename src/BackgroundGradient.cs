using UnityEngine;

/// <summary>
/// The sky behind the scene: three colours from bottom to top on its renderer's material.
/// </summary>
public class BackgroundGradient : MonoBehaviour {
    public Color BottomColor = Color.white;
    public Color MiddleColor = Color.white;
    public Color TopColor = Color.white;

    public void UpdateColors() {
        Material material = GetComponent<Renderer>().sharedMaterial;
        material.SetColor("_BottomColor", BottomColor);
        material.SetColor("_MiddleColor", MiddleColor);
        material.SetColor("_TopColor", TopColor);
    }
}
