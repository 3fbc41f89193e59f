// Stand-in for PathologicalGames' SpawnPool (spawns and despawns reusable instances of prefabs): the library is not available here.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        // The name in PoolManager.Pools; the GameObject's name when empty. Read once, on Awake.
        public string poolName = "";

        private string registeredName;
        private readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();
        private readonly HashSet<Transform> spawned = new HashSet<Transform>();
        private readonly List<Transform> despawned = new List<Transform>();

        private void Awake()
        {
            registeredName = string.IsNullOrEmpty(poolName) ? gameObject.name : poolName;
            PoolManager.Pools.Add(registeredName, this);
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(registeredName, this);
        }

        public Transform Spawn(GameObject prefab)
        {
            return Spawn(prefab, transform);
        }

        public Transform Spawn(GameObject prefab, Transform parent)
        {
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + registeredName + ": prefab is null");
                return null;
            }
            despawned.RemoveAll(t => t == null);
            Transform instance = despawned.Find(t => prefabOf[t] == prefab);
            if (instance != null)
            {
                despawned.Remove(instance);
                instance.SetParent(parent, false);
            }
            else
            {
                instance = Instantiate(prefab, parent).transform;
                prefabOf[instance] = prefab;
            }
            spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            Despawn(instance, transform);
        }

        public void Despawn(Transform instance, Transform parent)
        {
            if (instance == null || !spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + registeredName + ": " + (instance == null ? "null" : instance.name) + " is not spawned by this pool");
                return;
            }
            instance.gameObject.SetActive(false);
            instance.SetParent(parent, false);
            despawned.Add(instance);
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && spawned.Contains(instance);
        }
    }
}
