/*
 * Spins its object at Velocity degrees per second around each axis, but only while a camera can
 * see it, and starts again from the identity rotation whenever it reappears.
 */
using UnityEngine;
public class AutorotateObject : MonoBehaviour
{
    private bool m_visible;

    public Vector3 Velocity = Vector3.zero;

    public void OnBecameInvisible()
    {
        m_visible = false;
    }

    public void OnBecameVisible()
    {
        m_visible = true;
        transform.rotation = Quaternion.identity;
    }

    public void Update()
    {
        if (m_visible)
        {
            transform.Rotate(Velocity * Time.deltaTime);
        }
    }
}
