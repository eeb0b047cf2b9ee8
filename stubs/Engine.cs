// Stand-in for the Unity engine's loop (UnityEngine). Engine.RunFrame runs one frame: Start for new
// scripts, FixedUpdate (not while Time.timeScale is 0), Update and LateUpdate. Engine.Restart clears
// the scene, time and input as a new start of the program would. Both are the stand-in's own calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Engine {
        public const float FrameTime = 0.02f;

        public static void RunFrame() {
            var scripts = GameObject.s_all.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components)
                .OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            foreach (var b in scripts.Where(b => !b.m_started)) {
                b.m_started = true;
                b.Send("Start");
            }
            if (Time.timeScale > 0) {
                Time.deltaTime = Time.fixedDeltaTime;
                Send(scripts, "FixedUpdate");
                Time.deltaTime = FrameTime * Time.timeScale;
            }
            Send(scripts, "Update");
            Send(scripts, "LateUpdate");
            Input.EndFrame();
        }

        static void Send(List<MonoBehaviour> scripts, string message) {
            foreach (var b in scripts)
                if (b != null && b.enabled && b.gameObject.activeInHierarchy)
                    b.Send(message);
        }

        public static void Restart() {
            foreach (var g in GameObject.s_all.Where(g => g.transform.parent == null).ToList())
                Object.Destroy(g);
            Time.timeScale = 1;
            Input.LeftButton = false;
            Input.EndFrame();
        }
    }
}
