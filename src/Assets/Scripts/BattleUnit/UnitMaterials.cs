using UnityEngine;

/// <summary>
/// Colours a unit's meshes by who controls it: the player's material, or one of the AI materials by AI difficulty.
/// </summary>
public class UnitMaterials : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer[] renderers;

    [SerializeField]
    private Material playerMaterial;

    // One for each AI difficulty, easiest first
    [SerializeField]
    private Material[] aiMaterials;

    public void SetPlayerMaterial()
    {
        SetMaterial(playerMaterial);
    }

    public void SetAIMaterial(int difficulty)
    {
        SetMaterial(aiMaterials[Mathf.Clamp(difficulty, 0, aiMaterials.Length - 1)]);
    }

    private void SetMaterial(Material material)
    {
        foreach (MeshRenderer r in renderers)
        {
            r.material = material;
        }
    }
}
