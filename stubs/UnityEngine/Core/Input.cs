// Stand-in for Unity's Input: the location service at the position the host sets, an idle compass, the touches the host sets for one frame.
namespace UnityEngine
{
    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
    }

    public struct Touch
    {
        public TouchPhase phase { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
    }

    public sealed class LocationService
    {
        internal const float DefaultLatitude = 51.5013f, DefaultLongitude = 31.28466f;
        internal bool enabledByUser = true;
        internal LocationInfo device = new LocationInfo { latitude = DefaultLatitude, longitude = DefaultLongitude };
        LocationInfo last;

        public bool isEnabledByUser { get { return enabledByUser; } }
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData { get { return status == LocationServiceStatus.Running ? device : last; } }

        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
        {
            // The accuracy and distance arguments are ignored here.
            if (status != LocationServiceStatus.Running)
                status = enabledByUser ? LocationServiceStatus.Initializing : LocationServiceStatus.Failed;
        }

        public void Stop()
        {
            last = lastData;
            status = LocationServiceStatus.Stopped;
        }

        internal void Tick()
        {
            if (status == LocationServiceStatus.Initializing || status == LocationServiceStatus.Running)
                status = enabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
            if (status == LocationServiceStatus.Running)
                last = device;
        }

        internal void Reset()
        {
            enabledByUser = true;
            device = new LocationInfo { latitude = DefaultLatitude, longitude = DefaultLongitude };
            last = new LocationInfo();
            status = LocationServiceStatus.Stopped;
        }
    }

    public sealed class Compass
    {
        public bool enabled { get; set; }
        /// <summary>
        /// Always 0 here, whereas Unity reports the device's heading relative to true north.
        /// </summary>
        public float trueHeading { get { return 0f; } }
    }

    public static class Input
    {
        public static LocationService location { get; } = new LocationService();
        public static Compass compass { get; } = new Compass();
        public static bool compensateSensors { get; set; }
        internal static Touch[] now = new Touch[0];
        public static int touchCount { get { return now.Length; } }
        public static Touch[] touches { get { return now; } }
        /// <summary>
        /// Always zero here; Unity returns the current mouse position in screen pixels.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }
    }
}
