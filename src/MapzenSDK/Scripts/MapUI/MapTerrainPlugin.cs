using UnityEngine;

namespace MapzenGo.Models.Plugins
{
    // Gives each map tile its terrain (a TileTerrainView), raised to the building and road levels where the mask camera's texture marks them.
    public class MapTerrainPlugin : Plugin
    {
        public Texture2D terrainMaskTexture;
        public float groundLevel;
        public float buildingLevel;
        public float roadsLevel;

        [SerializeField]
        private Camera maskProjectionCam;

        /// <summary>
        /// Every tile gets its own TerrainData. The view builds it in a coroutine, one tile at a
        /// time.
        /// </summary>
        public override void Create(Tile tile)
        {
            var go = new GameObject("terrain");
            go.transform.SetParent(tile.transform, false);
            TileTerrainView view = go.AddComponent<TileTerrainView>();
            view.maskProjectionCam = maskProjectionCam;
            view.Init(this, tile, new TerrainData());
        }

        // The mask is what the mask camera sees; without a renderer it stays a blank texture of the camera's view.
        public void SyncTexture()
        {
            if (terrainMaskTexture == null)
            {
                // Created only when none is assigned, so heights can always be sampled. An
                // assigned texture is kept.
                terrainMaskTexture = new Texture2D(64, 64);
            }
        }
    }
}
