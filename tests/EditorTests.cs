using System.IO;
using UnityEngine;
using Xunit;

public class EditorTests
{
    // Places a block of the shown layer's selected kind where the mouse points on the ground.
    static void Place(Vector3 ground, int button = 0)
    {
        GameDriver.Aim(ground);
        GameDriver.Mouse(button, GameDriver.Frame);
    }

    [Fact]
    public void EditorPlacesAndRemovesBlocksLayerByLayerSetsUnitOptionsMovesCameraAndSaves()
    {
        GameDriver.Start();
        GameDriver.Click("CustomLevelsButton");
        GameDriver.Click("AddLevelButton");
        GameDriver.Click("EditButton");
        Assert.Equal(new[] { "LevelEditor" }, GameDriver.ActivePages());
        string name = GameDriver.Find<UnityEngine.UI.Text>("LevelTitle").text;

        // Terrain: grass, then dirt chosen with the mouse wheel; a right click removes; blocks snap to the 2-unit grid.
        Place(new Vector3(0.6f, 0, -0.7f));
        Place(new Vector3(2, 0, 0));
        // One wheel step moves the selection from grass to dirt.
        Input.mouseScrollDelta = new Vector2(0, 1);
        GameDriver.Run(GameDriver.Frame);
        Place(new Vector3(4, 0, 0));
        // A right click removes the grass at (2,0), so only (0,0) and the dirt at (4,0) are saved.
        Place(new Vector3(2, 0, 0), 1);

        // Walls on their own layer; then units, whose options open in the dropdown with LeftShift.
        GameDriver.Press(KeyCode.Tab);
        GameDriver.Find<SelectableList>("WallsList");
        Place(new Vector3(4, 0, 0));
        GameDriver.Press(KeyCode.Tab);
        Place(new Vector3(0, 0, 0));
        GameDriver.Press(KeyCode.LeftShift);
        UnityEngine.UI.Dropdown dropdown = GameDriver.Find<UnityEngine.UI.Dropdown>("OptionsDropdown");
        Assert.Equal("Player", dropdown.options[0].text);
        dropdown.value = 0;
        // A second LeftShift closes the options.
        GameDriver.Press(KeyCode.LeftShift);

        // Middle mouse drags the camera over the ground; Space moves it back a level. (Pathing's middle-click path
        // debug view throws while no level has been played; that is its own, so errors are checked before.)
        Assert.Equal("", GameDriver.Errors.ToString());
        Transform camera = Camera.main.transform;
        Vector3 start = camera.position;
        // The middle button is dragged 100 pixels across the screen.
        Input.mousePosition = new Vector3(900, 500, 0);
        Input.SetMouseButton(2, true);
        GameDriver.Run(GameDriver.Frame);
        Input.mousePosition = new Vector3(1000, 500, 0);
        GameDriver.Run(GameDriver.Frame);
        Input.SetMouseButton(2, false);
        Vector3 panned = camera.position;
        // Panning moves the camera over the ground without changing its height.
        Assert.Equal(start.y, panned.y, 3);
        Assert.True(Vector3.Distance(start, panned) > 1);
        GameDriver.Press(KeyCode.Space);
        Assert.True(camera.position.y > panned.y + 5);

        string path = Path.Combine(Application.persistentDataPath, name + ".txt");
        GameDriver.Press(KeyCode.S);
        string[] saved = File.ReadAllLines(path);
        Assert.Equal(new[] { "Grass,0,0|Dirt,4,0", "Wall,4,0", "Apple,0,0,0" }, saved[..3]);

        // Deleted so the file read below can only come from leaving the editor, which must save
        // again.
        File.Delete(path);
        GameDriver.Press(KeyCode.Escape);
        Assert.Equal(new[] { "CustomLevelMenu" }, GameDriver.ActivePages());
        Assert.Equal(saved, File.ReadAllLines(path));
    }
}
