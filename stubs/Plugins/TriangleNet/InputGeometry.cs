// Stand-in for Triangle.NET's TriangleNet.Geometry input (points and segments of a planar straight-line graph): the library is not available here.
using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    public class Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public class InputGeometry
    {
        private readonly List<Point> points = new List<Point>();
        private readonly List<(int, int)> segments = new List<(int, int)>();

        public int Count => points.Count;

        public IEnumerable<Point> Points => points;

        public void AddPoint(double x, double y)
        {
            points.Add(new Point(x, y));
        }

        public void AddSegment(int p0, int p1)
        {
            segments.Add((p0, p1));
        }
    }
}
