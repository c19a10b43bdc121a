// Stand-in for UnityEngine.Physics, RaycastHit and the collider components (Unity engine physics), written for this project's callers.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        // A box whose transform is turned is tested as the turned box it is (Physics: Turned, Axes, Half); an unturned
        // box keeps the axis-aligned tests of WorldBox.
        internal bool Turned { get { Quaternion r = transform.rotation; return r.x != 0f || r.y != 0f || r.z != 0f; } }
        internal Vector3[] Axes { get { Quaternion r = transform.rotation; return new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward }; } }
        internal Vector3 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            }
        }

        // The box in world space, axis-aligned: rotation is not applied to its extents (used for unturned boxes).
        internal Bounds WorldBox
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center),
                    Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
            }
        }
    }

    // A mesh collider stands in as the faces of its mesh that the scripts rely on: each a flat quad standing upright in
    // the collider's x-y plane between the corners a and b (x, y) and reaching from z a.z to b.z, with the normal the
    // mesh gives it. The project's physics setting "queries hit backfaces" is on: a ray hits a face from either side and
    // reports the face's own normal. Box casts and overlaps don't test mesh faces.
    public class MeshCollider : Collider
    {
        public struct Face
        {
            public Vector3 a;
            public Vector3 b;
            public Vector3 normal;
        }

        public Face[] faces { get; set; } = new Face[0];
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => hitCollider;
        public Transform transform => hitCollider == null ? null : hitCollider.transform;
    }

    // Casts and overlaps test the enabled BoxColliders on active objects of the loaded scenes: unturned ones as
    // axis-aligned boxes, turned ones (a slope, a stair) as the turned boxes they are. The cast or checked box itself
    // stays axis-aligned: orientation arguments are not applied. A cast that starts inside a box does not hit that box.
    // Ray casts also test the faces of enabled MeshColliders (MeshCollider, above).
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, Vector3.zero, direction, maxDistance, layerMask, out hitInfo);

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation = default,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(center, halfExtents, direction, maxDistance, layerMask, out _);

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo,
            Quaternion orientation = default, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(center, halfExtents, direction, maxDistance, layerMask, out hitInfo);

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default,
            int layerMask = DefaultRaycastLayers)
        {
            float[] c0 = A(center - halfExtents), c1 = A(center + halfExtents);
            foreach (BoxCollider c in Candidates(layerMask))
            {
                if (c.Turned)
                {
                    if (TurnedSweep(c, center, halfExtents, Vector3.zero, out _, out _, out _)) return true;
                    continue;
                }
                Bounds b = c.WorldBox;
                float[] lo = A(b.min), hi = A(b.max);
                bool overlap = true;
                for (int i = 0; i < 3; i++) overlap &= c0[i] < hi[i] && c1[i] > lo[i];
                if (overlap) return true;
            }
            return false;
        }

        static float[] A(Vector3 v) => new[] { v.x, v.y, v.z };
        static Vector3 V(float[] a) => new Vector3(a[0], a[1], a[2]);

        // The colliders of the scene, gathered once a frame (again when components were added since): a frame's many
        // casts then don't each walk every object.
        static BoxCollider[] colliders;
        static MeshCollider[] meshes;
        static int collidersFrame = -1, collidersCount = -1;

        internal static void Reset() => colliders = null;

        static void Gather()
        {
            if (colliders == null || collidersFrame != Time.frameCount || collidersCount != Host.all.Count)
            {
                colliders = Object.FindObjectsOfType<BoxCollider>();
                meshes = Object.FindObjectsOfType<MeshCollider>();
                collidersFrame = Time.frameCount;
                collidersCount = Host.all.Count;
            }
        }

        static System.Collections.Generic.IEnumerable<BoxCollider> Candidates(int layerMask)
        {
            Gather();
            foreach (BoxCollider c in colliders)
                if (c != null && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        // The nearest face of the masked mesh colliders that the ray from o along the unit direction d crosses within
        // maxDistance, from either side; a ray in a face's plane misses it.
        static void FaceHits(Vector3 o, Vector3 d, float maxDistance, int layerMask, ref float best, ref RaycastHit hit)
        {
            Gather();
            foreach (MeshCollider m in meshes)
            {
                if (m == null || !m.enabled || !m.gameObject.activeInHierarchy || (layerMask & (1 << m.gameObject.layer)) == 0) continue;
                Transform tf = m.transform;
                foreach (MeshCollider.Face f in m.faces)
                {
                    Vector3 p0 = tf.TransformPoint(f.a), u = tf.TransformPoint(new Vector3(f.b.x, f.b.y, f.a.z)) - p0,
                        v = tf.TransformPoint(new Vector3(f.a.x, f.a.y, f.b.z)) - p0, n = Vector3.Cross(u, v);
                    float vn = Vector3.Dot(d, n);
                    if (Math.Abs(vn) < 1e-6f * n.magnitude) continue;
                    float t = Vector3.Dot(p0 - o, n) / vn;
                    if (t < 0f || t > maxDistance || t >= best) continue;
                    Vector3 p = o + d * t, q = p - p0;
                    float s = Vector3.Dot(q, u) / u.sqrMagnitude, r = Vector3.Dot(q, v) / v.sqrMagnitude;
                    if (s < 0f || s > 1f || r < 0f || r > 1f) continue;
                    best = t;
                    hit = new RaycastHit { hitCollider = m, point = p, normal = (tf.rotation * f.normal).normalized, distance = t };
                }
            }
        }

        // Sweeps a box of the given half extents (zero for a ray) by testing its centre's ray against each
        // collider box grown by those half extents (slab test); the nearest entry wins.
        static bool Cast(Vector3 origin, Vector3 half, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = default;
            if (direction.sqrMagnitude == 0f) return false;
            float[] o = A(origin), d = A(direction.normalized);
            float best = float.PositiveInfinity;
            foreach (BoxCollider c in Candidates(layerMask))
            {
                if (c.Turned)
                {
                    float t;
                    Vector3 tn, tp;
                    if (TurnedSweep(c, origin, half, direction.normalized, out t, out tn, out tp)
                        && t >= 0f && t <= maxDistance && t < best)
                    {
                        best = t;
                        hit = new RaycastHit { hitCollider = c, point = tp, normal = tn, distance = t };
                    }
                    continue;
                }
                Bounds box = c.WorldBox;
                float[] lo = A(box.min - half), hi = A(box.max + half);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (d[i] == 0f) { miss = o[i] <= lo[i] || o[i] >= hi[i]; continue; }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > enter) { enter = t1; axis = i; }
                    exit = Math.Min(exit, t2);
                }
                if (miss || axis < 0 || enter > exit || enter < 0f || enter > maxDistance || enter >= best) continue;
                best = enter;
                float[] n = new float[3], p = new float[3], bl = A(box.min), bh = A(box.max);
                n[axis] = d[axis] > 0f ? -1f : 1f;
                // The contact point lies on the collider's face, level with the sweeping box's centre.
                for (int i = 0; i < 3; i++)
                    p[i] = i == axis ? (n[i] < 0f ? bl[i] : bh[i]) : Math.Clamp(o[i] + d[i] * enter, bl[i], bh[i]);
                hit = new RaycastHit { hitCollider = c, point = V(p), normal = V(n), distance = enter };
            }
            if (half == Vector3.zero) FaceHits(origin, direction.normalized, maxDistance, layerMask, ref best, ref hit);
            return best < float.PositiveInfinity;
        }

        // A turned box against the axis-aligned box (half extents, zero for a ray) moving from origin along the unit
        // direction d (zero: an overlap test). Separating axes: the world axes and the turned box's own; on each the
        // moving box's projection overlaps the turned box's for a span of distances, and the latest entry is the first
        // touch, its axis the normal. The contact is the moving box's corner against a face of the turned box (for a
        // ray, the ray's point), or the turned box's corner against a face of the moving box.
        static bool TurnedSweep(BoxCollider c, Vector3 origin, Vector3 half, Vector3 d, out float enter, out Vector3 normal, out Vector3 point)
        {
            Vector3 cc = c.transform.TransformPoint(c.center), h = c.Half;
            Vector3[] a = c.Axes;
            float[] ha = A(h);
            Vector3[] axes = { a[0], a[1], a[2], Vector3.right, Vector3.up, Vector3.forward };
            enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            normal = Vector3.zero;
            point = Vector3.zero;
            int axisNo = -1;
            for (int k = 0; k < axes.Length; k++)
            {
                Vector3 n = axes[k];
                float r = Math.Abs(n.x) * half.x + Math.Abs(n.y) * half.y + Math.Abs(n.z) * half.z;
                for (int i = 0; i < 3; i++) r += ha[i] * Math.Abs(Vector3.Dot(a[i], n));
                float gap = Vector3.Dot(cc - origin, n), vn = Vector3.Dot(d, n);
                if (Math.Abs(vn) < 1e-6f)
                {
                    if (Math.Abs(gap) >= r) return false;
                    continue;
                }
                float t1 = (gap - r) / vn, t2 = (gap + r) / vn;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter) { enter = t1; axisNo = k; normal = vn > 0f ? -n : n; }
                exit = Math.Min(exit, t2);
            }
            if (axisNo < 0) return true; // no motion: the boxes overlap
            if (enter > exit) return false;
            Vector3 at = origin + d * enter;
            if (half == Vector3.zero) point = at;
            else if (axisNo < 3)
                point = at - new Vector3(Sign(normal.x) * half.x, Sign(normal.y) * half.y, Sign(normal.z) * half.z);
            else
            {
                point = cc;
                for (int i = 0; i < 3; i++) point += a[i] * (ha[i] * Sign(Vector3.Dot(a[i], normal)));
                float[] p = A(point), ac = A(at), hh = A(half), nn = A(normal);
                for (int i = 0; i < 3; i++) if (nn[i] == 0f) p[i] = Math.Clamp(p[i], ac[i] - hh[i], ac[i] + hh[i]);
                point = V(p);
            }
            return true;
        }

        static float Sign(float f) => Math.Abs(f) < 1e-6f ? 0f : Math.Sign(f);
    }
}
