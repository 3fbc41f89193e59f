using UnityEngine;

// Global, so that the game's AudioSettings wins over UnityEngine.AudioSettings.
public class AudioSettings : ScriptableObject
{
    public enum EAudioType
    {
        Sfx,
        Music
    }

    public enum EAudioUIType
    {
        Click,
        BackBtn,
        PopupShow,
        PopupHide
    }

    public enum EAudioMapType
    {
        ItemPick
    }
}
