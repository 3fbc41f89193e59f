/*
 * Creates, moves or removes a single market view on the map from a NomadMarketInfo. Each
 * UpdateNomadMarket call decides again from the current server time. An open market gets a view
 * placed at its location with its radius; any other case destroys the existing view.
 */
using MapzenGo.Helpers;
using Talnotor.DataTemplates;
using UnityEngine;

namespace MapzenGo.Models.Plugins
{
    // Shows the nomad market on the map at its place, while its time (server time, ms) lasts.
    public class NomadMarketPlugin : MonoBehaviour
    {
        [SerializeField]
        private MapNomadMarketView marketPrefab;

        private static NomadMarketPlugin instance;
        private MapNomadMarketView view;

        public static NomadMarketPlugin Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("NomadMarketPlugin").AddComponent<NomadMarketPlugin>();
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

        public void UpdateNomadMarket(NomadMarketInfo info)
        {
            // Server time is converted to milliseconds since 1970 to compare with DateBegin and
            // DateEnd; the window includes its start and excludes its end.
            long now = (long)(GameSparksManager.ServerTime - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
            bool open = info != null && info.Location != null && info.Location.Length >= 2
                && info.DateBegin <= now && now < info.DateEnd;

            // A missing prefab or tile manager also removes the view, even while the market is
            // open.
            if (!open || marketPrefab == null || TileManager.Instance == null)
            {
                if (view != null)
                {
                    Destroy(view.gameObject);
                }
                return;
            }

            // A destroyed view compares equal to null, so the next open update creates a new one.
            if (view == null)
            {
                view = Instantiate(marketPrefab, transform);
            }

            // Location[0] is taken as latitude and Location[1] as longitude.
            view.transform.position = GM.LocationToWorldPosition(new Vector2d(info.Location[0], info.Location[1]));
            view.SetInteractiveRadius(info.Radius);
        }
    }
}
