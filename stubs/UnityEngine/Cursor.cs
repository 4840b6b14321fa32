// Stand-in for the Unity engine: Cursor and CursorLockMode (nothing is shown).
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None,
        Locked,
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
