/*
 * Keeps one of two cameras active and exposes it through a static field; each switch turns off the
 * active camera before turning on the requested one.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    [SerializeField] Camera mainCamera;

    [SerializeField] Camera editorCamera;
    
    public static Camera activeCamera;
    private static CameraManager instance;

    private void Awake()
    {
        instance = this;
        activeCamera = mainCamera;
    }

    /// <summary>
    /// Needs Awake to have run; switching to the camera that is already active turns it off and
    /// then back on.
    /// </summary>
    public static void SwitchToMainCamera() {
        activeCamera.gameObject.SetActive(false);
        instance.mainCamera.gameObject.SetActive(true);
        activeCamera = instance.mainCamera;
    }

    public static void SwitchToEditorCamera() {
        activeCamera.gameObject.SetActive(false);
        instance.editorCamera.gameObject.SetActive(true);
        activeCamera = instance.editorCamera;
    }
}
