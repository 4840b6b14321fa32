/*
 * Builds the whole UI from code: Build makes a canvas and then creates each page under it through
 * the helper builders. It wires every component's fields by passing a field name as a string to
 * StartKit.Set, so renaming a field on a page class means changing the matching string here. The
 * game UI, the editor and the error page are built before the level menus, because both menus
 * receive them as fields. The win and lose buttons reach LevelMenu.instance only when clicked, not
 * while the UI is being built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the canvas and its pages: the starting page, the built-in and custom level menus (with the rename and
/// set-time pages), the one-player error page, the level editor, the game view, and the win and lose screens.
/// Buttons are named for what they do and call the pages' public methods. Positions are screen pixels (1920x1080).
/// </summary>
public class UIStart
{
    /// <summary>
    /// A plain white sprite shared by the selectors, charge fronts, icons and overlays built here.
    /// Build sets it before calling any helper that reads it.
    /// </summary>
    private static Sprite blank;

    /// <summary>
    /// Returns the canvas. The scene objects passed in go to the pages that use them: pathing, ring
    /// and mouse target go to both level menus; the editor camera and placement visual go to the
    /// editor; the bar prefab goes to the AI tracker.
    /// </summary>
    public static Canvas Build(Transform parent, Pathing pathing, PlayerRing playerRing, MouseTarget mouseTarget,
        EditorCamera editorCamera, GameObject blockPlacementVisual, GameObject aiTrackerBar)
    {
        blank = StartKit.Sprite("UISprite", Color.white);
        GameObject canvasObject = StartKit.Child("Canvas", parent, Vector3.zero);
        Canvas canvas = canvasObject.AddComponent<Canvas>();
        canvasObject.AddComponent<InitializeUIPages>();
        Transform c = canvas.transform;

        // This is the only Page call given true, so the start page is the only page active at
        // first; every other page and popup starts hidden.
        UIPage startPage = Page<UIPage>("StartPage", c, true);
        StartKit.Text("Title", startPage.transform, new Vector3(960, 900, 0), "Fruit Brawl");

        // The game UI and editor are built before the menus because BuildLevelMenu stores both in
        // each menu.
        GameUI gameUI = BuildGameUI(c, aiTrackerBar);
        LevelEditor editor = BuildLevelEditor(c, editorCamera, blockPlacementVisual);

        // The error page is a plain object, not a UIPage. Both level menus get it as
        // mustHaveOnePlayerErrorPage, and its OK button only hides it again.
        GameObject errorPage = StartKit.Child("MustHaveOnePlayerErrorPage", c, new Vector3(960, 540, 0));
        errorPage.SetActive(false);
        StartKit.Text("Message", errorPage.transform, Vector3.zero, "A level must have exactly one player.");
        StartKit.Button("OkButton", errorPage.transform, new Vector3(0, -80, 0), "OK", () => errorPage.SetActive(false));

        // With realLevels true the menu has just Play and Back. With false it also gets the
        // editing buttons and the rename and set-time popups.
        LevelMenu builtInMenu = BuildLevelMenu("BuiltInLevelMenu", "Levels", c, true, editor, pathing, gameUI, playerRing, mouseTarget, errorPage);
        LevelMenu customMenu = BuildLevelMenu("CustomLevelMenu", "Custom Levels", c, false, editor, pathing, gameUI, playerRing, mouseTarget, errorPage);
        StartKit.Button("BuiltInLevelsButton", startPage.transform, new Vector3(960, 600, 0), "Levels", () => builtInMenu.SwitchTo());
        StartKit.Button("CustomLevelsButton", startPage.transform, new Vector3(960, 500, 0), "Custom Levels", () => customMenu.SwitchTo());

        WinScreen winScreen = Page<WinScreen>("WinScreen", c, false);
        Transform w = winScreen.transform;
        StartKit.Text("Title", w, new Vector3(960, 900, 0), "You win!");
        // Each text starts empty and is handed to the win screen under the named field.
        StartKit.Set(winScreen, "yourTimeText", StartKit.Text("YourTimeText", w, new Vector3(960, 800, 0), ""));
        StartKit.Set(winScreen, "bestTimeText", StartKit.Text("BestTimeText", w, new Vector3(960, 740, 0), ""));
        StartKit.Set(winScreen, "levelTimeText", StartKit.Text("LevelTimeText", w, new Vector3(960, 680, 0), ""));
        StartKit.Set(winScreen, "goldTimeText", StartKit.Text("GoldTimeText", w, new Vector3(960, 620, 0), ""));
        StartKit.Set(winScreen, "silverTimeText", StartKit.Text("SilverTimeText", w, new Vector3(960, 560, 0), ""));
        StartKit.Set(winScreen, "bronzeTimeText", StartKit.Text("BronzeTimeText", w, new Vector3(960, 500, 0), ""));
        // The button is hidden at first and given to the win screen as nextLevelButton. Its click
        // calls RestartFromLastMenu on whichever LevelMenu.instance exists at that moment.
        Button next = StartKit.Button("NextLevelButton", w, new Vector3(960, 380, 0), "Next Level", () => LevelMenu.instance.RestartFromLastMenu());
        next.gameObject.SetActive(false);
        StartKit.Set(winScreen, "nextLevelButton", next.gameObject);
        StartKit.Button("MenuButton", w, new Vector3(960, 300, 0), "Menu", () => LevelMenu.instance.UnloadAndSwitchToLastMenu());

        LoseScreen loseScreen = Page<LoseScreen>("LoseScreen", c, false);
        Transform l = loseScreen.transform;
        StartKit.Text("Title", l, new Vector3(960, 900, 0), "You lose!");
        // The two cause-of-death texts start empty and are passed to the lose screen by field
        // name, like the win screen's texts.
        StartKit.Set(loseScreen, "causeOfDeathTitleText", StartKit.Text("CauseOfDeathTitleText", l, new Vector3(960, 760, 0), ""));
        StartKit.Set(loseScreen, "causeOfDeathActionText", StartKit.Text("CauseOfDeathActionText", l, new Vector3(960, 700, 0), ""));
        StartKit.Button("RestartButton", l, new Vector3(960, 380, 0), "Restart", () => LevelMenu.instance.RestartFromLastMenu());
        StartKit.Button("MenuButton", l, new Vector3(960, 300, 0), "Menu", () => LevelMenu.instance.UnloadAndSwitchToLastMenu());

        // Shown over the highlighted enemy while the player can transfer; hides itself once awake.
        GameObject transferTarget = StartKit.Child("PlayerTransferTarget", gameUI.transform, Vector3.zero);
        Image targetImage = transferTarget.AddComponent<Image>();
        targetImage.sprite = blank;
        targetImage.enabled = false;
        StartKit.Set(transferTarget.AddComponent<PlayerTransferTarget>(), "image", targetImage);

        // Darkens the screen while time slows for a transfer.
        GameObject freeze = StartKit.Child("TransferTimeFreeze", c, new Vector3(960, 540, 0));
        freeze.SetActive(false);
        Image freezeImage = freeze.AddComponent<Image>();
        freezeImage.sprite = blank;
        // Alpha starts at 0, so the overlay is invisible at first. The component gets 0.25 as
        // maxAlpha just below.
        freezeImage.color = new Color(0, 0, 0.2f, 0);
        TransferTimeFreeze timeFreeze = freeze.AddComponent<TransferTimeFreeze>();
        StartKit.Set(timeFreeze, "image", freezeImage);
        StartKit.Set(timeFreeze, "maxAlpha", 0.25f);
        StartKit.Set(timeFreeze, "transitionSpeed", 0.25f);
        return canvas;
    }

    /// <summary>
    /// The active state is set before T is added, so for a hidden page Unity runs the component's
    /// Awake only when the page is first shown. The same flag is stored in the page's
    /// isStartingPage field.
    /// </summary>
    private static T Page<T>(string name, Transform parent, bool isStartingPage) where T : UIPage
    {
        GameObject obj = StartKit.Child(name, parent, Vector3.zero);
        obj.SetActive(isStartingPage);
        T page = obj.AddComponent<T>();
        StartKit.Set(page, "isStartingPage", isStartingPage);
        return page;
    }

    // A list with a selector over five slots, one under the other.
    private static SelectableList List(string name, Transform parent, Vector3 localPosition)
    {
        GameObject obj = StartKit.Child(name, parent, localPosition);
        List<Transform> slots = new List<Transform>();
        for (int i = 0; i < 5; i++)
        {
            // Slots are 80 pixels apart going down. For a list at y 860, slot 0 sits at 860 and
            // slot 4 at 540.
            slots.Add(StartKit.Child("Slot" + i, obj.transform, new Vector3(0, -80 * i, 0)).transform);
        }
        // The half-transparent yellow selector starts at the list's origin, which is also slot 0's
        // position. The list receives its transform as the selector.
        Image selector = StartKit.Image("Selector", obj.transform, Vector3.zero, blank, new Color(1f, 1f, 0.5f, 0.5f));
        SelectableList list = obj.AddComponent<SelectableList>();
        StartKit.Set(list, "selector", selector.transform);
        StartKit.Set(list, "slots", slots);
        StartKit.Set(list, "scrollRate", 1f);
        return list;
    }

    private static LevelMenu BuildLevelMenu(string name, string title, Transform parent, bool realLevels, LevelEditor editor, Pathing pathing,
        GameUI gameUI, PlayerRing playerRing, MouseTarget mouseTarget, GameObject errorPage)
    {
        LevelMenu menu = Page<LevelMenu>(name, parent, false);
        Transform m = menu.transform;
        StartKit.Text("Title", m, new Vector3(960, 980, 0), title);
        // Both menus place their level list at x 700, left of the button column at x 1300.
        StartKit.Set(menu, "levelLabelList", List("LevelList", m, new Vector3(700, 860, 0)));
        StartKit.Set(menu, "realLevels", realLevels);
        StartKit.Set(menu, "editor", editor);
        StartKit.Set(menu, "pathing", pathing);
        StartKit.Set(menu, "gameUI", gameUI);
        StartKit.Set(menu, "playerRing", playerRing);
        StartKit.Set(menu, "mouseTarget", mouseTarget);
        StartKit.Set(menu, "mustHaveOnePlayerErrorPage", errorPage);

        StartKit.Button("PlayButton", m, new Vector3(1300, 860, 0), "Play", () => menu.PlayLevel());
        StartKit.Button("BackButton", m, new Vector3(1300, 220, 0), "Back", () => menu.SwitchBack());
        // The built-in menu returns here, without the add, edit, rename, set-time and delete
        // buttons or their popups.
        if (realLevels)
        {
            return menu;
        }
        StartKit.Button("AddLevelButton", m, new Vector3(1300, 780, 0), "Add Level", () => menu.AddLevel());
        StartKit.Button("EditButton", m, new Vector3(1300, 700, 0), "Edit", () => menu.EditLevel());
        StartKit.Button("RenameButton", m, new Vector3(1300, 620, 0), "Rename", () => menu.OpenRenamePage());
        StartKit.Button("SetTimeButton", m, new Vector3(1300, 540, 0), "Set Time", () => menu.OpenSetLevelTimePage());
        StartKit.Button("DeleteButton", m, new Vector3(1300, 460, 0), "Delete", () => menu.DeleteLevel());

        // The rename popup is a child of the menu, so it is hidden whenever the menu is. It starts
        // inactive until the menu's OpenRenamePage is used.
        GameObject renameObject = StartKit.Child("RenameLevelPage", m, new Vector3(960, 300, 0));
        renameObject.SetActive(false);
        RenameLevelPage renamePage = renameObject.AddComponent<RenameLevelPage>();
        StartKit.Set(renamePage, "input", StartKit.InputField("RenameInput", renameObject.transform, Vector3.zero));
        StartKit.Button("RenameConfirmButton", renameObject.transform, new Vector3(-100, -60, 0), "Rename", () => renamePage.TryRename());
        StartKit.Button("RenameCancelButton", renameObject.transform, new Vector3(100, -60, 0), "Cancel", () => renameObject.SetActive(false));
        StartKit.Set(menu, "renamePage", renamePage);

        GameObject timeObject = StartKit.Child("SetLevelTimePage", m, new Vector3(960, 300, 0));
        timeObject.SetActive(false);
        SetLevelTimePage timePage = timeObject.AddComponent<SetLevelTimePage>();
        // The four inputs are 200 pixels apart at local x -300, -100, 100 and 300. They hold the
        // level time and then the gold, silver and bronze times.
        StartKit.Set(timePage, "input", StartKit.InputField("TimeInput", timeObject.transform, new Vector3(-300, 0, 0)));
        StartKit.Set(timePage, "goldInput", StartKit.InputField("GoldTimeInput", timeObject.transform, new Vector3(-100, 0, 0)));
        StartKit.Set(timePage, "silverInput", StartKit.InputField("SilverTimeInput", timeObject.transform, new Vector3(100, 0, 0)));
        StartKit.Set(timePage, "bronzeInput", StartKit.InputField("BronzeTimeInput", timeObject.transform, new Vector3(300, 0, 0)));
        StartKit.Button("SetTimeConfirmButton", timeObject.transform, new Vector3(-100, -60, 0), "Set", () => timePage.TrySetLevelTime());
        StartKit.Button("SetTimeCancelButton", timeObject.transform, new Vector3(100, -60, 0), "Cancel", () => timeObject.SetActive(false));
        StartKit.Set(menu, "setLevelTimePage", timePage);
        return menu;
    }

    // The editor: one block list a layer (the terrain list shown first), the unit options dialog and the title.
    private static LevelEditor BuildLevelEditor(Transform parent, EditorCamera editorCamera, GameObject blockPlacementVisual)
    {
        LevelEditor editor = Page<LevelEditor>("LevelEditor", parent, false);
        Transform e = editor.transform;
        StartKit.Set(editor, "levelTitle", StartKit.Text("LevelTitle", e, new Vector3(960, 1040, 0), ""));
        // All three lists share one position, and only the terrain list starts active. Their array
        // order is terrain 0, walls 1 and units 2 in blockSelectionLists.
        SelectableList[] lists =
        {
            List("TerrainList", e, new Vector3(100, 900, 0)),
            List("WallsList", e, new Vector3(100, 900, 0)),
            List("UnitsList", e, new Vector3(100, 900, 0))
        };
        lists[1].gameObject.SetActive(false);
        lists[2].gameObject.SetActive(false);
        StartKit.Set(editor, "blockSelectionLists", lists);

        // The options dialog starts hidden. Its dropdown shows the chosen option through the Label
        // text assigned as captionText.
        GameObject dialogObject = StartKit.Child("OptionsDialog", e, Vector3.zero);
        dialogObject.SetActive(false);
        GameObject dropdownObject = StartKit.Child("OptionsDropdown", dialogObject.transform, Vector3.zero);
        dropdownObject.AddComponent<Image>();
        Dropdown dropdown = dropdownObject.AddComponent<Dropdown>();
        dropdown.captionText = StartKit.Text("Label", dropdownObject.transform, Vector3.zero, "");
        LayerObjectOptionsDialog dialog = dialogObject.AddComponent<LayerObjectOptionsDialog>();
        StartKit.Set(dialog, "dropdown", dropdown);
        StartKit.Set(editor, "optionsDialog", dialog);
        StartKit.Set(editor, "blockPlacementVisual", blockPlacementVisual);
        StartKit.Set(editor, "editorCamera", editorCamera);
        return editor;
    }

    // The game view: transfer bar, ability icons, level timer, AI tracker and debug squares.
    private static GameUI BuildGameUI(Transform parent, GameObject aiTrackerBar)
    {
        GameUI gameUI = Page<GameUI>("GameUI", parent, false);
        Transform g = gameUI.transform;

        GameObject barObject = StartKit.Child("PlayerTransferBar", g, new Vector3(960, 60, 0));
        Sprite barOff = StartKit.Sprite("TransferBarOff", new Color(0.4f, 0.4f, 0.4f));
        Sprite backingOff = StartKit.Sprite("TransferBackingOff", new Color(0.2f, 0.2f, 0.2f));
        Image[] backing = new Image[4];
        Image[] front = new Image[4];
        // The four segments sit at x -90, -30, 30 and 90, centred on the bar. Each charge image is
        // a hidden child of its backing.
        for (int i = 0; i < 4; i++)
        {
            backing[i] = StartKit.Image("Backing" + i, barObject.transform, new Vector3(-90 + 60 * i, 0, 0), backingOff, Color.white);
            front[i] = StartKit.Image("Charge" + i, backing[i].transform, Vector3.zero, blank, Color.white);
            front[i].gameObject.SetActive(false);
        }
        PlayerTransferBar transferBar = barObject.AddComponent<PlayerTransferBar>();
        // The bar image is created after the backings, so as a later sibling Unity UI draws it
        // over them.
        StartKit.Set(transferBar, "barImage", StartKit.Image("Bar", barObject.transform, Vector3.zero, barOff, Color.white));
        StartKit.Set(transferBar, "backingImages", backing);
        StartKit.Set(transferBar, "frontImages", front);
        StartKit.Set(transferBar, "barOffSprite", barOff);
        StartKit.Set(transferBar, "barOnSprite", StartKit.Sprite("TransferBarOn", new Color(0.3f, 0.9f, 1f)));
        StartKit.Set(transferBar, "backingOffSprite", backingOff);
        StartKit.Set(transferBar, "backingOnSprite", StartKit.Sprite("TransferBackingOn", new Color(0.2f, 0.6f, 0.8f)));
        StartKit.Set(transferBar, "hpSprite", StartKit.Sprite("TransferHP", new Color(0.9f, 0.1f, 0.1f)));
        StartKit.Set(gameUI, "transferBar", transferBar);

        // The two ability icons sit 100 pixels apart in the bottom-left corner.
        AbilityIcon(g, "LeftAbilityIcon", new Vector3(60, 60, 0));
        AbilityIcon(g, "RightAbilityIcon", new Vector3(160, 60, 0));

        GameObject timerObject = StartKit.Child("LevelTimer", g, new Vector3(960, 1020, 0));
        // The timer starts hidden. It gets gold, silver and bronze colours for its text.
        timerObject.SetActive(false);
        LevelTimer timer = timerObject.AddComponent<LevelTimer>();
        StartKit.Set(timer, "timerText", StartKit.Text("TimerText", timerObject.transform, Vector3.zero, ""));
        StartKit.Set(timer, "goldColor", new Color(1f, 0.84f, 0f));
        StartKit.Set(timer, "silverColor", new Color(0.75f, 0.75f, 0.8f));
        StartKit.Set(timer, "bronzeColor", new Color(0.8f, 0.5f, 0.2f));

        GameObject trackerObject = StartKit.Child("AITracker", g, new Vector3(1600, 900, 0));
        // The tracker is sized 500 by 300 pixels, and the same RectTransform is passed to it as
        // rt.
        RectTransform rt = trackerObject.AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(500, 300);
        AITracker tracker = trackerObject.AddComponent<AITracker>();
        StartKit.Set(tracker, "barPrefab", aiTrackerBar);
        StartKit.Set(tracker, "rt", rt);
        // Four colours are given to the tracker as its colors field.
        StartKit.Set(tracker, "colors", new Color[] { new Color(1f, 0.4f, 0.4f), new Color(0.4f, 1f, 0.4f), new Color(0.4f, 0.6f, 1f), new Color(1f, 1f, 0.4f) });

        // Each square's object name gets "Square" appended, while its ID field keeps the bare id,
        // such as "MousePressed".
        DebugSquare(g, "MousePressed", new Vector3(1860, 60, 0));
        DebugSquare(g, "PrimaryInput", new Vector3(1800, 60, 0));
        return gameUI;
    }

    private static void AbilityIcon(Transform parent, string name, Vector3 localPosition)
    {
        GameObject obj = StartKit.Child(name, parent, localPosition);
        obj.AddComponent<Image>().sprite = blank;
        Image cooldown = StartKit.Image("Cooldown", obj.transform, Vector3.zero, blank, new Color(0, 0, 0, 0.6f));
        // The cooldown overlay is a dark layer over the icon, starting with fillAmount 0. The
        // AbilityIcon receives it as cooldown.
        cooldown.fillAmount = 0;
        StartKit.Set(obj.AddComponent<AbilityIcon>(), "cooldown", cooldown);
    }

    private static void DebugSquare(Transform parent, string id, Vector3 localPosition)
    {
        GameObject obj = StartKit.Child(id + "Square", parent, localPosition);
        Image image = obj.AddComponent<Image>();
        image.sprite = blank;
        DebugSquare square = obj.AddComponent<DebugSquare>();
        StartKit.Set(square, "image", image);
        StartKit.Set(square, "offColor", new Color(0.3f, 0.3f, 0.3f));
        StartKit.Set(square, "onColor", new Color(0.2f, 1f, 0.2f));
        StartKit.Set(square, "ID", id);
    }
}
