using EllaLor;

namespace SYNONEX
{
    /// <summary>
    /// Terrain codes of the tile map, as StageManager names them: the MapTerrainType codes.
    /// </summary>
    public enum Terrain
    {
        SQUARE_1 = (int)MapTerrainType.grass,
        SQUARE_1_2_ACTIVATE = (int)MapTerrainType.grass,
        SQUARE_3_4_ACTIVATE = (int)MapTerrainType.dirt,
        SQUARE_7_8_ACTIVATE = (int)MapTerrainType.pebble,
        BRIDGE_ACTIVATE = (int)MapTerrainType.brick
    }
}
