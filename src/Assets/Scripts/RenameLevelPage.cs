/*
 * A rename dialog, prefilled with the level's name, that closes only when LevelMenu.RenameLevel
 * accepts the entered name; Setup must supply the menu first.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenameLevelPage : MonoBehaviour
{
    [SerializeField]
    private InputField input;

    private LevelMenu parent;


    public void Setup(LevelMenu parent)
    {
        this.parent = parent;
    }

    public void Activate(string levelName)
    {
        gameObject.SetActive(true);
        input.text = levelName;
    }

    public void TryRename()
    {
        if (parent.RenameLevel(input.text))
        {
            gameObject.SetActive(false);
        }
    }
}
