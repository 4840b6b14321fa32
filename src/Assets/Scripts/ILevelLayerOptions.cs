/// <summary>
/// A level block with options chosen in the level editor and saved with the level (for units: Player or an AI type).
/// </summary>
public interface ILevelLayerOptions
{
    string[] GetOptions();
    int GetCurrentOption();
    void ApplyOption(int option);
}
