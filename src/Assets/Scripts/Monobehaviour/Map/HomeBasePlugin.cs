using System.Collections.Generic;
using Talnotor.DataTemplates;
using UnityEngine;

namespace MapzenGo.Models.Plugins
{
    // Keeps the player's bases, one per type. A later job shows them on the map.
    public class HomeBasePlugin : MonoBehaviour
    {
        private static HomeBasePlugin instance;
        private readonly Dictionary<EBaseType, HomeBaseData> bases = new Dictionary<EBaseType, HomeBaseData>();

        public static HomeBasePlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("HomeBasePlugin").AddComponent<HomeBasePlugin>();
                }
                return instance;
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        public HomeBaseData GetHomeBaseData(EBaseType type)
        {
            HomeBaseData data;
            return bases.TryGetValue(type, out data) ? data : null;
        }

        public void PlaceBaseObject(HomeBaseData data)
        {
            if (data != null)
            {
                bases[data.Type] = data;
            }
        }

        public void RemoveBaseObject(EBaseType type)
        {
            bases.Remove(type);
        }
    }
}
