using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A drawn line. Its points are kept in an EdgeCollider2D so wheels can stand on it.
/// </summary>
public class Road : MonoBehaviour {
    List<Vector2> m_points = new List<Vector2>();
    EdgeCollider2D m_collider;

    private void Awake() {
        m_collider = gameObject.AddComponent<EdgeCollider2D>();
    }

    public void AddPoint(Vector2 point) {
        m_points.Add(point);
        m_collider.points = m_points.ToArray();
    }
}
