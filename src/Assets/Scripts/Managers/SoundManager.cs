using UnityEngine;

// Plays the game's sounds. There is no audio here, so the calls are kept and play nothing.
public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;

    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("SoundManager").AddComponent<SoundManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void PlayUiAudio(AudioSettings.EAudioUIType type = AudioSettings.EAudioUIType.Click, float volume = 1f, float pitch = 1f, bool loop = false)
    {
    }

    public void PlayMapAudio(AudioSettings.EAudioType audioType, AudioSettings.EAudioMapType mapAudioType)
    {
    }
}
