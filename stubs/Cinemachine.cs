// Stand-in for Cinemachine: a virtual camera whose framing transposer holds its settings, and which
// each LateUpdate puts Camera.main at its Follow target's x and y, m_CameraDistance back from it.
using UnityEngine;

namespace Cinemachine {
    public class CinemachineFramingTransposer {
        public float m_ScreenX = 0.5f;
        public float m_ScreenY = 0.5f;
        public float m_DeadZoneHeight;
        public float m_CameraDistance = 10;
    }

    public class CinemachineVirtualCamera : MonoBehaviour {
        public Transform Follow;
        readonly CinemachineFramingTransposer m_transposer = new CinemachineFramingTransposer();

        public T GetCinemachineComponent<T>() where T : class => m_transposer as T;

        void LateUpdate() {
            if (Follow == null)
                return;
            var target = Follow.position;
            Camera.main.transform.position = new Vector3(target.x, target.y, target.z - m_transposer.m_CameraDistance);
        }
    }
}
