// Stand-in for PathologicalGames' PoolManager (the registry of spawn pools by name): the library is not available here.
using System.Collections.Generic;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly PoolDictionary Pools = new PoolDictionary();
    }

    public class PoolDictionary
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                if (!pools.TryGetValue(poolName, out SpawnPool pool))
                {
                    throw new KeyNotFoundException("No SpawnPool named '" + poolName + "'");
                }
                return pool;
            }
        }

        public bool ContainsKey(string poolName) => pools.ContainsKey(poolName);

        public bool TryGetValue(string poolName, out SpawnPool pool) => pools.TryGetValue(poolName, out pool);

        internal void Add(string poolName, SpawnPool pool) => pools[poolName] = pool;

        internal void Remove(string poolName, SpawnPool pool)
        {
            if (pools.TryGetValue(poolName, out SpawnPool current) && ReferenceEquals(current, pool))
            {
                pools.Remove(poolName);
            }
        }
    }
}
