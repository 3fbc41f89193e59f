using System;
using UnityEngine;
using System.Collections;

public class ConnectionServicesManager : MonoBehaviour
{
    private Action<LocationServiceStatus> onGPSStatusChange;
    private Action onGPSIsNotEnabledByUser;

    private LocationServiceStatus currentGPGServiceStatus;

    [SerializeField]
    private Vector2 currentLocation = new Vector2(51.5013f, 31.28466f);

    /*
     * HIGH Accuracy (10-20 meters) sets GPS as active sensor 
     * and disables GPS service after acquiring position
     * NOTE: Try to keep desiredAccuracyInMeters = 1..30, because value = 0
     * will disable GPS service and enable with more battery consumption WiFi + GPS and those locations
     * will be much more accurate.
    */
    [SerializeField]
    private float desiredAccuracyInMeters = 1;
    /*
     * updateDistanceInMeters - how far smartphone
     * must move to get new GPS updates.
     * NOTE: Minimum move to to get updates - 12m - 14m
     * NOTE: If value = 0, smartphone will try to
     * notify a user about every change.
    */
    [SerializeField]
    private float updateDistanceInMeters = 1;

    private static ConnectionServicesManager instance;

    public Vector2 CurrentLocation
    {
        get
        {
            return currentLocation;
        }
        set
        {
            // Writes are ignored outside cheat mode, where Update overwrites the location from GPS
            // every frame anyway.
            if (Cheat.Instance.IsCheatMode)
                currentLocation = value;
        }
    }

    public static ConnectionServicesManager Instance
    {
        get { return instance; }
        private set { instance = value; }
    }

    public LocationServiceStatus CurrentGPGServiceStatus
    {
        get { return currentGPGServiceStatus; }
    }

    public Action<LocationServiceStatus> OnGPSStatusChange
    {
        set { onGPSStatusChange = value; }
    }

    public Action OnGPSIsNotEnabledByUser
    {
        set { onGPSIsNotEnabledByUser = value; }
    }

    void Awake()
    {
        if (instance == null)
        {
            // Only the first instance becomes the singleton and survives scene loads.
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        Input.compensateSensors = true;
        Input.compass.enabled = true;

        if (!Cheat.Instance.IsCheatMode)
            StartGPS();
    }

    void Update()
    {
        if (!Cheat.Instance.IsCheatMode)
        {
            if (Input.location.status == LocationServiceStatus.Running)
                currentLocation = new Vector2(Input.location.lastData.latitude, Input.location.lastData.longitude);

            // The cached status starts at the enum default, Stopped, so listeners hear nothing
            // until the service leaves Stopped. After that each distinct status is reported once.
            if (Input.location.status != currentGPGServiceStatus)
                GPSStatusChanged(Input.location.status);
        }
    }

    private void OpenSystemSettings()
    {
    }


    public void CheckStatus()
    {
        if (!Input.location.isEnabledByUser)
        {
            if (onGPSIsNotEnabledByUser != null)
                onGPSIsNotEnabledByUser();
        }
        else
        {
            // Reports the status cached by Update, not a fresh read of the service.
            if (onGPSStatusChange != null)
                onGPSStatusChange(currentGPGServiceStatus);
        }
    }

    public void StartGPS()
    {
        // Started by name, so the coroutine method must keep this exact name.
        StartCoroutine("StartGPSCoroutine");
    }

    public void StopGPS()
    {
        Debug.Log("GPS try stop!");
        Input.location.Stop();
    }

    public float GetDirection()
    {
        return Input.compass.trueHeading;
    }
    /// <summary>
    /// return:
    /// Stopped = 0,
    /// Initializing = 1
    /// Running = 2,
    /// Failed = 3,
    /// </summary>
    public LocationServiceStatus GetGPSState()
    {
        return Input.location.status;
    }

    IEnumerator StartGPSCoroutine()
    {
        Debug.Log("[ConnectionServicesManager] Try GPS start!");

        // First, check if user has location service enabled
        if (!Input.location.isEnabledByUser)
        {
            Debug.Log("[ConnectionServicesManager] isEnabledByUser=false");
            if (onGPSIsNotEnabledByUser != null)
                onGPSIsNotEnabledByUser();
            yield break;
        }

        // Start service before querying location
        Input.location.Start(desiredAccuracyInMeters, updateDistanceInMeters);

        // Wait until service initializes
        while (Input.location.status == LocationServiceStatus.Initializing)
        {
            Debug.Log("[ConnectionServicesManager] Initializing");
            yield return null;
        }

        // No callback here: Update notices the Failed status on a later frame and reports it.
        if (Input.location.status == LocationServiceStatus.Failed)
        {
            Debug.Log("[ConnectionServicesManager] GPS start failed");
            yield break;
        }

        Debug.Log("[ConnectionServicesManager] GPS started");
        OnGPSStarted();
    }

    private void OnGPSStarted()
    {
        // Seeds the location right away instead of waiting for the next Update.
        currentLocation.x = Input.location.lastData.latitude;
        currentLocation.y = Input.location.lastData.longitude;
    }

    private void GPSStatusChanged(LocationServiceStatus newStatus)
    {
        currentGPGServiceStatus = newStatus;
        if (onGPSStatusChange != null)
            onGPSStatusChange(currentGPGServiceStatus);
    }


}
