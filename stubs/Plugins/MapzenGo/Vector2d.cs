// Stand-in for MapzenGo's UnityEngine.Vector2d (a double-precision 2D vector): the library is not available here.
namespace UnityEngine
{
    public struct Vector2d
    {
        public double x;
        public double y;

        public Vector2d(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2d operator +(Vector2d a, Vector2d b) => new Vector2d(a.x + b.x, a.y + b.y);
        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.x - b.x, a.y - b.y);
        public static implicit operator Vector2d(Vector2 v) => new Vector2d(v.x, v.y);

        public Vector2 ToVector2() => new Vector2((float)x, (float)y);
        public Vector3 ToVector3xz() => new Vector3((float)x, 0f, (float)y);
        public override string ToString() => $"({x}, {y})";
    }
}
