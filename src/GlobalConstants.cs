namespace EllaLor
{
    public static class GlobalConstants
    {
        // Terrain codes of the tile map (MapTerrainType)
        public enum TERRAIN_TYPE
        {
            CORRIDOR = (int)MapTerrainType.grass
        }
    }
}
