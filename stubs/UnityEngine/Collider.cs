// Stand-in for the Unity engine: Collider, the base of the sphere and box colliders the physics queries read.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        // Every collider ever created; destroyed ones are dropped when the list is read.
        internal static readonly List<Collider> all = new List<Collider>();
        static int nextId;
        internal readonly int id;

        [SerializeField] private bool m_IsTrigger;

        protected Collider()
        {
            id = ++nextId;
            all.Add(this);
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // The point of the shape (in world space) closest to p; p itself when p is inside.
        internal abstract Vector3 ClosestWorldPoint(Vector3 p);

        // A sphere enclosing the shape in world space, for quick rejection.
        internal abstract Vector3 BoundsCenter { get; }
        internal abstract float BoundsRadius { get; }

        internal abstract bool OverlapsBox(OrientedBox box);

        internal float DistanceTo(Vector3 p)
        {
            return (p - ClosestWorldPoint(p)).magnitude;
        }

        internal bool Overlaps(Collider other)
        {
            if (other is SphereCollider s)
            {
                return DistanceTo(s.WorldCenter) <= s.WorldRadius;
            }
            if (this is SphereCollider mine)
            {
                return other.DistanceTo(mine.WorldCenter) <= mine.WorldRadius;
            }
            return OrientedBox.Overlap(((BoxCollider)this).WorldBox, ((BoxCollider)other).WorldBox);
        }
    }
}
