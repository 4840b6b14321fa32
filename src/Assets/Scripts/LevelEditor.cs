/*
 * An editor page for painting blocks onto a Level. Start fills one selection list per layer with
 * buttons for prefabs found in a per-layer resources folder. Activate rebuilds a level and centres
 * the editor camera on it. Update snaps the mouse to a 2-unit grid cell each frame and routes
 * mouse and key input to placing, removing, panning, zooming, switching layers, saving, the
 * options dialog and leaving. Deactivate unloads and saves the level, then returns to the previous
 * page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelEditor : UIPage
{
    private Vector3Int currentPos = Vector3Int.zero;
    private Vector3 lastMousePos = Vector3.zero;

    private Level currentLevel;
    private Level.Layer currentLayer;

    [SerializeField]
    private SelectableList[] blockSelectionLists;

    [SerializeField]
    private LayerObjectOptionsDialog optionsDialog;

    [SerializeField]
    private GameObject blockPlacementVisual;

    [SerializeField]
    private EditorCamera editorCamera;

    [SerializeField]
    private Text levelTitle;

    // Start is called before the first frame update
    public void Start()
    {
        // Setup selectable lists for terrain, walls, and Units
        ObjectPool<LevelEditorPrefabUI> buttonPool = new ObjectPool<LevelEditorPrefabUI>("LevelEditorBlock", 5);
        // blockSelectionLists must follow the Level.Layer order, because folder names come from
        // the enum names.
        for (int i = 0; i < Enum.GetNames(typeof(Level.Layer)).Length; i++)
        {
            GameObject[] prefabs = Resources.LoadAll<GameObject>("PooledPrefabs/LevelPrefabs/" + Enum.GetName(typeof(Level.Layer), (Level.Layer) i));
            List<Selectable> buttons = new List<Selectable>();
            foreach (GameObject prefab in prefabs)
            {
                // All buttons come from one pool shared across the layers.
                LevelEditorPrefabUI button = buttonPool.Give();
                button.Setup(prefab);
                button.transform.SetParent(blockSelectionLists[i].transform, false);
                buttons.Add(button);
            }
            blockSelectionLists[i].Setup(buttons);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        currentPos = GetTerrainPosition(InputLibrary.MouseGroundPosition());
        blockPlacementVisual.transform.position = currentPos;
        // Over a wall, the cursor marker is raised 2 units to sit on top.
        if (currentLevel.layers[(int)Level.Layer.Walls].ContainsKey(currentPos))
        {
            blockPlacementVisual.transform.position += Vector3Int.up * 2;
        }
        // If the options dialog is up, don't put down blocks.
        if (!optionsDialog.gameObject.activeSelf && Input.GetMouseButton(0))
        {
            AddBlock();
        } else if (Input.GetMouseButton(1))
        {
            RemoveBlock();
        }
        if (Input.GetMouseButton(2))
        {
            // Pans by the screen-space mouse delta since last frame. lastMousePos is updated every
            // frame, even without panning, so a new drag starts from a fresh delta.
            editorCamera.TranslateCamera(Input.mousePosition - lastMousePos);
        }
        lastMousePos = Input.mousePosition;

        if (Input.GetKeyDown(KeyCode.Space))
        {
            editorCamera.ChangeOffsetLevel();
        }
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            ChangeLayer();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            LevelIO.WriteLevel(currentLevel);
        }
        // Left Shift toggles the options dialog. It closes the dialog if open, or else opens it
        // for an option-bearing object on the current layer at the cursor.
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            if (optionsDialog.gameObject.activeSelf)
            {
                optionsDialog.gameObject.SetActive(false);
            } else if (currentLevel.layers[(int)currentLayer].ContainsKey(currentPos))
            {
                LevelLayerObject target = currentLevel.layers[(int)currentLayer][currentPos];
                if (target is ILevelLayerOptions)
                {
                    optionsDialog.Activate((ILevelLayerOptions)target, target.transform, currentLevel, (int)currentLayer, target.key);
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Deactivate();
        }
    }

    // Set up level editor for a new level.
    public void Activate(Level newLevel)
    {
        currentLevel = newLevel;
        // Rebuilds scene objects from the stored data. The centring below needs at least one
        // terrain block.
        newLevel.Reload();
        blockPlacementVisual.gameObject.SetActive(true);
        levelTitle.text = newLevel.name;
        CameraManager.SwitchToEditorCamera();
        // The offset is set before SetCamera, which adds it to the ground point.
        editorCamera.InitializeOffset();
        editorCamera.SetCamera(newLevel.GetCenterPoint());
    }

    private void Deactivate()
    {
        // Unload recycles objects but keeps the data, so WriteLevel still sees every block.
        currentLevel.Unload();
        blockPlacementVisual.gameObject.SetActive(false);
        CameraManager.SwitchToMainCamera();
        LevelIO.WriteLevel(currentLevel);
        optionsDialog.gameObject.SetActive(false);
        SwitchBack();
    }

    private void ChangeLayer()
    {
        blockSelectionLists[(int)currentLayer].gameObject.SetActive(false);
        // Cycles Terrain → Walls → Units → Terrain. It hides the old list, shows the new one and
        // closes the dialog.
        currentLayer = (Level.Layer)(((int)currentLayer + 1) % currentLevel.layers.Length);
        blockSelectionLists[(int)currentLayer].gameObject.SetActive(true);
        optionsDialog.gameObject.SetActive(false);
    }

    private void AddBlock()
    {
        // Skipping occupied cells means holding the button never calls Level.AddBlock on a taken
        // key, where Dictionary.Add would throw.
        if (currentLevel.layers[(int)currentLayer].ContainsKey(currentPos))
            return;
        // The selected button is cast to LevelEditorPrefabUI, and its pool supplies the new block.
        LevelLayerObject block = ((LevelEditorPrefabUI)blockSelectionLists[(int)currentLayer].GetSelected()).blockPool.Give();
        block.transform.position = currentPos;
        currentLevel.AddBlock(block, currentLayer, true);
    }

    private void RemoveBlock()
    {
        if (!currentLevel.layers[(int)currentLayer].ContainsKey(currentPos))
            return;
        // Closes the dialog, whose target may be the block being removed.
        optionsDialog.gameObject.SetActive(false);
        currentLevel.RemoveBlock(currentPos, currentLayer);
    }
    
    /// <summary>
    /// Rounds each coordinate to the nearest even number, e.g. (3.2, 0.4, -2.9) → (4, 0, -2): 1.6 →
    /// 2 → 4, 0.2 → 0, -1.45 → -1 → -2.
    /// </summary>
    public static Vector3Int GetTerrainPosition(Vector3 pos)
    {
        // Terrain is always on an even number coordinate spot.
        return new Vector3Int(Mathf.RoundToInt(pos.x / 2) * 2,
            Mathf.RoundToInt(pos.y / 2) * 2,
            Mathf.RoundToInt(pos.z / 2) * 2);
    }

}
