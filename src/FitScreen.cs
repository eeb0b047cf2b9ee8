/*
 * Tiles copies of one renderer side by side so they always span the camera's view. Start measures
 * the view width at the renderer's depth and adds enough copies to cover it. LateUpdate can scroll
 * every tile by xMoveVelocity, then recycles tiles. A tile that has left the view on one side
 * moves to the far end of the row, so the strip seems endless with a fixed number of tiles.
 * m_renderers is kept ordered from left to right for this to work.
 */
using System.Collections.Generic;
using UnityEngine;

public class FitScreen : MonoBehaviour {
    public Renderer Renderer;

    Vector3 startPosition;

    Vector3 camStartPosition;
    Vector3 camPrevPosition;

    public float xMoveVelocity;

    public List<Renderer> m_renderers = new List<Renderer>();

    Vector3[] m_frustumCorners = new Vector3[4];

    void Start() {
        // The corners come back in camera-local space at the renderer's depth; index 0 is a left
        // corner and 3 a right corner.
        Camera.main.CalculateFrustumCorners(new Rect(0, 0, 1, 1), Renderer.transform.position.z - Camera.main.transform.position.z, Camera.MonoOrStereoscopicEye.Mono, m_frustumCorners);

        Vector2 fitAmount = GetFitScreenAmount(Renderer);

        startPosition= Renderer.transform.position;
        camPrevPosition = camStartPosition = Camera.main.transform.position;
        m_renderers.Add(Renderer);
            
        // For a view 30 units wide and tiles 12 wide, fitAmount.x is floor(2.5) + 1 = 3, giving 4
        // tiles in all.
        for(int i = 0; i < fitAmount.x; i++) {
            // Passing true keeps each copy's world transform when it is parented under this
            // object.
            var newR = Instantiate(Renderer, transform, true);
            var last = m_renderers[m_renderers.Count - 1];
            // Each copy is placed just right of the current last tile, using that tile's width.
            newR.transform.position = new Vector3(last.transform.position.x + last.bounds.size.x, last.transform.position.y, last.transform.position.z);
            m_renderers.Add(newR);
        }
    }


    private void LateUpdate() {
        //MoveX
        if (xMoveVelocity != 0) {
            foreach (var r in m_renderers) {
                r.transform.position = new Vector3(r.transform.position.x + xMoveVelocity * Time.deltaTime, r.transform.position.y, r.transform.position.z);
            }
        }

        var curCamPos = Camera.main.transform.position;

        Camera.main.CalculateFrustumCorners(new Rect(0, 0, 1, 1), Renderer.transform.position.z - Camera.main.transform.position.z, Camera.MonoOrStereoscopicEye.Mono, m_frustumCorners);
        // Moving right, or scrolling left, can only uncover the right side, so tiles move from the
        // left end to the right.
        if (curCamPos.x > camPrevPosition.x || xMoveVelocity < 0) {
            while (true) {
                var first = m_renderers[0];
                // Adding the camera's x turns the local corner into world space; the loop repeats
                // until the leftmost tile reaches back into view.
                if (first.bounds.max.x < m_frustumCorners[0].x + Camera.main.transform.position.x) {
                    var last = m_renderers[m_renderers.Count - 1];
                    first.transform.position = new Vector3(last.transform.position.x + last.bounds.size.x, last.transform.position.y, last.transform.position.z);
                    m_renderers.Remove(first);
                    m_renderers.Add(first);
                } else
                    break;
            }
        } else if (curCamPos.x < camPrevPosition.x || xMoveVelocity > 0) {
            while (true) {
                var last = m_renderers[m_renderers.Count - 1];
                // Mirrors the branch above: tiles fully past the right edge are moved to the front
                // of the row.
                if (last.bounds.min.x > m_frustumCorners[3].x + Camera.main.transform.position.x) {
                    var first = m_renderers[0];
                    last.transform.position = new Vector3(first.transform.position.x - last.bounds.size.x, first.transform.position.y, first.transform.position.z);
                    m_renderers.Remove(last);
                    m_renderers.Insert(0,last);
                } else
                    break;
            }
        }
        // Saves the camera position so the next frame can tell which way the camera moved.
        camPrevPosition = curCamPos;
    }

    public Vector2 GetFitScreenAmount(Renderer r) {
        // Adding the absolute corner values gives the full width only because local corners sit on
        // both sides of the camera axis.
        float frustumWidth = Mathf.Abs(m_frustumCorners[0].x) + Mathf.Abs(m_frustumCorners[3].x);
        float frustumHeight = Mathf.Abs(m_frustumCorners[0].y) + Mathf.Abs(m_frustumCorners[1].y);

        // The +1 covers a tile that is only partly visible.
        int fitX = Mathf.FloorToInt(frustumWidth / r.bounds.size.x) + 1;
        int fitY = Mathf.FloorToInt(frustumHeight / r.bounds.size.y) + 1;

        return new Vector2(fitX, fitY);
    }
}
