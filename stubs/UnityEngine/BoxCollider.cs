// Stand-in for the Unity engine: BoxCollider (center and size in the transform's space, an oriented box in the world).
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal OrientedBox WorldBox
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 s = transform.lossyScale;
                return new OrientedBox(transform.TransformPoint(m_Center), r * Vector3.right, r * Vector3.up, r * Vector3.forward,
                    new Vector3(Math.Abs(m_Size.x * s.x) / 2, Math.Abs(m_Size.y * s.y) / 2, Math.Abs(m_Size.z * s.z) / 2));
            }
        }

        internal override Vector3 BoundsCenter
        {
            get { return transform.TransformPoint(m_Center); }
        }

        internal override float BoundsRadius
        {
            get { return WorldBox.half.magnitude; }
        }

        internal override Vector3 ClosestWorldPoint(Vector3 p)
        {
            return WorldBox.ClosestPoint(p);
        }

        internal override bool OverlapsBox(OrientedBox box)
        {
            return OrientedBox.Overlap(WorldBox, box);
        }
    }
}
