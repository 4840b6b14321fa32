// Stand-in for the Unity engine: an oriented box in world space, the geometry behind box colliders and box queries.
using System;

namespace UnityEngine
{
    internal struct OrientedBox
    {
        public Vector3 center;
        public Vector3 ax, ay, az; // unit axes
        public Vector3 half;       // half extents along ax, ay, az

        public OrientedBox(Vector3 center, Vector3 ax, Vector3 ay, Vector3 az, Vector3 half)
        {
            this.center = center;
            this.ax = ax;
            this.ay = ay;
            this.az = az;
            this.half = half;
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 d = p - center;
            float x = Math.Clamp(Vector3.Dot(d, ax), -half.x, half.x);
            float y = Math.Clamp(Vector3.Dot(d, ay), -half.y, half.y);
            float z = Math.Clamp(Vector3.Dot(d, az), -half.z, half.z);
            return center + ax * x + ay * y + az * z;
        }

        float ProjectedRadius(Vector3 axis)
        {
            return half.x * Math.Abs(Vector3.Dot(ax, axis)) + half.y * Math.Abs(Vector3.Dot(ay, axis)) + half.z * Math.Abs(Vector3.Dot(az, axis));
        }

        // Separating axis test over the 3 + 3 face axes and the 9 edge cross products.
        public static bool Overlap(OrientedBox a, OrientedBox b)
        {
            Vector3[] aAxes = { a.ax, a.ay, a.az };
            Vector3[] bAxes = { b.ax, b.ay, b.az };
            Vector3 t = b.center - a.center;
            for (int i = 0; i < 3; i++)
            {
                if (Separates(a, b, t, aAxes[i]) || Separates(a, b, t, bAxes[i]))
                {
                    return false;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    Vector3 axis = Vector3.Cross(aAxes[i], bAxes[j]);
                    if (axis.sqrMagnitude > 1e-8f && Separates(a, b, t, axis.normalized))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        static bool Separates(OrientedBox a, OrientedBox b, Vector3 t, Vector3 axis)
        {
            return Math.Abs(Vector3.Dot(t, axis)) > a.ProjectedRadius(axis) + b.ProjectedRadius(axis);
        }
    }
}
