using UnityEngine;

namespace MapzenGo.Models.Plugins
{
    // Terrain of the map tiles (TileTerrainView reads its mask and levels); a later job builds the terrain.
    public class MapTerrainPlugin : Plugin
    {
        public Texture2D terrainMaskTexture;
        public float groundLevel;
        public float buildingLevel;
        public float roadsLevel;

        public void SyncTexture()
        {
        }
    }
}
