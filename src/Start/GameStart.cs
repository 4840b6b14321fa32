using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's start. In the engine a scene and prefab assets would be loaded; here the prefabs are created and
/// registered, the scene is built under an inactive root with every serialized field set, and the root is then
/// activated, so the scene wakes (Main first) with the starting page showing.
/// </summary>
public class GameStart
{
    /// <summary>
    /// Builds the prefabs and the scene and sets them going. Called once, after Engine.Reset().
    /// </summary>
    public static void Build()
    {
        // Prefabs are created and registered first, so they are ready to look up when the scene
        // wakes.
        GameObject aiTrackerBar = PrefabStart.Build();

        GameObject root = new GameObject("Scene");
        // While the root is inactive, the components added below get no Awake or OnEnable. This
        // lets every field be set before any of them runs.
        root.SetActive(false);
        Transform r = root.transform;

        Main main = StartKit.Child("Main", r, Vector3.zero).AddComponent<Main>();
        StartKit.Child("CollisionManager", r, Vector3.zero).AddComponent<CollisionManager>();
        StartKit.Child("WaterManager", r, Vector3.zero).AddComponent<WaterManager>();

        // The pathing grid, with its debug display: a plane showing the grid's texture.
        Pathing pathing = StartKit.Child("Pathing", r, Vector3.zero).AddComponent<Pathing>();
        GameObject displayObject = StartKit.Child("PathingDebugDisplay", pathing.transform, Vector3.zero);
        // The debug plane starts hidden.
        displayObject.SetActive(false);
        Material displayMaterial = StartKit.Material("PathingDebug", new Color(1, 1, 1, 0.5f));
        StartKit.Mesh(displayObject, displayMaterial);
        PathingDebugDisplay display = displayObject.AddComponent<PathingDebugDisplay>();
        StartKit.Set(display, "mat", displayMaterial);
        StartKit.Set(pathing, "debugDisplay", display);
        StartKit.Set(pathing, "pointVisualsActive", true);
        StartKit.Set(pathing, "debugMiddleClick", true);

        // Cameras: the game camera follows the player from above and behind, turning by its offset; the camera
        // itself sits on a child that shakes. The editor camera frames the level being edited.
        GameObject cameraManagerObject = StartKit.Child("CameraManager", r, Vector3.zero);
        // The same offset is used as the camera's starting local position and as its follow
        // offset. This way the follow logic begins where the camera already is.
        Vector3 playerOffset = new Vector3(-6, 10, -6);
        GameObject follow = StartKit.Child("PlayerCamera", cameraManagerObject.transform, playerOffset);
        CameraFollowPlayer cameraFollow = follow.AddComponent<CameraFollowPlayer>();
        StartKit.Set(cameraFollow, "offset", playerOffset);
        StartKit.Set(cameraFollow, "acceleration", 20f);
        StartKit.Set(cameraFollow, "rotationAcceleration", 360f);
        StartKit.Set(cameraFollow, "rotationMaxSpeed", 180f);
        StartKit.Set(cameraFollow, "minimumSpeed", 1f);
        // The Camera sits on a child of the follow object, so the shake moves it relative to the
        // follow position.
        GameObject mainCameraObject = StartKit.Child("MainCamera", follow.transform, Vector3.zero);
        Camera mainCamera = mainCameraObject.AddComponent<Camera>();
        CameraShake shake = mainCameraObject.AddComponent<CameraShake>();
        StartKit.Set(shake, "damping", 0.01f);
        StartKit.Set(shake, "tension", 200f);

        // The editor camera works the same way: its local position and its offset field share one
        // vector.
        Vector3 editorOffset = new Vector3(-8, 14, -8);
        GameObject editorCameraObject = StartKit.Child("EditorCamera", cameraManagerObject.transform, editorOffset);
        // The editor camera starts off, so only the main camera renders at start.
        editorCameraObject.SetActive(false);
        Camera editorCameraComponent = editorCameraObject.AddComponent<Camera>();
        EditorCamera editorCamera = editorCameraObject.AddComponent<EditorCamera>();
        StartKit.Set(editorCamera, "offset", editorOffset);
        StartKit.Set(editorCamera, "translateFactor", 0.02f);
        CameraManager cameraManager = cameraManagerObject.AddComponent<CameraManager>();
        StartKit.Set(cameraManager, "mainCamera", mainCamera);
        StartKit.Set(cameraManager, "editorCamera", editorCameraComponent);

        // Ground markers, hidden until a level is played or edited.
        GameObject mouseTargetObject = StartKit.Child("MouseTarget", r, Vector3.zero);
        mouseTargetObject.SetActive(false);
        SpriteRenderer targetSprite = mouseTargetObject.AddComponent<SpriteRenderer>();
        targetSprite.sprite = StartKit.Sprite("MouseTarget", Color.white);
        MouseTarget mouseTarget = mouseTargetObject.AddComponent<MouseTarget>();
        StartKit.Set(mouseTarget, "sr", targetSprite);

        GameObject ringObject = StartKit.Child("PlayerRing", r, Vector3.zero);
        ringObject.SetActive(false);
        // The ring is lifted 0.01 and turned 90 degrees about x, so it lies flat just above the
        // terrain top at y = 0.
        GameObject ringSprite = StartKit.Child("Ring", ringObject.transform, new Vector3(0, 0.01f, 0));
        ringSprite.transform.localRotation = Quaternion.Euler(90, 0, 0);
        ringSprite.AddComponent<SpriteRenderer>().sprite = StartKit.Sprite("PlayerRing", new Color(0.3f, 1f, 0.3f));
        PlayerRing playerRing = ringObject.AddComponent<PlayerRing>();
        StartKit.Set(playerRing, "speed", 30f);

        GameObject blockPlacementVisual = StartKit.Child("BlockPlacementVisual", r, Vector3.zero);
        blockPlacementVisual.SetActive(false);
        StartKit.Mesh(blockPlacementVisual, StartKit.Material("BlockPlacement", new Color(1, 1, 1, 0.4f)));

        // Debug view of the blending textures: writes a gradient into its copy of the terrain texture.
        GameObject textureTestObject = StartKit.Child("TextureTest", r, new Vector3(-20, 0, -20));
        MeshRenderer textureTestRenderer = StartKit.Mesh(textureTestObject, StartKit.Material("TextureTest", Color.white, 64));
        StartKit.Set(textureTestObject.AddComponent<TextureTest>(), "mr", textureTestRenderer);

        // The UI is built after everything it is handed. The canvas it returns is then passed back
        // to pathing and Main.
        Canvas canvas = UIStart.Build(r, pathing, playerRing, mouseTarget, editorCamera, blockPlacementVisual, aiTrackerBar);
        StartKit.Set(pathing, "canvas", canvas.transform);

        StartKit.Set(main, "canvasLink", canvas);
        StartKit.Set(main, "mouseTargetLink", mouseTarget);
        StartKit.Set(main, "playerCamera", cameraFollow);
        StartKit.Set(main, "playerRing", playerRing);
        // Main gets an empty wall list rather than null.
        StartKit.Set(main, "walls", new List<BoxCollider>());
        // Each name must match an object built under the canvas. If none matches, Find returns
        // null and the field stays null.
        StartKit.Set(main, "winScreen", Find<WinScreen>(canvas, "WinScreen"));
        StartKit.Set(main, "loseScreen", Find<LoseScreen>(canvas, "LoseScreen"));
        StartKit.Set(main, "timeFreeze", Find<TransferTimeFreeze>(canvas, "TransferTimeFreeze"));
        StartKit.Set(main, "levelTimer", Find<LevelTimer>(canvas, "LevelTimer"));
        // These two are public fields, so they are set directly.
        main.leftAbilityIcon = Find<AbilityIcon>(canvas, "LeftAbilityIcon");
        main.rightAbilityIcon = Find<AbilityIcon>(canvas, "RightAbilityIcon");

        // Activated last, after every field has been set.
        root.SetActive(true);
    }

    // The component T on the canvas object of that name.
    private static T Find<T>(Canvas canvas, string name) where T : Component
    {
        // The true argument includes inactive children, so hidden screens are found too. The first
        // match by name wins.
        foreach (T component in canvas.GetComponentsInChildren<T>(true))
        {
            if (component.name == name)
            {
                return component;
            }
        }
        return null;
    }
}
