// Stand-in for the Unity engine's cameras, renderers, materials, lights, meshes and particle
// systems (UnityEngine). No renderer: these hold their values; the camera computes its view.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Camera : Behaviour {
        public enum MonoOrStereoscopicEye { Left, Right, Mono }

        public float fieldOfView = 60;
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>
        /// The viewport's corners at distance z down +z, relative to the camera: bottom-left,
        /// top-left, top-right, bottom-right.
        /// </summary>
        public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] corners) {
            float h = z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2), w = h * aspect;
            float left = (2 * viewport.x - 1) * w, right = (2 * (viewport.x + viewport.width) - 1) * w;
            float bottom = (2 * viewport.y - 1) * h, top = (2 * (viewport.y + viewport.height) - 1) * h;
            corners[0] = new Vector3(left, bottom, z);
            corners[1] = new Vector3(left, top, z);
            corners[2] = new Vector3(right, top, z);
            corners[3] = new Vector3(right, bottom, z);
        }

        /// <summary>A screen point in pixels, with z the distance from the camera, in the world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            var corners = new Vector3[4];
            CalculateFrustumCorners(new Rect(position.x / pixelWidth, position.y / pixelHeight, 0, 0), position.z, MonoOrStereoscopicEye.Mono, corners);
            return transform.position + corners[0];
        }
    }

    public class Material : Object {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        public Color GetColor(string property) => m_colors.TryGetValue(property, out var c) ? c : default;
        public void SetColor(string property, Color color) => m_colors[property] = color;
    }

    public class Renderer : Component {
        public Material sharedMaterial;
        /// <summary>Centred on the transform and sized by its localScale.</summary>
        public Bounds bounds => new Bounds(transform.position, transform.localScale);
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public static class RenderSettings {
        public static Color ambientLight;
        public static Color fogColor;
    }

    public class ParticleSystem : Component {
        public bool isPlaying;
        public int particleCount;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Emit(int count) => particleCount += count;
    }

    /// <summary>Keeps one list of each kind (submesh 0, UV channel 0).</summary>
    public class Mesh : Object {
        readonly List<Vector3> m_vertices = new List<Vector3>(), m_normals = new List<Vector3>();
        readonly List<int> m_triangles = new List<int>();
        readonly List<Vector2> m_uv = new List<Vector2>();
        readonly List<Color> m_colors = new List<Color>();

        static void Copy<T>(List<T> from, List<T> to) {
            to.Clear();
            to.AddRange(from);
        }

        public void GetVertices(List<Vector3> vertices) => Copy(m_vertices, vertices);
        public void SetVertices(List<Vector3> vertices) => Copy(vertices, m_vertices);
        public void GetTriangles(List<int> triangles, int submesh) => Copy(m_triangles, triangles);
        public void SetTriangles(List<int> triangles, int submesh) => Copy(triangles, m_triangles);
        public void GetUVs(int channel, List<Vector2> uvs) => Copy(m_uv, uvs);
        public void SetUVs(int channel, List<Vector2> uvs) => Copy(uvs, m_uv);
        public void GetNormals(List<Vector3> normals) => Copy(m_normals, normals);
        public void SetNormals(List<Vector3> normals) => Copy(normals, m_normals);
        public void GetColors(List<Color> colors) => Copy(m_colors, colors);
        public void SetColors(List<Color> colors) => Copy(colors, m_colors);
        // Bounds and tangents are a renderer's concern; there is none here.
        public void RecalculateBounds() { }
        public void RecalculateTangents() { }
    }
}
