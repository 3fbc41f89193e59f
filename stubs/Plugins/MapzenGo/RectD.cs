// Stand-in for MapzenGo's MapzenGo.Helpers.VectorD.RectD (a rectangle in Mercator metres): the library is not available here.
using UnityEngine;

namespace MapzenGo.Helpers.VectorD
{
    public struct RectD
    {
        public RectD(Vector2d min, Vector2d size)
        {
            Min = min;
            Size = size;
        }

        public Vector2d Min { get; }
        public Vector2d Size { get; }
        public double Width => Size.x;
        public double Height => Size.y;
        public Vector2d Center => new Vector2d(Min.x + Size.x / 2, Min.y + Size.y / 2);
    }
}
