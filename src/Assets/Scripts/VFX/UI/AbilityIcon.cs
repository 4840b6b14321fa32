/*
 * Shows a cooldown as the fill ratio of an image.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityIcon : MonoBehaviour
{
    [SerializeField]
    Image cooldown;
    
    public void UpdateFill(float ratio)
    {
        cooldown.fillAmount = ratio;
    }
}
