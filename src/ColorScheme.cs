/*
 * Stores one lighting and background look as an asset: ambient and fog colors, the sun's position,
 * light and materials, and the three background gradient colors. InitFromCurrent copies the
 * scene's present look into a scheme, and SetScheme writes a scheme back into the scene. Both
 * first call Init, which finds the tagged sun and background objects and caches them in static
 * fields shared by every scheme.
 */
using UnityEngine;

public class ColorScheme : ScriptableObject {
    public Color AmbientColor = Color.white;
    public Color FogColor = Color.white;

    public Color BGBottom = Color.white;
    public Color BGMiddle = Color.white;
    public Color BGTop = Color.white;


    /// <summary>
    /// Static caches; a destroyed scene object compares equal to null, so Init looks it up again
    /// after the scene changes.
    /// </summary>
    static GameObject m_sun = null;
    static Material m_sunGlowMat = null;
    static Material m_sunFlareMat = null;
    static Light m_sunLight = null;
    static BackgroundGradient m_backgroundGradient = null;
    public Vector3 SunPosition;
    public Color SunLightColor = Color.white;
    public float SunIntensity = 1;
    public Color SunGlowColorStart = Color.white;
    public Color SunGlowColorEnd = Color.white;
    public Color SunFlareColor = Color.white;

    /// <summary>
    /// Reads each value from the same place SetScheme writes it, so capturing a scheme and then
    /// applying it reproduces the current scene.
    /// </summary>
    public static void InitFromCurrent(ref ColorScheme s) {
        Init();
        s.AmbientColor = RenderSettings.ambientLight;
        s.FogColor = RenderSettings.fogColor;
        s.SunPosition = m_sun.transform.position;
        s.SunGlowColorStart = m_sunGlowMat.GetColor("_StartColor");
        s.SunGlowColorEnd = m_sunGlowMat.GetColor("_EndColor");
        // The flare color is kept under the "_SecondaryTexScale" property in both directions.
        s.SunFlareColor = m_sunFlareMat.GetColor("_SecondaryTexScale");
        s.SunLightColor = m_sunLight.color;
        s.SunIntensity = m_sunLight.intensity;
        s.BGBottom = m_backgroundGradient.BottomColor;
        s.BGMiddle = m_backgroundGradient.MiddleColor;
        s.BGTop = m_backgroundGradient.TopColor;
    }

    public void SetScheme() {
        Init();
        RenderSettings.ambientLight = AmbientColor;
        RenderSettings.fogColor = FogColor;
        m_sun.transform.position = SunPosition;
        // These are shared materials, so every renderer using them changes too.
        m_sunGlowMat.SetColor("_StartColor", SunGlowColorStart);
        m_sunGlowMat.SetColor("_EndColor", SunGlowColorEnd);
        m_sunFlareMat.SetColor("_SecondaryTexScale", SunFlareColor);
        m_sunLight.color = SunLightColor;
        m_sunLight.intensity = SunIntensity;
        m_backgroundGradient.BottomColor = BGBottom;
        m_backgroundGradient.MiddleColor = BGMiddle;
        m_backgroundGradient.TopColor = BGTop;
        // Called after all three colors are set, so the gradient refreshes once with the new
        // values.
        m_backgroundGradient.UpdateColors();
    }

    static void Init() {
        if (m_sun == null)
            m_sun = GameObject.FindGameObjectWithTag("Sun");
        if (m_sunGlowMat == null)
            m_sunGlowMat = GameObject.FindGameObjectWithTag("Sun Glow").GetComponent<MeshRenderer>().sharedMaterial;
        if (m_sunFlareMat == null)
            m_sunFlareMat = GameObject.FindGameObjectWithTag("Sun Flare").GetComponent<MeshRenderer>().sharedMaterial;
        if (m_sunLight == null)
            m_sunLight = GameObject.FindGameObjectWithTag("Sun Light").GetComponent<Light>();
        if (m_backgroundGradient == null)
            m_backgroundGradient = GameObject.FindGameObjectWithTag("Background Gradient").GetComponent<BackgroundGradient>();
    }
}
