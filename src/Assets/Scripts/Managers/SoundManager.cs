/*
 * Plays UI and map sounds from the AudioSettings asset through two AudioSources, one for effects
 * and one for music, and keeps their volumes in step with GameData. Instance returns the copy
 * registered in Awake, or creates an empty one that survives scene loads; any second copy destroys
 * itself. Start applies the current Sfx and Music values once and then subscribes to later
 * changes; OnDestroy unsubscribes.
 */
using UnityEngine;

// Plays the game's sounds: the clips of the sounds asset on the effects and music sources,
// at the volumes that the options keep in GameData (Sfx, Music).
public class SoundManager : MonoBehaviour
{
    [SerializeField]
    private AudioSettings settings;
    [SerializeField]
    private AudioSource sfxSource;
    [SerializeField]
    private AudioSource musicSource;

    private static SoundManager instance;

    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                // A manager created here has no asset or sources assigned, so its Play calls
                // return without sound.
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
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            // A second manager removes itself, so the first one's serialized asset and sources
            // stay in use.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        if (GameData.Instance != null)
        {
            OnAudioSettingsChanged(AudioSettings.EAudioType.Sfx, GameData.Instance.Sfx);
            OnAudioSettingsChanged(AudioSettings.EAudioType.Music, GameData.Instance.Music);
            GameData.Instance.AddOnAudioSettingsChangedListener(OnAudioSettingsChanged);
        }
    }

    void OnDestroy()
    {
        if (GameData.Instance != null)
        {
            GameData.Instance.RemoveOnAudioSettingsChangedListener(OnAudioSettingsChanged);
        }
    }

    public void PlayUiAudio(AudioSettings.EAudioUIType type = AudioSettings.EAudioUIType.Click, float volume = 1f, float pitch = 1f, bool loop = false)
    {
        Play(sfxSource, settings != null ? settings.GetClip(type) : null, volume, pitch, loop);
    }

    public void PlayMapAudio(AudioSettings.EAudioType audioType, AudioSettings.EAudioMapType mapAudioType)
    {
        bool music = audioType == AudioSettings.EAudioType.Music;
        // Music map sounds loop on the music source and replace whatever it was playing; effect
        // sounds play once over anything already sounding.
        Play(music ? musicSource : sfxSource, settings != null ? settings.GetClip(mapAudioType) : null, 1f, 1f, music);
    }

    private void Play(AudioSource source, AudioClip clip, float volume, float pitch, bool loop)
    {
        if (source == null || clip == null)
        {
            return;
        }

        // Pitch is set on the shared source and stays in effect for later sounds until it is
        // changed.
        source.pitch = pitch;
        if (loop)
        {
            source.clip = clip;
            source.loop = true;
            source.Play();
        }
        else
        {
            // Here volume scales the source's own volume, which the Sfx option sets.
            source.PlayOneShot(clip, volume);
        }
    }

    private void OnAudioSettingsChanged(AudioSettings.EAudioType type, float value)
    {
        AudioSource source = type == AudioSettings.EAudioType.Music ? musicSource : sfxSource;
        if (source != null)
        {
            // The option value is written as it is; AudioSource keeps volume within 0 to 1.
            source.volume = value;
        }
    }
}
