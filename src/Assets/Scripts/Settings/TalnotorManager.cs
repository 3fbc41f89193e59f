using UnityEngine;

// Holds the game's settings asset for the whole run.
public class TalnotorManager : MonoBehaviour
{
    [SerializeField]
    private Settings ingameSettings;

    public static TalnotorManager Instance { get; private set; }

    public Settings IngameSettings { get { return ingameSettings; } }

    // The device may not dim the screen while a battle runs.
    public static bool IsScreenDimLocked { get; private set; }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public static void LockScreenDim()
    {
        IsScreenDimLocked = true;
    }

    public static void UnlockScreenDim()
    {
        IsScreenDimLocked = false;
    }
}
