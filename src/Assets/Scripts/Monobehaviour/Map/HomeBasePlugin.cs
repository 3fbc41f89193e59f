/*
 * Keeps the latest HomeBaseData for each base type and one MapHomeBaseView for each type.
 * PlaceBaseObject stores valid data even when no view can be made yet, then reuses or creates that
 * type's view and moves it. RemoveBaseObject drops both the data and the view. GetHomeBaseData
 * answers from the stored data alone.
 */
using System.Collections.Generic;
using MapzenGo.Helpers;
using Talnotor.DataTemplates;
using UnityEngine;

namespace MapzenGo.Models.Plugins
{
    // Keeps the player's bases, one per type, each shown on the map by a MapHomeBaseView.
    public class HomeBasePlugin : MonoBehaviour
    {
        [SerializeField]
        private MapHomeBaseView basePrefab;

        private static HomeBasePlugin instance;
        private readonly Dictionary<EBaseType, HomeBaseData> bases = new Dictionary<EBaseType, HomeBaseData>();
        private readonly Dictionary<EBaseType, MapHomeBaseView> views = new Dictionary<EBaseType, MapHomeBaseView>();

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
            // A type never placed, or since removed, gives null.
            return bases.TryGetValue(type, out data) ? data : null;
        }

        public void PlaceBaseObject(HomeBaseData data)
        {
            // Data without a basePosition (IsValid false) is ignored, so any earlier base of that
            // type is kept.
            if (data == null || !data.IsValid)
            {
                return;
            }

            // The data is stored before the prefab check, so GetHomeBaseData returns the base even
            // when no view is made.
            bases[data.Type] = data;

            if (basePrefab == null || TileManager.Instance == null)
            {
                return;
            }

            MapHomeBaseView view;
            // A view destroyed elsewhere compares equal to null, so it is replaced instead of
            // reused.
            if (!views.TryGetValue(data.Type, out view) || view == null)
            {
                view = Instantiate(basePrefab, transform);
                views[data.Type] = view;
            }

            view.transform.position = GM.LocationToWorldPosition(data.Position);
            view.SetInteractiveRadius(data.Radius);
        }

        public void RemoveBaseObject(EBaseType type)
        {
            bases.Remove(type);

            MapHomeBaseView view;
            if (views.TryGetValue(type, out view))
            {
                // The entry is removed even when its view is already destroyed.
                views.Remove(type);
                if (view != null)
                {
                    Destroy(view.gameObject);
                }
            }
        }
    }
}
