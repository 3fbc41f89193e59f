/*
 * Builds a Unity Terrain for one map tile. Init attaches a Terrain component, links it to the tile
 * and starts CreateTerrain, which sizes the terrain to the tile's rectangle, fills a heightmap and
 * adds a collider. Heights start at the plugin's ground level. Inside the mask camera's view they
 * are blended toward building and road levels by the plugin's mask texture. A static counter
 * shared by all instances makes builds wait for each other.
 */
using MapzenGo.Models;
using MapzenGo.Models.Plugins;
using System.Collections;
using UnityEngine;

public class TileTerrainView : MonoBehaviour
{
    #region fields

    public Terrain terrain;
    public Camera maskProjectionCam;
    protected TerrainData terrainData;
    protected Tile mapTile;
    /// <summary>
    /// Shared by all tiles. CreateTerrain waits while it is above zero, so only one tile builds at
    /// a time, and OnDestroy gives the slot back if a build was in progress.
    /// </summary>
    protected static int TerrainWorkers;
    protected bool isBuilding;
    protected MapTerrainPlugin mapTerrainPlug;
    protected Texture2D tileMapTex;

    #endregion

    #region MonoBehavior Messages

    private void Start()
    {
    }

    #endregion

    #region private
    private IEnumerator CreateTerrain()
    {
        while (TerrainWorkers > 0)
        {
            yield return null;
        }

        isBuilding = true;

        mapTerrainPlug.SyncTexture();

        TerrainWorkers++;

        var mapSizeX = Mathf.Abs((float)mapTile.Rect.Width);
        var mapSizeZ = Mathf.Abs((float)mapTile.Rect.Height);

        terrainData.size = new Vector3(mapSizeX, 100f, mapSizeZ);

        terrain.terrainData = terrainData;

        var hW = terrainData.heightmapWidth;
        var hH = terrainData.heightmapHeight;
        var hmap = new float[hW, hH];

        for (var a = 0; a < hW; ++a)
        {
            for (var b = 0; b < hH; ++b)
            {
                var xx = mapTile.Rect.Min.x + (a / (double)(hW - 1)) * mapTile.Rect.Size.x;
                var zz = mapTile.Rect.Min.y + (b / (double)(hH - 1)) * mapTile.Rect.Size.y;

                // The row is flipped, so b = 0 lands in the last row; a runs across the rect width
                // and reaches the far edge at hW-1.
                hmap[hH - 1 - b, a] = BaseMapHeight(xx, zz);
            }
        }

        yield return null;

        terrainData.SetHeights(0, 0, hmap);

        var terrainCollider = gameObject.AddComponent<TerrainCollider>();
        terrainCollider.terrainData = terrainData;

        // Shifts the terrain back by half its size, so a 600 by 400 tile sits at (-300, 0, -200).
        gameObject.transform.localPosition = new Vector3(mapSizeX, 0f, mapSizeZ) * -.5f ; // offset so center of tile is 0,0
        TerrainWorkers--;

        isBuilding = false;
    }

    private void OnDestroy()
    {
        if(isBuilding)
        {
            --TerrainWorkers;
        }
        isBuilding = false;
    }

    public void Init(MapTerrainPlugin mapPlug, Tile tile, TerrainData terrainData)
    {
        mapTerrainPlug = mapPlug;
        mapTile = tile;
        this.terrainData = terrainData;
        this.terrain = gameObject.AddComponent<Terrain>();
        this.mapTile.terrain = this.terrain;
        StartCoroutine(CreateTerrain());
    }

    private float BaseMapHeight(double xx, double zz)
    {
        return BaseMapHeightSampled(xx, zz);
    }

    private float BaseMapHeightSampled(double xx, double zz)
    {
        Texture2D heightMap = mapTerrainPlug.terrainMaskTexture;

        double relativeInTileX = (xx - mapTile.Rect.Min.x) - mapTile.Rect.Size.x * 0.5;
        double relativeInTileZ = (zz - mapTile.Rect.Min.y) - mapTile.Rect.Size.y * 0.5;

        // Takes the position relative to the mask camera, then adds orthographicSize and divides
        // by twice it to map the camera view onto 0..1. With size 50, an offset of -50 gives 0 and
        // +50 gives 1.
        Vector3 tileOffsetToCenter = mapTile.transform.position - maskProjectionCam.transform.position + new Vector3((float)relativeInTileX, 0, (float)relativeInTileZ);
        tileOffsetToCenter.x += maskProjectionCam.orthographicSize;
        tileOffsetToCenter.z += maskProjectionCam.orthographicSize;
        tileOffsetToCenter.x /= maskProjectionCam.orthographicSize * 2f;
        tileOffsetToCenter.z /= maskProjectionCam.orthographicSize * 2f;

        float p = BaseMapHeightSinCos(xx, zz);

        if (tileOffsetToCenter.x >= 0f && tileOffsetToCenter.x <= 1f && tileOffsetToCenter.z >= 0f && tileOffsetToCenter.z <= 1f)
        {
            // UVs are flipped on both axes. Blue pulls the height toward building level first,
            // then red pulls it toward road level, so roads win where both are set.
            var sample = heightMap.GetPixelBilinear(1f - tileOffsetToCenter.x, 1f - tileOffsetToCenter.z);
            p = Mathf.Lerp(p, mapTerrainPlug.buildingLevel, sample.b);
            p = Mathf.Lerp(p, mapTerrainPlug.roadsLevel, sample.r);
        }
        return p;

    }

    private float BaseMapHeightSinCos(double xx, double zz)
    {
        return mapTerrainPlug.groundLevel;
    }
    #endregion
}
