/*
 * Debug indicators registered by string ID, so any code can switch a square between its on and off
 * colors through the static UpdateValue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to debug simple things in the UI (just a placeholder atm)
/// </summary>
public class DebugSquare : MonoBehaviour
{
    static Dictionary<string, DebugSquare> instances = new Dictionary<string, DebugSquare>();

    [SerializeField]
    Image image;
    [SerializeField]
    Color offColor;
    [SerializeField]
    Color onColor;

    [SerializeField]
    string ID;

    public void Awake()
    {
        // A later square with the same ID replaces the earlier one in the registry.
        instances[ID] = this;
    }

    public void OnDestroy()
    {
        // Removes the entry only if it still points to this object, so a replacement is kept.
        if (instances.ContainsKey(ID) && instances[ID] == this)
            instances.Remove(ID);
    }

    public static void UpdateValue(string targetID, bool newValue)
    {
        // Unknown IDs are ignored.
        if (!instances.ContainsKey(targetID))
            return;
        DebugSquare instance = instances[targetID];
        instance.image.color = newValue ? instance.onColor : instance.offColor;
    }
}
