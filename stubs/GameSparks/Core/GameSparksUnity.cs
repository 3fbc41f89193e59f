// Replacement for the GameSparks SDK's GameSparksUnity and GameSparksSettings: starting the SDK connects to the server stand-in.
using UnityEngine;

public class GameSparksSettings : ScriptableObject
{
}

public class GameSparksUnity : MonoBehaviour
{
    public GameSparksSettings settings;

    void Start()
    {
        GameSparksHost.Server.Connect();
    }
}
