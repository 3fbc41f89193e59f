// Stand-in for MapzenGo's MapzenGo.Helpers.GM (spherical-Mercator maths) with the project's additions: the library is not available here.
using System;
using MapzenGo.Helpers.VectorD;
using MapzenGo.Models;
using UnityEngine;

namespace MapzenGo.Helpers
{
    public static class GM
    {
        private const int TileSize = 256;
        private const double EarthRadius = 6378137;
        private const double OriginShift = Math.PI * EarthRadius;
        private const double InitialResolution = 2 * Math.PI * EarthRadius / TileSize;
        private const double MeanEarthRadius = 6371008.8;

        // (lat, lon) in degrees to Mercator metres (x east, y north).
        public static Vector2d LatLonToMeters(double lat, double lon)
        {
            double x = lon * OriginShift / 180;
            double y = Math.Log(Math.Tan((90 + lat) * Math.PI / 360)) / (Math.PI / 180);
            return new Vector2d(x, y * OriginShift / 180);
        }

        // Mercator metres to degrees, returned as x = lon, y = lat.
        public static Vector2d MetersToLatLon(Vector2d m)
        {
            double lon = m.x / OriginShift * 180;
            double lat = m.y / OriginShift * 180;
            lat = 180 / Math.PI * (2 * Math.Atan(Math.Exp(lat * Math.PI / 180)) - Math.PI / 2);
            return new Vector2d(lon, lat);
        }

        // TMS tile (y counted from the south) that holds the point.
        public static Vector2d MetersToTile(Vector2d m, int zoom)
        {
            double res = Resolution(zoom);
            double px = (m.x + OriginShift) / res;
            double py = (m.y + OriginShift) / res;
            return new Vector2d(Math.Ceiling(px / TileSize) - 1, Math.Ceiling(py / TileSize) - 1);
        }

        public static RectD TileBounds(Vector2d tile, int zoom)
        {
            double size = TileSize * Resolution(zoom);
            Vector2d min = new Vector2d(tile.x * size - OriginShift, tile.y * size - OriginShift);
            return new RectD(min, new Vector2d(size, size));
        }

        // Great-circle distance in metres between two (lat, lon) points (haversine).
        public static double GetDistance(Vector2d a, Vector2d b)
        {
            double dLat = (b.x - a.x) * Math.PI / 180;
            double dLon = (b.y - a.y) * Math.PI / 180;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(a.x * Math.PI / 180) * Math.Cos(b.x * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * MeanEarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        // (lat, lon) to the world position on the map, relative to the centre tile.
        public static Vector3 LocationToWorldPosition(Vector2d latLon)
        {
            return (LatLonToMeters(latLon.x, latLon.y) - TileManager.Instance.CenterInMercator).ToVector3xz();
        }

        private static double Resolution(int zoom)
        {
            return InitialResolution / Math.Pow(2, zoom);
        }
    }
}
