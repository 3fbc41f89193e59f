/*
 * Base for specialization options: turning the item on or off shows or hides its highlight objects
 * and plays a click sound in both cases.
 */
using UnityEngine;

public class SpecializationItem : MonoBehaviour
{
    [SerializeField]
    protected GameObject blurSelected;

    [SerializeField]
    protected GameObject arrowSelected;

    [SerializeField]
    protected string description;

    public virtual void OnItemSelected(bool value)
    {
        this.blurSelected.SetActive(value);
        this.arrowSelected.SetActive(value);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
    }
}
