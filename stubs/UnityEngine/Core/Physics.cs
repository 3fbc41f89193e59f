// Stand-in for Unity's colliders: sphere colliders that overlap raise OnTriggerEnter/OnTriggerExit each frame; others only hold their data.
using System;

namespace UnityEngine
{
    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal bool Overlaps(SphereCollider other)
        {
            return Vector3.Distance(World(out float r1), other.World(out float r2)) <= r1 + r2;
        }

        Vector3 World(out float r)
        {
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return transform.position;
        }
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }
    }
}
