// Stand-in for MapzenGo's MapzenGo.Models.Tile (one map tile), with the project's terrain field: the library is not available here.
using MapzenGo.Helpers.VectorD;
using UnityEngine;

namespace MapzenGo.Models
{
    public class Tile : MonoBehaviour
    {
        public RectD Rect;
        public Vector2d TileTms;
        public Terrain terrain;
    }
}
