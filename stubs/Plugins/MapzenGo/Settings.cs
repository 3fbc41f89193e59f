// Stand-in for MapzenGo's MapzenGo.Models.Settings namespace (only imported by the game): the library is not available here.
namespace MapzenGo.Models.Settings
{
    internal static class SettingsNamespace
    {
    }
}
