// Stand-in for Unity: rigidbodies that integrate velocity into the transform on fixed steps, and 2D box colliders for point tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        private static readonly Vector2 gravity = new Vector2(0f, -9.81f);

        [SerializeField] private float bodyMass = 1f;
        // 0 rather than Unity's 1: the game is top-down, so bodies must not fall down the screen.
        [SerializeField] private float bodyGravityScale = 0f;
        [SerializeField] private float bodyDrag;
        [SerializeField] private bool kinematic;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get { return bodyMass; } set { bodyMass = value; } }
        public float gravityScale { get { return bodyGravityScale; } set { bodyGravityScale = value; } }
        public float drag { get { return bodyDrag; } set { bodyDrag = value; } }
        public bool isKinematic { get { return kinematic; } set { kinematic = value; } }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void MovePosition(Vector2 position)
        {
            this.position = position;
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity = velocity + force * (1f / mass);
            }
            else
            {
                velocity = velocity + force * (Time.fixedDeltaTime / mass);
            }
        }

        // Called by the engine on each fixed step, after the scripts' FixedUpdate.
        internal static void FixedStepAll(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!body.isKinematic)
                {
                    body.velocity = (body.velocity + gravity * (body.gravityScale * dt)) * Math.Max(0f, 1f - body.drag * dt);
                }
                body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
                if (body.angularVelocity != 0f)
                {
                    body.transform.Rotate(0f, 0f, body.angularVelocity * dt);
                }
            }
        }
    }

    public class Rigidbody : Component
    {
        private static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        [SerializeField] private float bodyMass = 1f;
        // false rather than Unity's true: the host's scenes have no ground, so rigs would only fall away.
        [SerializeField] private bool bodyUseGravity;
        [SerializeField] private float bodyDrag;
        [SerializeField] private bool kinematic;

        public Vector3 velocity { get; set; }
        public float mass { get { return bodyMass; } set { bodyMass = value; } }
        public bool useGravity { get { return bodyUseGravity; } set { bodyUseGravity = value; } }
        public float drag { get { return bodyDrag; } set { bodyDrag = value; } }
        public bool isKinematic { get { return kinematic; } set { kinematic = value; } }

        // Force and Acceleration act over one fixed step; Impulse and VelocityChange at once.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float step = mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1f;
            float perMass = mode == ForceMode.Force || mode == ForceMode.Impulse ? 1f / mass : 1f;
            velocity = velocity + force * (step * perMass);
        }

        // Called by the engine on each fixed step, after the scripts' FixedUpdate.
        internal static void FixedStepAll(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.isKinematic)
                {
                    continue;
                }
                if (body.useGravity)
                {
                    body.velocity = body.velocity + gravity * dt;
                }
                body.velocity = body.velocity * Math.Max(0f, 1f - body.drag * dt);
                body.transform.position = body.transform.position + body.velocity * dt;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 boxSize = new Vector2(1f, 1f);
        [SerializeField] private Vector2 boxOffset;

        public Vector2 size { get { return boxSize; } set { boxSize = value; } }
        public Vector2 offset { get { return boxOffset; } set { boxOffset = value; } }

        // A disabled collider hits nothing. The box in world space: offset and size scaled by lossyScale, turned by the z rotation.
        public override bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            Vector3 scale = transform.lossyScale;
            double angle = transform.eulerAngles.z * Math.PI / 180.0;
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            float ox = offset.x * scale.x, oy = offset.y * scale.y;
            float cx = transform.position.x + ox * cos - oy * sin;
            float cy = transform.position.y + ox * sin + oy * cos;
            float dx = point.x - cx, dy = point.y - cy;
            float lx = dx * cos + dy * sin;
            float ly = -dx * sin + dy * cos;
            return Math.Abs(lx) <= Math.Abs(size.x * scale.x) / 2f && Math.Abs(ly) <= Math.Abs(size.y * scale.y) / 2f;
        }
    }
}
