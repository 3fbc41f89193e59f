// Stand-in for Infinity Code's OnlineMaps (the debug map view): the library is not available here; a plain stand-in that keeps the shown position.
using UnityEngine;

public class OnlineMaps : MonoBehaviour
{
    public static OnlineMaps instance { get; private set; }

    private double longitude;
    private double latitude;

    // x = longitude, y = latitude.
    public Vector2 position => new Vector2((float)longitude, (float)latitude);

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void SetPosition(double lng, double lat)
    {
        longitude = lng;
        latitude = lat;
    }
}
