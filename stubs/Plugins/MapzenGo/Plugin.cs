// Stand-in for MapzenGo's MapzenGo.Models.Plugins.Plugin (a tile plugin base): the library is not available here.
using UnityEngine;

namespace MapzenGo.Models.Plugins
{
    public class Plugin : MonoBehaviour
    {
        public virtual void Create(Tile tile)
        {
        }
    }
}
