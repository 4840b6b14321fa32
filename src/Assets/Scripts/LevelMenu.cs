/*
 * Drives a list of levels through LevelIO and a SelectableList; realLevels chooses between player
 * files and built-in assets. It loads every level at start and keeps levels and levelNames in step
 * with the list. It passes the selected level to the editor, the play setup, and the rename and
 * time pages. The static lastOpenedLevelMenu points at the starting menu or the menu most recently
 * switched to, so end-of-level screens can restart, continue or return without holding a menu
 * reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LevelMenu : UIPage
{
    private ObjectPool<LevelMenuLabel> levelLabelPool;
    private Dictionary<string, Level> levels;
    private HashSet<string> levelNames;
    /// <summary>
    /// Names that RenameLevel refuses, in addition to names already in use.
    /// </summary>
    private HashSet<string> forbiddenNames;

    public static LevelMenu instance;

    [SerializeField]
    private SelectableList levelLabelList;
    [SerializeField]
    private RenameLevelPage renamePage;
    [SerializeField]
    private SetLevelTimePage setLevelTimePage;

    [SerializeField]
    private GameObject mustHaveOnePlayerErrorPage;

    [SerializeField]
    private LevelEditor editor;

    [SerializeField]
    private Pathing pathing;

    [SerializeField]
    private UIPage gameUI;

    [SerializeField]
    private PlayerRing playerRing;

    [SerializeField]
    private MouseTarget mouseTarget;

    [SerializeField]
    private bool realLevels;

    /// <summary>
    /// Set in Initialize for the starting page and in SwitchTo; the static helpers below act on it.
    /// </summary>
    private static LevelMenu lastOpenedLevelMenu;


    public override void Initialize()
    {
        base.Initialize();

        instance = this;
        levels = new Dictionary<string, Level>();
        forbiddenNames = new HashSet<string>();
        forbiddenNames.Add("LevelNames");
        forbiddenNames.Add("New Level");
        forbiddenNames.Add("");

        // Built-in level menus skip the rename and time pages, which are only wired up here.
        if (!realLevels)
        {
            renamePage.Setup(this);
            setLevelTimePage.Setup(this);
        }

        if (isStartingPage)
        {
            lastOpenedLevelMenu = this;
        }
    }


    void Start()
    {
        levelLabelPool = new ObjectPool<LevelMenuLabel>("LevelLabel", 5);
        List<Selectable> selectableList = new List<Selectable>();
        levelNames = realLevels ? LevelIO.LoadRealLevelNames() : LevelIO.LoadLevelNames();
        // A copy is iterated because LoadLevel removes names from levelNames, and changing a
        // HashSet while enumerating it throws.
        foreach (string s in levelNames.ToList())
        {
            levelNames.Add(s);
            Level newLevel = LoadLevel(s);
            if (newLevel != null)
            {
                selectableList.Add(newLevel);
            }
        }
        levelLabelList.Setup(selectableList);
    }


    /// <summary>
    /// Dictionary.Add throws on a name that is already registered. The label is parented to this
    /// menu before the level receives it.
    /// </summary>
    private void RegisterLevel(string name, Level newLevel)
    {
        LevelMenuLabel newLabel = levelLabelPool.Give();

        newLabel.transform.SetParent(transform, false);
        newLabel.transform.SetAsFirstSibling();
        levels.Add(name, newLevel);
        levels[name].SetLabel(newLabel);
        levels[name].ChangeName(name);
        levelNames.Add(name);
    }


    private Level LoadLevel(string name)
    {
        Level loaded = realLevels ? LevelIO.LoadRealLevel(name) : LevelIO.LoadLevel(name);

        // Missing or deleted files load as null and their name is dropped, so the name can be used
        // again.
        if (loaded == null)
        {
            levelNames.Remove(name);
            return null;
        }

        RegisterLevel(name, loaded);
        loaded.SetLabelColor(loaded.bestTime);

        return loaded;
    }


    private Level CreateLevel(string name)
    {
        RegisterLevel(name, new Level());
        return levels[name];
    }

    public void AddLevel()
    {
        string newName = "";
        // Draws names like "Level04719", with five random digits, until one is not taken.
        while (newName == "" || levelNames.Contains(newName))
        {
            newName = "Level";
            for (int i = 0; i < 5; ++i)
            {
                newName += Random.Range(0, 10).ToString();
            }
        }

        levelLabelList.AddSelectableAtSelectorIndex(CreateLevel(newName));
        levelNames.Add(newName);
    }

    /// <summary>
    /// Returns false and changes nothing for a forbidden or taken name, or when nothing is
    /// selected.
    /// </summary>
    public bool RenameLevel(string newName)
    {
        if (forbiddenNames.Contains(newName) || levelNames.Contains(newName))
        {
            return false;
        }

        Level level = (Level)levelLabelList.GetSelected();

        if (level != null)
        {
            levelNames.Remove(level.name);

            levels.Remove(level.name);

            levels.Add(newName, level);


            // LevelIO.RenameLevel runs before ChangeName because it reads level.name to find the
            // old file.
            LevelIO.RenameLevel(level.name, newName);
            level.ChangeName(newName);

            levelNames.Add(level.name);

            return true;
        }

        return false;
    }

    /// <summary>
    /// All four strings must parse as integers; otherwise false is returned and nothing changes.
    /// </summary>
    public bool SetLevelTime(string newTime, string newGoldTime, string newSilverTime, string newBronzeTime)
    {
        int parsedTime, parsedGoldTime, parsedSilverTime, parsedBronzeTime;

        Level level = (Level)levelLabelList.GetSelected();

        if (level == null ||
          !int.TryParse(newTime, out parsedTime) ||
          !int.TryParse(newGoldTime, out parsedGoldTime) ||
          !int.TryParse(newSilverTime, out parsedSilverTime) ||
          !int.TryParse(newBronzeTime, out parsedBronzeTime))
        {
            return false;
        }

        level.time = parsedTime;
        level.goldTime = parsedGoldTime;
        level.silverTime = parsedSilverTime;
        level.bronzeTime = parsedBronzeTime;

        // The level is reloaded for the write and then unloaded, the same state LevelIO.LoadLevel
        // leaves levels in.
        level.Reload();
        LevelIO.WriteLevel(level);
        level.Unload();

        return true;
    }


    /// <summary>
    /// The file is marked deleted on disk first, then the level is removed from the list, the name
    /// set and the dictionary.
    /// </summary>
    public void DeleteLevel()
    {
        Level level = (Level)levelLabelList.GetSelected();

        if (level != null)
        {
            LevelIO.DeleteLevel(level.name);
            levelLabelList.RemoveSelectable(level);
            level.Delete();
            levelNames.Remove(level.name);
            levels.Remove(level.name);

            level = null;
        }
    }


    public void EditLevel()
    {
        Level level = (Level)levelLabelList.GetSelected();

        if (level != null)
        {
            editor.Activate(level);
            editor.SwitchTo();
        }
    }

    /// <summary>
    /// Needs a selected level. Unlike PlayLevel, it sets Main.levelInPlay, loads with true, and
    /// skips the player check, pathing and water.
    /// </summary>
    public void RestartLevel()
    {
        Level level = (Level)levelLabelList.GetSelected();
        gameUI.SwitchTo();
        Main.instance.StartLevelTimer(level.time, level.goldTime, level.silverTime, level.bronzeTime);

        Main.levelInPlay = level;
        mouseTarget.gameObject.SetActive(true);
        playerRing.gameObject.SetActive(true);
        level.LoadForPlay(true);
    }


    public void PlayLevel()
    {
        Level level = (Level)levelLabelList.GetSelected();

        if (level != null)
        {
            // A level that fails the player check shows the error page instead of starting.
            if (!level.HasCorrectNumberOfPlayers())
            {
                mustHaveOnePlayerErrorPage.SetActive(true);
                return;
            }

            gameUI.SwitchTo();
            Main.instance.StartLevelTimer(level.time, level.goldTime, level.silverTime, level.bronzeTime);
            mouseTarget.gameObject.SetActive(true);
            playerRing.gameObject.SetActive(true);
            level.LoadForPlay(false);
            pathing.Load(level);
            WaterManager.instance.LoadWater(level);
        }
    }


    public void OpenRenamePage()
    {
        Level level = (Level)levelLabelList.GetSelected();

        if (level != null)
        {
            renamePage.Activate(level.name);
        }
    }

    public void OpenSetLevelTimePage()
    {
        Level level = (Level)levelLabelList.GetSelected();

        if (level != null)
        {
            setLevelTimePage.Activate(level.time, level.goldTime, level.silverTime, level.bronzeTime);
        }
    }

    /// <summary>
    /// Opening a menu makes it the one the static helpers return to.
    /// </summary>
    public override void SwitchTo()
    {
        base.SwitchTo();
        lastOpenedLevelMenu = this;
    }


    public bool HasNextLevel()
    {
        return levelLabelList.HasNextItem();
    }

    public void SwitchToLastMenu()
    {
        lastOpenedLevelMenu.SwitchTo();
    }

    public void UnloadAndSwitchToLastMenu()
    {
        Main.instance.UnloadSpecial();
        SwitchToLastMenu();
    }

    public void RestartFromLastMenu()
    {
        lastOpenedLevelMenu.SwitchTo();
        lastOpenedLevelMenu.RestartLevel();
    }

    public static bool LastMenuHasNextLevel()
    {
        return lastOpenedLevelMenu.HasNextLevel();
    }

    /// <summary>
    /// Expects a selected level; reloads it and prepares its water and pathing without starting
    /// play.
    /// </summary>
    public Level PreloadLevel()
    {
        Level currentlySelected = (Level)levelLabelList.GetSelected();

        currentlySelected.Reload();

        WaterManager.instance.LoadWater(currentlySelected);

        pathing.Load(currentlySelected);

        return currentlySelected;
    }

    /// <summary>
    /// Moves the last menu's selector down one before preloading. When that list is already at its
    /// end, the selector stays put and the same level is preloaded.
    /// </summary>
    public Level PreloadNextLevelFromLastMenu()
    {
        lastOpenedLevelMenu.levelLabelList.MoveSelector(1);

        return lastOpenedLevelMenu.PreloadLevel();
    }

}
