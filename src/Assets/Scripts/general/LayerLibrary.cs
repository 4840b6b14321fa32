/// <summary>
/// The physics layers of the game: terrain blocks, units and walls.
/// </summary>
public class LayerLibrary
{
    public const int terrainLayerInt = 8;
    public const int unitLayerInt = 9;
    public const int wallLayerInt = 10;

    // Layer masks for physics queries
    public const int terrainLayer = 1 << terrainLayerInt;
    public const int unitLayer = 1 << unitLayerInt;
    public const int wallLayer = 1 << wallLayerInt;
}
