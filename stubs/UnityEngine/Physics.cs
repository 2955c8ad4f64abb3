// Stand-in for the game engine's 2D physics API (UnityEngine): bodies keep velocities and move by them
// each fixed step, wheel motors turn their wheels; there is no solver, so contacts, triggers and joint
// breaks are sent by the host (Host.Send).
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float inertia = 1f;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        float angle;
        /// <summary>Degrees, not wrapped: it follows the transform by the shortest turn.</summary>
        public float rotation
        {
            get { angle += ((transform.eulerAngles.z - angle) % 360 + 540) % 360 - 180; return angle; }
            set { angle = value; transform.eulerAngles = new Vector3(0, 0, value); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
            angularVelocity += torque / inertia * Mathf.Rad2Deg * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public float friction => sharedMaterial != null ? sharedMaterial.friction : 0.4f;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        public int pointCount => points.Length;
    }
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];
        /// <summary>
        /// This stub keeps a single path. The index passed to GetPath and SetPath is ignored,
        /// whereas Unity keeps a separate point array for each of pathCount paths.
        /// </summary>
        public int pathCount => 1;
        public Vector2[] GetPath(int index) => points;
        public void SetPath(int index, Vector2[] path) => points = path;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float breakForce = float.PositiveInfinity;
        public float breakTorque = float.PositiveInfinity;
        public bool enableCollision;
    }
    public class AnchoredJoint2D : Joint2D { public Vector2 anchor, connectedAnchor; }
    public class FixedJoint2D : AnchoredJoint2D { }
    public class HingeJoint2D : AnchoredJoint2D { }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public class WheelJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor;
        public bool useMotor;

        /// <summary>The wheel's turning speed against the body, in degrees a second.</summary>
        public float jointSpeed => connectedBody ? connectedBody.angularVelocity - (GetComponent<Rigidbody2D>() ? GetComponent<Rigidbody2D>().angularVelocity : 0) : 0;

        /// <summary>A motor turns its wheel towards the motor speed as fast as its torque allows.</summary>
        internal void Drive(float dt)
        {
            if (!useMotor || !connectedBody) return;
            float step = motor.maxMotorTorque / connectedBody.inertia * Mathf.Rad2Deg * dt;
            connectedBody.angularVelocity += Mathf.MoveTowards(jointSpeed, motor.motorSpeed, step) - jointSpeed;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal, relativeVelocity;
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody;
    }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;
        public GameObject gameObject => collider ? collider.gameObject : rigidbody?.gameObject;
        public Transform transform => gameObject?.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static void Step(float dt)
        {
            foreach (var joint in Host.Live<WheelJoint2D>()) if (joint.enabled) joint.Drive(dt);
            foreach (var body in Host.Live<Rigidbody2D>())
            {
                if (body.bodyType == RigidbodyType2D.Static) continue;
                // Bodies move only by their own velocity. Gravity, gravityScale and collisions
                // play no part here, unlike in Unity's solver.
                body.transform.position += (Vector3)(body.velocity * dt);
                if (body.angularVelocity != 0) body.rotation += body.angularVelocity * dt;
            }
        }
    }
}
