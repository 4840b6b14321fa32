// Stand-in for the Unity engine: SphereCollider (center and radius in the transform's space).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Places the sphere in world space; a point inside is its own closest point, one outside moves
    /// onto the surface, and a box overlaps when its nearest point lies within the radius.
    /// </summary>
    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal Vector3 WorldCenter
        {
            get { return transform.TransformPoint(m_Center); }
        }

        // The radius scaled by the largest absolute component of the transform's world scale.
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override Vector3 BoundsCenter
        {
            get { return WorldCenter; }
        }

        internal override float BoundsRadius
        {
            get { return WorldRadius; }
        }

        internal override Vector3 ClosestWorldPoint(Vector3 p)
        {
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 d = p - c;
            float m = d.magnitude;
            if (m <= r)
            {
                return p;
            }
            return c + d * (r / m);
        }

        internal override bool OverlapsBox(OrientedBox box)
        {
            return (box.ClosestPoint(WorldCenter) - WorldCenter).magnitude <= WorldRadius;
        }
    }
}
