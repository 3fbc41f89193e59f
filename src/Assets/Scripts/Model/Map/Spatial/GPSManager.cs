/*
 * Gives scene-wide access to the player's location. CurrentLocation reads the location from
 * ConnectionServicesManager, and PlayerAvatar uses it with x as latitude and y as longitude.
 * Setting it changes the location only in cheat mode; otherwise the assignment is ignored.
 */
using UnityEngine;

/// <summary>
/// GPSManager.
/// </summary>
public class GPSManager : MonoBehaviour
{
    static GPSManager instance;
    public static GPSManager Instance
    {
        get { return instance; }
        private set { instance = value; }
    }

    /// <summary>
    /// Property CurrentLocation.
    /// </summary>
    public Vector2 CurrentLocation
    {
        get { return ConnectionServicesManager.Instance.CurrentLocation; }
        set
        {
            // Outside cheat mode the new value is discarded, so the location can only be
            // overridden while cheating is on.
            if (Cheat.Instance.IsCheatMode)
            {
                ConnectionServicesManager.Instance.CurrentLocation = value;
            }
        }
    }

    //----------------------------------------------------------------------------------------

    // Unity callback.
    void Awake()
    {
        // The first manager to wake keeps the static reference; any later instance leaves it
        // unchanged.
        if (instance == null)
        {
            instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    #region Methods

    void OpenSystemSettings()
    {
    }

    #endregion
}
