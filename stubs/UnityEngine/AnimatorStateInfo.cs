// Stand-in for the Unity engine: AnimatorStateInfo, where an animator is in its current state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal float m_NormalizedTime;

        // Clip lengths played since the state began: 1 when the clip has played once.
        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }
    }
}
