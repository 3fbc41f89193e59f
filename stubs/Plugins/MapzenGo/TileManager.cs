// Stand-in for MapzenGo's MapzenGo.Models.TileManager (lays out the tiles around a position): the library is not available here.
using System.Collections.Generic;
using MapzenGo.Helpers;
using MapzenGo.Models.Plugins;
using UnityEngine;

namespace MapzenGo.Models
{
    public class TileManager : MonoBehaviour
    {
        public static TileManager Instance { get; private set; }

        public int Zoom = 16;
        public int Range = 1;

        private readonly List<Tile> tiles = new List<Tile>();

        public Vector2d CenterInMercator { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        // latLon: x = latitude, y = longitude.
        public void Init(Vector2 latLon)
        {
            Vector2d centerTms = GM.MetersToTile(GM.LatLonToMeters(latLon.x, latLon.y), Zoom);
            CenterInMercator = GM.TileBounds(centerTms, Zoom).Center;
            for (int i = tiles.Count - 1; i >= 0; i--)
            {
                if (tiles[i] == null || System.Math.Abs(tiles[i].TileTms.x - centerTms.x) > Range || System.Math.Abs(tiles[i].TileTms.y - centerTms.y) > Range)
                {
                    RemoveTile(i);
                }
            }
            foreach (Tile tile in tiles)
            {
                tile.transform.position = (tile.Rect.Center - CenterInMercator).ToVector3xz();
            }
            Plugin[] plugins = GetComponentsInChildren<Plugin>();
            for (int dy = -Range; dy <= Range; dy++)
            {
                for (int dx = -Range; dx <= Range; dx++)
                {
                    Vector2d tms = new Vector2d(centerTms.x + dx, centerTms.y + dy);
                    if (tiles.Exists(t => t.TileTms.x == tms.x && t.TileTms.y == tms.y))
                    {
                        continue;
                    }
                    GameObject go = new GameObject("tile " + tms.x + "-" + tms.y);
                    go.transform.SetParent(transform, false);
                    Tile tile = go.AddComponent<Tile>();
                    tile.TileTms = tms;
                    tile.Rect = GM.TileBounds(tms, Zoom);
                    go.transform.position = (tile.Rect.Center - CenterInMercator).ToVector3xz();
                    tiles.Add(tile);
                    foreach (Plugin plugin in plugins)
                    {
                        plugin.Create(tile);
                    }
                }
            }
        }

        public void Reinit(Vector2 latLon)
        {
            for (int i = tiles.Count - 1; i >= 0; i--)
            {
                RemoveTile(i);
            }
            Init(latLon);
        }

        private void RemoveTile(int index)
        {
            if (tiles[index] != null)
            {
                Destroy(tiles[index].gameObject);
            }
            tiles.RemoveAt(index);
        }
    }
}
