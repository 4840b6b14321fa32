/*
 * A floating dropdown that edits the option of one level object. Activate fills the dropdown from
 * the target's option names and selects its current option. Each later selection is applied to the
 * object and copied into the level's stored option index for that layer and key. LateUpdate keeps
 * the dialog over the object on screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LayerObjectOptionsDialog : MonoBehaviour
{
    [SerializeField]
    private Dropdown dropdown;

    private Transform target;
    private ILevelLayerOptions optionsTarget;
    private int currentLayer;
    private Vector3Int currentKey;
    private Level currentLevel;
    private bool initialized = false;

    private void LateUpdate()
    {
        if (target)
        {
            // Projects the target's world position through the active camera, so the dialog tracks
            // the object in screen space.
            transform.position = CameraManager.activeCamera.WorldToScreenPoint(target.transform.position);
        }
    }

    private void Initialize()
    {
        initialized = true;
        // The listener is added only on the first Activate, so repeated activations don't stack
        // handlers.
        dropdown.onValueChanged.AddListener(delegate {
            OnDropdownChanged(dropdown);
        });
    }

    public void Activate(ILevelLayerOptions newOptionsTarget, Transform newTarget, Level newLevel, int newLayer, Vector3Int newKey)
    {
        if (!initialized) Initialize();
        target = newTarget;
        optionsTarget = newOptionsTarget;
        currentLevel = newLevel;
        currentLayer = newLayer;
        currentKey = newKey;
        dropdown.ClearOptions();
        string[] options = optionsTarget.GetOptions();
        List<Dropdown.OptionData> optionsList = new List<Dropdown.OptionData>();
        foreach(string option in options)
        {
            optionsList.Add(new Dropdown.OptionData(option));
        }
        dropdown.AddOptions(optionsList);
        dropdown.value = optionsTarget.GetCurrentOption();
        dropdown.RefreshShownValue();
        gameObject.SetActive(true);
    }

    private void OnDropdownChanged(Dropdown drop)
    {
        optionsTarget.ApplyOption(drop.value);
        // Only an existing entry is overwritten. Level.AddBlock creates entries for option-bearing
        // objects, and a missing key leaves the stored indices unchanged.
        if(currentLevel.layerOptionIndices[currentLayer].ContainsKey(currentKey))
        {
            currentLevel.layerOptionIndices[currentLayer][currentKey] = drop.value;
        }
    }
}
