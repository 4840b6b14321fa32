/*
 * A dialog showing a level's time limit and its gold, silver and bronze times as editable text,
 * which it passes to LevelMenu.SetLevelTime on confirm. It stays open when any entry fails to
 * parse, and Setup must supply the menu before use.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetLevelTimePage : MonoBehaviour
{
    [SerializeField]
    private InputField input;

    [SerializeField]
    private InputField goldInput;

    [SerializeField]
    private InputField silverInput;

    [SerializeField]
    private InputField bronzeInput;

    private LevelMenu parent;


    public void Setup(LevelMenu parent)
    {
        this.parent = parent;
    }

    public void Activate(int levelTime, int levelGoldTime, int levelSilverTime, int levelBronzeTime)
    {
        gameObject.SetActive(true);
        input.text = levelTime.ToString();
        goldInput.text = levelGoldTime.ToString();
        silverInput.text = levelSilverTime.ToString();
        bronzeInput.text = levelBronzeTime.ToString();
    }

    public void TrySetLevelTime()
    {
        if (parent.SetLevelTime(input.text, goldInput.text, silverInput.text, bronzeInput.text))
        {
            gameObject.SetActive(false);
        }
    }
}
