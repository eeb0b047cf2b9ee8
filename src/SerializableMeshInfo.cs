/*
 * Copies a mesh's vertices, first-submesh triangles, first UV channel, normals and colors into
 * serializable lists. GetMesh then builds a new Mesh back from those lists.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
internal class SerializableMeshInfo
{
    [SerializeField]
    public List<Vector3> vertices = new List<Vector3>();
    [SerializeField]
    public List<int> triangles = new List<int>();
    [SerializeField]
    public List<Vector2> uv = new List<Vector2>();
    [SerializeField]
    public List<Vector3> normals = new List<Vector3>();
    [SerializeField]
    public List<Color> colors = new List<Color>();

    public SerializableMeshInfo(Mesh m)
    {
        m.GetVertices(vertices);
        m.GetTriangles(triangles, 0);
        m.GetUVs(0, uv);
        m.GetNormals(normals);
        m.GetColors(colors);
    }

    public Mesh GetMesh()
    {
        var m = new Mesh();
        // Vertices go in before triangles, whose indices must point into them. Normals and UVs are
        // set before RecalculateTangents, which derives tangents from both.
        m.SetVertices(vertices);
        m.SetTriangles(triangles, 0);
        m.SetUVs(0, uv);
        m.SetNormals(normals);
        m.SetColors(colors);
        m.RecalculateBounds();
        m.RecalculateTangents();
        return m;
    }
}
