using Talnotor.DataTemplates;
using UnityEngine;

namespace MapzenGo.Models.Plugins
{
    // Places the nomad market on the map; a later job builds the market view.
    public class NomadMarketPlugin : MonoBehaviour
    {
        private static NomadMarketPlugin instance;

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
            Debug.Log("[NomadMarketPlugin::UpdateNomadMarket] radius: " + (info == null ? 0 : info.Radius));
        }
    }
}
