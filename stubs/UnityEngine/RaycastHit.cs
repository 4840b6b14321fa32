// Stand-in for the Unity engine: RaycastHit, what a sphere cast or ray cast found.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal float m_Distance;

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }
    }
}
