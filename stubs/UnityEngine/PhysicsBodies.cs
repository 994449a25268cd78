// Stand-in for Unity's physics components: Rigidbody, the colliders (box, sphere, mesh),
// PhysicMaterial, and the Collision / ContactPoint / RaycastHit results. Physics.Simulate moves them.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        Vector3 linearVelocity, spin;
        bool kinematic;
        internal Vector3 pendingForce, pendingImpulse;
        internal Vector3? pendingPosition;
        internal bool sleeping;
        internal Vector3 restPosition;

        public float mass = 1f;
        public float drag = 0f;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool useGravity = true;
        public bool detectCollisions = true;
        public RigidbodyConstraints constraints;

        public Vector3 velocity { get { return linearVelocity; } set { linearVelocity = value; if (value != Vector3.zero) sleeping = false; } }
        public Vector3 angularVelocity { get { return spin; } set { spin = value; if (value != Vector3.zero) sleeping = false; } }
        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                if (value && !kinematic) { linearVelocity = spin = pendingForce = pendingImpulse = Vector3.zero; }
                kinematic = value;
                sleeping = false;
            }
        }
        public Vector3 position { get { return transform.position; } set { transform.position = value; sleeping = false; } }

        /// <summary>Applied at the next physics step: Force over that step (F/m*dt), Acceleration (F*dt),
        /// Impulse (F/m), VelocityChange (F).</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (kinematic) return;
            float m = mass > 0 ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: pendingForce += force / m; break;
                case ForceMode.Acceleration: pendingForce += force; break;
                case ForceMode.Impulse: pendingImpulse += force / m; break;
                default: pendingImpulse += force; break;
            }
            sleeping = false;
        }

        public void MovePosition(Vector3 position) { pendingPosition = position; sleeping = false; }
        public void Sleep() { sleeping = true; linearVelocity = spin = Vector3.zero; restPosition = transform.position; }

        internal override void OnAddedInternal() { Physics.bodies.Add(this); }
        internal override void OnDestroyedInternal() { Physics.bodies.Remove(this); }
    }

    public class PhysicMaterial : Object
    {
        internal Collider owner;
        public float bounciness;
        public float dynamicFriction = 0.6f;

        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        PhysicMaterial shared;
        bool on = true;

        public bool isTrigger;
        public float contactOffset = 0.01f;

        public bool enabled { get { return on; } set { on = value; } }
        public PhysicMaterial sharedMaterial { get { return shared; } set { shared = value; } }
        /// <summary>This collider's own copy of its material, made on first use (as Unity does).</summary>
        public PhysicMaterial material
        {
            get
            {
                if (shared == null || shared.owner != this)
                {
                    var copy = new PhysicMaterial((shared != null ? shared.name : "Default") + " (Instance)") { owner = this };
                    if (shared != null)
                    {
                        copy.bounciness = shared.bounciness; copy.dynamicFriction = shared.dynamicFriction;
                    }
                    shared = copy;
                }
                return shared;
            }
            set { shared = value; }
        }
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        /// <summary>World-space axis-aligned bounds of the collider (scale and rotation applied).</summary>
        public Bounds bounds => WorldBox(transform, LocalBox());

        internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }
        internal bool Live => on && !destroyed && gameObject.activeInHierarchy;

        /// <summary>World sphere for sphere colliders (radius scaled by the largest axis); false otherwise.</summary>
        internal virtual bool WorldSphere(out Vector3 center, out float radius) { center = Vector3.zero; radius = 0; return false; }

        internal static Bounds WorldBox(Transform transform, Bounds local)
        {
            Vector3 e = local.extents;
            var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }

        internal override void OnAddedInternal() { Physics.colliders.Add(this); }
        internal override void OnDestroyedInternal() { Physics.colliders.Remove(this); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox() { return new Bounds(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Bounds LocalBox() { return new Bounds(center, Vector3.one * (radius * 2f)); }
        internal override bool WorldSphere(out Vector3 c, out float r)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds LocalBox() { return sharedMesh != null ? sharedMesh.bounds : base.LocalBox(); }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public float separation;
        public Collider thisCollider, otherCollider;
    }

    /// <summary>What OnCollisionEnter/Stay/Exit receive: the other object's side of the contact.</summary>
    public class Collision
    {
        internal ContactPoint[] contactList = new ContactPoint[0];

        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public Vector3 impulse { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; internal set; }
        /// <summary>
        /// Unity returns the transform of the hit collider's attached Rigidbody when there is one,
        /// and the collider's own transform otherwise. This stub always uses the collider's
        /// transform, so a hit on a child collider of a body gives the child, not the body.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }
}
