// Stand-in for Unity's Terrain and TerrainData: nothing is drawn; the data keeps its heights.
namespace UnityEngine
{
    public class TerrainData : Object
    {
        private float[,] heights = new float[33, 33];

        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public int heightmapWidth => heights.GetLength(1);
        public int heightmapHeight => heights.GetLength(0);

        /// <summary>
        /// Values past the edge are silently dropped here; Unity's SetHeights throws on
        /// out-of-bounds data.
        /// </summary>
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0) && y + yBase < heightmapHeight; y++)
            {
                for (int x = 0; x < values.GetLength(1) && x + xBase < heightmapWidth; x++)
                {
                    heights[y + yBase, x + xBase] = Mathf.Clamp01(values[y, x]);
                }
            }
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }
}
