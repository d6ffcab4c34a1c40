// Stand-in for the engine's physics, plain: colliders have world bounds; each fixed step,
// overlapping pairs with a trigger among them get OnTriggerEnter, then Stay, then Exit when they
// part; Linecast hits the nearest collider bounds (or terrain) on the segment; CharacterController
// moves and stands on the terrain (or y = 0 without one).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        internal virtual bool Raycast(Vector3 origin, Vector3 dir, float maxDist, out float dist) =>
            Physics.RayBox(origin, dir, bounds, maxDist, out dist);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale), e = s * 0.5f;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
                Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), ext * 2);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * r));
            }
        }
    }


    public class TerrainCollider : Collider
    {
        public TerrainData terrainData;
        Terrain terrain => GetComponent<Terrain>();
        public override Bounds bounds
        {
            get
            {
                TerrainData d = terrainData ?? terrain?.terrainData;
                Vector3 size = d == null ? Vector3.zero : d.size;
                return new Bounds(transform.position + size * 0.5f, size);
            }
        }
        internal override bool Raycast(Vector3 origin, Vector3 dir, float maxDist, out float dist)
        {
            dist = 0;
            Terrain t = terrain;
            if (t == null || t.terrainData == null) return false;
            float step = 0.05f;
            for (float d = 0; d <= maxDist; d += step)
            {
                Vector3 p = origin + dir * d;
                if (!bounds.Contains(new Vector3(p.x, bounds.center.y, p.z))) continue;
                if (p.y <= t.SampleHeight(p) + t.transform.position.y)
                {
                    dist = d;
                    return true;
                }
            }
            return false;
        }
    }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public bool isGrounded { get; private set; }
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), new Vector3(2 * radius, height, 2 * radius));

        /// <summary>
        /// Only the terrain height or y = 0 stops the motion in this stub, unlike Unity, where the
        /// controller also collides with other colliders and can report Sides or Above.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            Terrain t = Terrain.activeTerrain;
            float ground = t != null ? t.SampleHeight(p) + t.transform.position.y : 0f;
            isGrounded = p.y <= ground + 0.001f;
            if (isGrounded) p.y = ground;
            transform.position = p;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
        FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    /// <summary>
    /// These fields are only stored in this stub, and no body is moved, unlike Unity, which moves
    /// non-kinematic bodies under gravity.
    /// </summary>
    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public struct LayerMask
    {
        static readonly List<string> layerNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = layerNames.IndexOf(layerName);
            if (i >= 0) return i;
            // An unknown name is added as a new layer in this stub, unlike Unity, which returns -1
            // for a layer name that is not defined.
            layerNames.Add(layerName);
            return layerNames.Count - 1;
        }
    }


    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            touching = new HashSet<(Collider, Collider)>();
            gravity = new Vector3(0, -9.81f, 0);
        }

        static IEnumerable<Collider> Live() =>
            Host.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);

        internal static void Step()
        {
            Collider[] all = Live().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    // No Rigidbody is needed for a trigger pair in this stub, unlike Unity, which
                    // sends trigger messages only when one of the two colliders has a Rigidbody.
                    if (!(a.isTrigger || b.isTrigger) || a is TerrainCollider || b is TerrainCollider) continue;
                    if (a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var p in now) Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in touching.Where(p => !now.Contains(p)).ToArray())
                if (!p.Item1.destroyed && !p.Item2.destroyed && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy)
                    Send(p, "OnTriggerExit");
            touching = now;
        }

        static void Send((Collider a, Collider b) p, string message)
        {
            Deliver(p.a, p.b, message);
            Deliver(p.b, p.a, message);
        }

        static void Deliver(Collider self, Collider other, string message)
        {
            if (self.destroyed || other.destroyed) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject g in targets)
                foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
                    if (m.enabled && !m.destroyed) Host.SendMessage(m, message, other);
        }

        internal static bool RayBox(Vector3 o, Vector3 d, Bounds b, float maxDist, out float dist)
        {
            float tmin = 0, tmax = maxDist;
            dist = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i]) return false;
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hit = default;
            Vector3 dir = direction.normalized;
            // An infinite distance is capped at 10000 in this stub, unlike Unity, which casts
            // without a limit.
            float max = float.IsInfinity(maxDistance) ? 10000f : maxDistance;
            float best = float.MaxValue;
            foreach (Collider c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // A ray that starts inside a box gets a hit at distance 0 here, because RayBox
                // keeps tmin at 0, unlike Unity, where a raycast does not detect a collider that
                // contains its origin.
                if (c.Raycast(origin, dir, max, out float d) && d < best)
                {
                    best = d;
                    // The normal is always straight up in this stub, unlike Unity, which reports
                    // the normal of the surface that was hit.
                    hit = new RaycastHit { collider = c, distance = d, point = origin + dir * d, normal = Vector3.up };
                }
            }
            return hit.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers) =>
            Raycast(start, end - start, out hit, (end - start).magnitude, layerMask);

    }
}
