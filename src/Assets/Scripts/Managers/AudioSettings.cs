/*
 * Holds the sound asset's UI clips and map clips as serialized lists, and looks a clip up by its
 * enum kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Global, so that the game's AudioSettings wins over UnityEngine.AudioSettings.
// The sounds asset: a clip for each UI and map sound.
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

    [Serializable]
    public class UiClip
    {
        public EAudioUIType type;
        public AudioClip clip;
    }

    [Serializable]
    public class MapClip
    {
        public EAudioMapType type;
        public AudioClip clip;
    }

    [SerializeField]
    private List<UiClip> uiClips = new List<UiClip>();
    [SerializeField]
    private List<MapClip> mapClips = new List<MapClip>();

    public AudioClip GetClip(EAudioUIType type)
    {
        // Find returns the first entry of that kind, so a later duplicate is ignored. A missing
        // entry, or one with no clip, gives null, and SoundManager's Play then plays nothing.
        UiClip found = uiClips.Find(x => x.type == type);
        return found != null ? found.clip : null;
    }

    public AudioClip GetClip(EAudioMapType type)
    {
        MapClip found = mapClips.Find(x => x.type == type);
        return found != null ? found.clip : null;
    }
}
