// Stand-in for Unity's Physics (PhysX): a plain world the frame loop steps once per fixed step.
// Bodies: gravity, forces, linear drag as v *= 1 - drag*dt (the model PickupManager mirrors), constraints.
// Contacts: a ground plane at the height of a hidden "Ground" object (y = 0) standing in for the level,
// and static solid colliders (no Rigidbody); bounce from the body's PhysicMaterial bounciness above
// Unity's bounceThreshold (2), impact friction, then rolling resistance until the body rests.
// Messages: OnCollisionEnter/Stay/Exit and OnTriggerEnter/Stay/Exit both ways via SendMessage.
// Queries: SphereCast over the colliders' world shapes (spheres, else world boxes) and the ground.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static float bounceThreshold = 2f;
        public static float sleepThreshold = 0.005f;
        public static bool queriesHitTriggers = true;

        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static BoxCollider ground;
        static Dictionary<(Collider, Collider), bool> triggerPairs = new Dictionary<(Collider, Collider), bool>();
        static Dictionary<(Collider, Collider), Collision> contactPairs = new Dictionary<(Collider, Collider), Collision>();

        /// <summary>Ground contact: this object's y is the plane height; lazily made once per scene.</summary>
        static BoxCollider Ground
        {
            get
            {
                if (ground == null)
                {
                    // A hidden ground collider that every body lands on, and that downward casts
                    // with layer bit 0 hit, has no counterpart in Unity, where a body with no
                    // level collider under it keeps falling and such a cast hits nothing.
                    var go = new GameObject("Ground") { hideFlags = HideFlags.HideAndDontSave };
                    colliders.Remove(ground = go.AddComponent<BoxCollider>());
                    ground.size = new Vector3(100000f, 0f, 100000f);
                }
                return ground;
            }
        }

        /// <summary>Advances every active Rigidbody by one fixed step, then sends the contact and trigger messages.</summary>
        public static void Simulate(float step)
        {
            if (step <= 0f) return;
            BoxCollider groundCollider = Ground;
            var attached = new Dictionary<Collider, Rigidbody>();
            var live = new List<Collider>();
            foreach (Collider c in colliders.ToArray())
                if (c.Live) { live.Add(c); attached[c] = c.attachedRigidbody; }

            var contactsNow = new Dictionary<(Collider, Collider), Collision>();
            foreach (Rigidbody rb in bodies.ToArray())
            {
                if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
                Integrate(rb, step);
                if (rb.isKinematic || !rb.detectCollisions) continue;
                foreach (Collider own in live)
                {
                    if (attached[own] != rb || own.isTrigger) continue;
                    if (rb.sleeping)
                    {
                        // A resting body keeps its contacts without Stay messages.
                        foreach (var pair in contactPairs) if (pair.Key.Item1 == own) contactsNow[pair.Key] = null;
                        continue;
                    }
                    Contact(rb, own, groundCollider, step, contactsNow);
                    foreach (Collider other in live)
                        if (!other.isTrigger && attached[other] == null && other != own) Contact(rb, own, other, step, contactsNow);
                }
            }
            SendContacts(contactsNow);
            UpdateTriggers(live, attached);
        }

        static void Integrate(Rigidbody rb, float dt)
        {
            Transform t = rb.transform;
            if (rb.sleeping && t.position != rb.restPosition) rb.sleeping = false;
            if (rb.pendingPosition.HasValue) { t.position = rb.pendingPosition.Value; rb.pendingPosition = null; }
            if (rb.isKinematic || rb.sleeping) return;

            Vector3 v = rb.velocity + rb.pendingImpulse + (rb.pendingForce + (rb.useGravity ? gravity : Vector3.zero)) * dt;
            v *= Mathf.Max(0f, 1f - rb.drag * dt);
            Vector3 w = rb.angularVelocity * Mathf.Max(0f, 1f - rb.angularDrag * dt);
            w = Vector3.ClampMagnitude(w, rb.maxAngularVelocity);
            rb.pendingForce = rb.pendingImpulse = Vector3.zero;

            RigidbodyConstraints k = rb.constraints;
            if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            if ((k & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((k & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;

            rb.velocity = v;
            rb.angularVelocity = w;
            t.position += v * dt;
            if (w.sqrMagnitude > 0f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
        }

        /// <summary>Resolves one body collider against the ground plane or a static collider.</summary>
        static void Contact(Rigidbody rb, Collider own, Collider other, float dt, Dictionary<(Collider, Collider), Collision> now)
        {
            Vector3 n, point;
            float depth;
            Bounds box = own.bounds;
            bool sphere = own.WorldSphere(out Vector3 c, out float r);
            // A box or other non-sphere collider is treated as a sphere of its smallest world
            // half-extent around its bounds centre, with the bounds bottom against the ground,
            // where Unity uses the collider's own shape.
            if (!sphere) { c = box.center; r = Mathf.Min(box.extents.x, Mathf.Min(box.extents.y, box.extents.z)); }

            if (other == ground)
            {
                float planeY = ground.transform.position.y;
                n = Vector3.up;
                depth = planeY - box.min.y;
                point = new Vector3(c.x, planeY, c.z);
            }
            else
            {
                Vector3 q;
                if (other.WorldSphere(out Vector3 oc, out float or)) q = oc + (c - oc).normalized * or;
                else q = other.bounds.ClosestPoint(c);
                Vector3 d = c - q;
                if (d.sqrMagnitude > 1e-12f)
                {
                    n = d.normalized;
                    depth = r - d.magnitude;
                }
                else
                {
                    // Centre inside the box: push out through the nearest face.
                    Bounds ob = other.bounds;
                    n = Vector3.up; depth = ob.max.y - c.y;
                    Vector3[] axes = { Vector3.right, Vector3.left, Vector3.down, Vector3.forward, Vector3.back };
                    float[] gaps = { ob.max.x - c.x, c.x - ob.min.x, c.y - ob.min.y, ob.max.z - c.z, c.z - ob.min.z };
                    for (int i = 0; i < gaps.Length; i++) if (gaps[i] < depth) { depth = gaps[i]; n = axes[i]; }
                    depth += r;
                }
                point = q;
            }
            if (depth < -own.contactOffset) return;

            Vector3 v = rb.velocity, before = v;
            if (depth > 0f) rb.transform.position += n * depth;
            float vn = Vector3.Dot(v, n);
            float dvn = 0f;
            PhysicMaterial mat = own.sharedMaterial;
            // Only this body's own material counts here: the other collider's material and the
            // combine modes Unity applies to the two are ignored.
            float bounce = mat != null ? mat.bounciness : 0f, mu = mat != null ? mat.dynamicFriction : 0.6f;
            if (vn < 0f)
            {
                float after = -vn > bounceThreshold ? -vn * bounce : 0f;
                dvn = after - vn;
                v += n * dvn;
            }
            // Friction on the tangential part: an impact turns a sphere's slide into roll (at most 2/7
            // of the speed), then rolling resistance brings it to rest.
            Vector3 vt = v - n * Vector3.Dot(v, n);
            float speed = vt.magnitude;
            if (speed > 0f)
            {
                float impact = dvn > -gravity.y * dt * 2f ? Mathf.Min(mu * dvn, speed * 2f / 7f) : 0f;
                // The impact and rolling terms slow the velocity only and leave angularVelocity as
                // it is, whereas in Unity's PhysX a sliding sphere is set spinning and there is no
                // rolling resistance, so its roll slows only through angularDrag.
                float rolling = Mathf.Max(0.02f, 0.2f * mu) * gravity.magnitude * Mathf.Max(0f, Vector3.Dot(-gravity.normalized, n)) * dt;
                v -= vt / speed * Mathf.Min(speed, impact + rolling);
            }
            rb.velocity = v;
            if (v.sqrMagnitude < sleepThreshold && n.y > 0.5f && Vector3.Dot(n, -gravity) > 0f && rb.pendingImpulse == Vector3.zero)
                rb.Sleep();

            var hit = new ContactPoint { point = point, normal = n, separation = -depth, thisCollider = own, otherCollider = other };
            now[(own, other)] = new Collision
            {
                collider = other, rigidbody = null, relativeVelocity = before,
                impulse = n * (dvn * rb.mass), contactList = new[] { hit }
            };
        }

        static void SendContacts(Dictionary<(Collider, Collider), Collision> now)
        {
            var old = contactPairs;
            contactPairs = new Dictionary<(Collider, Collider), Collision>();
            foreach (var pair in now)
            {
                Collision col = pair.Value ?? old[pair.Key];
                contactPairs[pair.Key] = col;
                if (pair.Value == null) continue;
                string msg = old.ContainsKey(pair.Key) ? "OnCollisionStay" : "OnCollisionEnter";
                SendPair(pair.Key.Item1, pair.Key.Item2, msg, col);
            }
            foreach (var pair in old)
                if (!now.ContainsKey(pair.Key) && !pair.Key.Item1.destroyed && !pair.Key.Item2.destroyed)
                    SendPair(pair.Key.Item1, pair.Key.Item2, "OnCollisionExit", pair.Value);
        }

        /// <summary>The body gets the collision seen from its side, the other object the mirrored one.</summary>
        static void SendPair(Collider own, Collider other, string msg, Collision col)
        {
            Send(own, msg, col);
            if (other == ground) return;
            ContactPoint c = col.contactList[0];
            var mirror = new ContactPoint { point = c.point, normal = -c.normal, separation = c.separation, thisCollider = other, otherCollider = own };
            Send(other, msg, new Collision
            {
                collider = own, rigidbody = own.attachedRigidbody, relativeVelocity = -col.relativeVelocity,
                impulse = -col.impulse, contactList = new[] { mirror }
            });
        }

        static void Send(Collider target, string msg, object arg)
        {
            if (target.destroyed || !target.gameObject.activeInHierarchy) return;
            target.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = target.attachedRigidbody;
            if (rb != null && rb.gameObject != target.gameObject && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Pairs of a body's collider and any collider of another body or none, one of them a trigger.</summary>
        static void UpdateTriggers(List<Collider> live, Dictionary<Collider, Rigidbody> attached)
        {
            var now = new Dictionary<(Collider, Collider), bool>();
            foreach (Collider a in live)
            {
                Rigidbody rb = attached[a];
                if (rb == null || !rb.detectCollisions) continue;
                foreach (Collider b in live)
                {
                    if (b == a || attached[b] == rb || !(a.isTrigger || b.isTrigger)) continue;
                    if (now.ContainsKey((b, a)) || !Overlap(a, b)) continue;
                    now[(a, b)] = true;
                }
            }
            var old = triggerPairs;
            triggerPairs = now;
            foreach (var pair in now.Keys)
            {
                bool stay = old.ContainsKey(pair) || old.ContainsKey((pair.Item2, pair.Item1));
                string msg = stay ? "OnTriggerStay" : "OnTriggerEnter";
                if (!pair.Item1.Live || !pair.Item2.Live) continue;
                Send(pair.Item2, msg, pair.Item1);
                Send(pair.Item1, msg, pair.Item2);
            }
            foreach (var pair in old.Keys)
            {
                if (now.ContainsKey(pair) || now.ContainsKey((pair.Item2, pair.Item1))) continue;
                if (pair.Item1.destroyed || pair.Item2.destroyed) continue;
                Send(pair.Item2, "OnTriggerExit", pair.Item1);
                Send(pair.Item1, "OnTriggerExit", pair.Item2);
            }
        }

        static bool Overlap(Collider a, Collider b)
        {
            bool sa = a.WorldSphere(out Vector3 ca, out float ra), sb = b.WorldSphere(out Vector3 cb, out float rb);
            if (sa && sb) return (ca - cb).sqrMagnitude <= (ra + rb) * (ra + rb);
            if (sa) return b.bounds.SqrDistance(ca) <= ra * ra;
            if (sb) return a.bounds.SqrDistance(cb) <= rb * rb;
            return a.bounds.Intersects(b.bounds);
        }

        // ---- Queries ----

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask, query);
        }

        /// <summary>Nearest hit of a swept sphere (radius 0 = ray); shapes already overlapping the start are skipped, as in Unity.</summary>
        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit best, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            best = default(RaycastHit);
            best.distance = float.PositiveInfinity;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            bool triggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            bool found = false;
            foreach (Collider c in colliders.ToArray())
            {
                if (!c.Live || (c.isTrigger && !triggers) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit hit = default(RaycastHit);
                if (Sweep(c, origin, dir, radius, maxDistance, ref hit) && hit.distance < best.distance) { best = hit; found = true; }
            }
            if ((layerMask & 1) != 0 && dir.y < 0f)
            {
                float planeY = Ground.transform.position.y, t = (origin.y - radius - planeY) / -dir.y;
                if (t >= 0f && t <= maxDistance && t < best.distance)
                {
                    best = new RaycastHit { point = origin + dir * t + Vector3.down * radius, normal = Vector3.up, distance = t, collider = ground };
                    found = true;
                }
            }
            return found;
        }

        internal static bool Sweep(Collider c, Vector3 o, Vector3 d, float radius, float maxDistance, ref RaycastHit hit)
        {
            float t;
            Vector3 normal;
            if (c.WorldSphere(out Vector3 center, out float r))
            {
                float R = r + radius;
                Vector3 m = o - center;
                float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - R * R;
                if (cc <= 0f) return false;
                float disc = b * b - cc;
                if (b > 0f || disc < 0f) return false;
                t = -b - Mathf.Sqrt(disc);
                normal = (o + d * t - center).normalized;
            }
            else
            {
                Bounds box = c.bounds;
                // Boxes are swept as their world axis-aligned bounds grown by the cast radius, so
                // their corners are square and rotated boxes count as their enclosing box, while
                // Unity sweeps the collider's own shape.
                box.Expand(radius * 2f);
                if (box.Contains(o)) return false;
                float tMin = 0f, tMax = float.PositiveInfinity;
                normal = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (o[i] < box.min[i] || o[i] > box.max[i]) return false;
                        continue;
                    }
                    float t1 = (box.min[i] - o[i]) / d[i], t2 = (box.max[i] - o[i]) / d[i];
                    var face = Vector3.zero;
                    face[i] = d[i] > 0 ? -1f : 1f;
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    if (t1 > tMin) { tMin = t1; normal = face; }
                    tMax = Math.Min(tMax, t2);
                    if (tMin > tMax) return false;
                }
                t = tMin;
            }
            if (t < 0f || t > maxDistance) return false;
            hit = new RaycastHit { point = o + d * t - normal * radius, normal = normal, distance = t, collider = c };
            return true;
        }
    }
}
