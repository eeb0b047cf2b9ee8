using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Draws roads with the left mouse button: pressing begins a new road, holding adds the pointer's
/// world point to it, releasing ends it. Nothing is drawn once the game has ended or while paused.
/// </summary>
public class RoadDrawer : MonoBehaviour {
    public static UnityAction<Road> OnBeginDraw = null;

    Road m_road;

    private void Update() {
        if (GameController.Instance.GameEnded || GameController.Instance.Paused)
            return;

        if (Input.GetMouseButtonDown(0)) {
            GameObject roadObject = new GameObject("Road");
            roadObject.layer = LayerMask.NameToLayer("Road");
            m_road = roadObject.AddComponent<Road>();
            OnBeginDraw?.Invoke(m_road);
        }

        if (m_road != null && Input.GetMouseButton(0)) {
            // The road lies in the plane z = 0, as far from the camera as the camera is from it.
            Vector3 mouse = Input.mousePosition;
            mouse.z = -Camera.main.transform.position.z;
            m_road.AddPoint(Camera.main.ScreenToWorldPoint(mouse));
        }

        if (Input.GetMouseButtonUp(0))
            m_road = null;
    }
}
