// Stand-in for MapzenGo's vector extension methods (MapzenGo.Helpers): the library is not available here.
using UnityEngine;

namespace MapzenGo.Helpers
{
    public static class VectorExtensions
    {
        public static Vector3 ToVector3xz(this Vector2 v) => new Vector3(v.x, 0f, v.y);
    }
}
