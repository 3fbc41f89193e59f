/*
 * Packs a latitude/longitude pair into the {x, y} dictionary the server reads, either plain or
 * wrapped as GSData for a request; the floats passed in are stored as doubles.
 */
using System.Collections.Generic;
using GameSparks.Core;

namespace Talnotor.DataTemplates
{
    // A position sent to the server as {x: latitude, y: longitude}.
    public class LocationData
    {
        private readonly double latitude;
        private readonly double longitude;

        public LocationData(float latitude, float longitude)
        {
            // Widening a float to a double keeps its value exactly, but precision lost before the
            // call is not regained.
            this.latitude = latitude;
            this.longitude = longitude;
        }

        public Dictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                { "x", latitude },
                { "y", longitude }
            };
        }

        public GSData ToGSData()
        {
            return new GSData(ToDictionary());
        }
    }
}
