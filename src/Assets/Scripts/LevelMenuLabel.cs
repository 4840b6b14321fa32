/*
 * A pooled list entry for one level. Its background takes the given color, and its name text turns
 * black on a white background and white on any other color.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelMenuLabel : PooledObject
{
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Image bg;

    public void SetColor(Color newColor)
    {
        bg.color = newColor;
        nameText.color = newColor == Color.white ? new Color(0,0,0) : Color.white;
    }

	public void SetUIPosition(Vector3 pos)
    {
        transform.position = pos;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }


    public void SetName(string name)
    {
        nameText.text = name;
    }
}
