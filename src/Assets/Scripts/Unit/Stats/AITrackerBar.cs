/*
 * A single tracker bar: a filled image, a title label and a value label, all set by AITracker.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents the heuristic bars in the AI tracker
/// </summary>
public class AITrackerBar : MonoBehaviour
{
    [SerializeField]
    Image barImage;
    [SerializeField]
    Text valueText;
    [SerializeField]
    Text titleText;
    [SerializeField]
    RectTransform rt;

    public void Awake()
    {
        
    }

    public void UpdateValue(float value)
    {
        // Shows two decimals, so 0.456 appears as "0.46". The fill is only meaningful from 0 to 1.
        valueText.text = value.ToString("F2");
        barImage.fillAmount = value;
    }


    public void SetColor(Color color)
    {
        barImage.color = color;
    }


    public void SetTitleText(string text)
    {
        titleText.text = text;
    }


    /// <summary>
    /// Only x and y are used, since sizeDelta is two-dimensional.
    /// </summary>
    public void SetScale(Vector3 sizeDelta)
    {
        rt.sizeDelta = sizeDelta;
    }
}
