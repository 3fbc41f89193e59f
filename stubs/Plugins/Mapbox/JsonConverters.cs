// Stand-in for Mapbox's Mapbox.Utils.JsonConverters namespace (only imported by the game): the SDK is not available here.
namespace Mapbox.Utils.JsonConverters
{
    internal static class JsonConvertersNamespace
    {
    }
}
