// Stand-in for the Unity engine's 2D physics types (UnityEngine). There is no physics: bodies,
// colliders and joints only hold their values; collisions come from the host through SendMessage.
namespace UnityEngine {
    public class PhysicsMaterial2D : Object {
        public float friction = 0.4f;
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public PhysicsMaterial2D sharedMaterial;
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
    }

    public class PolygonCollider2D : Collider2D {
        public Vector2[] points = new Vector2[0];
    }

    public class EdgeCollider2D : Collider2D {
        public Vector2[] points = new Vector2[0];
    }

    public struct JointMotor2D {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public struct JointSuspension2D {
        public float dampingRatio;
    }

    public class WheelJoint2D : Behaviour {
        public bool useMotor;
        public JointMotor2D motor;
        public Vector2 anchor;
        public JointSuspension2D suspension;
    }

    /// <summary>What the host sends with OnCollisionEnter2D, Stay and Exit: the other object.</summary>
    public class Collision2D {
        public GameObject gameObject;
    }
}
