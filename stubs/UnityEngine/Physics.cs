// Stand-in for the Unity engine: Physics queries over the active sphere and box colliders, and the trigger and mouse messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        // Camera rays reach this far (the camera's far plane).
        const float mouseRayLength = 1000f;
        const float touching = 1e-4f;

        static HashSet<long> triggerPairs = new HashSet<long>();
        static Collider mouseOver;

        // Colliders that take part: not destroyed, on an active object, in the layer mask.
        static List<Collider> Candidates(int layerMask)
        {
            Collider.all.RemoveAll(c => !c);
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Collider.all)
            {
                if (c.gameObject.activeInHierarchy && ((1 << c.gameObject.layer) & layerMask) != 0)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        // Unity leaves the order of a capped query open; here the nearest colliders come first.
        static int Fill(List<Collider> found, Collider[] results, Vector3 center)
        {
            found.Sort((a, b) => (a.BoundsCenter - center).magnitude.CompareTo((b.BoundsCenter - center).magnitude));
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++)
            {
                results[i] = found[i];
            }
            return n;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return SphereOverlaps(position, radius, layerMask).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = DefaultRaycastLayers)
        {
            return Fill(SphereOverlaps(position, radius, layerMask), results, position);
        }

        static List<Collider> SphereOverlaps(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask))
            {
                if (c.DistanceTo(position) <= radius)
                {
                    found.Add(c);
                }
            }
            return found;
        }

        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask))
            {
                if (SegmentPointDistance(point0, point1, c.BoundsCenter) > radius + c.BoundsRadius)
                {
                    continue;
                }
                Vector3 dir = point1 - point0;
                MinimumAlong(c, point0, dir.normalized, dir.magnitude, out float nearest);
                if (nearest <= radius)
                {
                    found.Add(c);
                }
            }
            return Fill(found, results, (point0 + point1) / 2);
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask = DefaultRaycastLayers)
        {
            OrientedBox box = new OrientedBox(center, orientation * Vector3.right, orientation * Vector3.up, orientation * Vector3.forward,
                new Vector3(Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z)));
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask))
            {
                if (c.OverlapsBox(box))
                {
                    found.Add(c);
                }
            }
            return Fill(found, results, center);
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask)
        {
            return SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask).Length > 0;
        }

        // Colliders the sphere touches while it moves from origin along direction for maxDistance, in collider order.
        // A collider the sphere already touches at the origin is hit at distance 0.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (Collider c in Candidates(layerMask))
            {
                if (Cast(c, origin, radius, dir, maxDistance, out RaycastHit hit))
                {
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        // The game moves transforms directly and every query reads them as they are, so nothing waits to be synced.
        public static void SyncTransforms()
        {
        }

        static bool Cast(Collider c, Vector3 origin, float radius, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            if (SegmentPointDistance(origin, origin + dir * maxDistance, c.BoundsCenter) > radius + c.BoundsRadius + touching)
            {
                return false;
            }
            // The distance from the moving centre to the collider is convex along the path.
            float tMin = MinimumAlong(c, origin, dir, maxDistance, out float nearest);
            if (nearest > radius + touching)
            {
                return false;
            }
            float t = 0;
            if (c.DistanceTo(origin) > radius + touching)
            {
                float lo = 0, hi = tMin;
                for (int i = 0; i < 40; i++)
                {
                    float mid = (lo + hi) / 2;
                    if (c.DistanceTo(origin + dir * mid) <= radius + touching)
                    {
                        hi = mid;
                    }
                    else
                    {
                        lo = mid;
                    }
                }
                t = hi;
            }
            hit.m_Collider = c;
            hit.m_Distance = t;
            return true;
        }

        // Ternary search for the point of origin + dir * t (t in [0, length]) closest to the collider.
        static float MinimumAlong(Collider c, Vector3 origin, Vector3 dir, float length, out float nearest)
        {
            float lo = 0, hi = length;
            for (int i = 0; i < 60; i++)
            {
                float m1 = lo + (hi - lo) / 3;
                float m2 = hi - (hi - lo) / 3;
                if (c.DistanceTo(origin + dir * m1) <= c.DistanceTo(origin + dir * m2))
                {
                    hi = m2;
                }
                else
                {
                    lo = m1;
                }
            }
            float t = (lo + hi) / 2;
            nearest = c.DistanceTo(origin + dir * t);
            return t;
        }

        static float SegmentPointDistance(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            float t = len2 > 0 ? Math.Clamp(Vector3.Dot(p - a, ab) / len2, 0f, 1f) : 0f;
            return (p - (a + ab * t)).magnitude;
        }

        // The first collider the ray meets within maxDistance, or null.
        static Collider Raycast(Ray ray, float maxDistance, int layerMask)
        {
            Collider best = null;
            float bestDistance = float.MaxValue;
            Vector3 dir = ray.direction.normalized;
            foreach (Collider c in Candidates(layerMask))
            {
                if (Cast(c, ray.origin, 0, dir, maxDistance, out RaycastHit hit) && hit.m_Distance < bestDistance)
                {
                    best = c;
                    bestDistance = hit.m_Distance;
                }
            }
            return best;
        }

        static bool SameBody(Collider a, Collider b)
        {
            return IsSelfOrAncestor(a.transform, b.transform) || IsSelfOrAncestor(b.transform, a.transform);
        }

        static bool IsSelfOrAncestor(Transform ancestor, Transform t)
        {
            for (; t != null; t = t.parent)
            {
                if (t == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        // Called by the frame loop: OnTriggerEnter(Collider) for each trigger pair that began to overlap since the last frame,
        // to the behaviours on both objects, enabled or not, as in the engine (each gets the other collider).
        // Colliders of one object hierarchy (one body in the engine) do not meet.
        internal static void SendTriggerMessages()
        {
            List<Collider> active = Candidates(AllLayers);
            HashSet<long> current = new HashSet<long>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            foreach (Collider trigger in active)
            {
                if (!trigger.isTrigger)
                {
                    continue;
                }
                foreach (Collider other in active)
                {
                    if (other == trigger || SameBody(trigger, other) || !trigger.Overlaps(other))
                    {
                        continue;
                    }
                    long key = other.isTrigger
                        ? ((long)Math.Min(trigger.id, other.id) << 32) | (uint)Math.Max(trigger.id, other.id)
                        : ((long)trigger.id << 32) | (uint)other.id;
                    if (current.Add(key) && !triggerPairs.Contains(key))
                    {
                        entered.Add((trigger, other));
                    }
                }
            }
            triggerPairs = current;

            foreach ((Collider trigger, Collider other) in entered)
            {
                if (StillActive(trigger) && StillActive(other))
                {
                    trigger.gameObject.SendEngineMessage("OnTriggerEnter", other);
                }
                if (StillActive(trigger) && StillActive(other))
                {
                    other.gameObject.SendEngineMessage("OnTriggerEnter", trigger);
                }
            }
        }

        static bool StillActive(Collider c)
        {
            return c && c.gameObject.activeInHierarchy;
        }

        // Called by the frame loop: OnMouseEnter() when the first collider under the mouse (ray from Camera.main) becomes another one.
        internal static void SendMouseMessages()
        {
            Camera cam = Camera.main;
            Collider hit = null;
            if (cam != null)
            {
                hit = Raycast(cam.ScreenPointToRay(Input.mousePosition), mouseRayLength, DefaultRaycastLayers);
            }
            if (hit != null && !ReferenceEquals(hit, mouseOver))
            {
                hit.gameObject.SendEngineMessage("OnMouseEnter");
            }
            mouseOver = hit;
        }
    }
}
