/*
 * A base behaviour for in-game screens. Show activates the object, moves it to the last sibling so
 * it draws above its siblings, then calls AfterShow. Hide deactivates it.
 */
using UnityEngine;

public class IngameScreen : MonoBehaviour, IUIScreen
{
    protected virtual void Awake()
    {
    }

    public virtual void Init()
    {
    }

    public virtual void InitAfterBack()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        gameObject.transform.SetAsLastSibling();
        AfterShow();
    }

    public virtual void AfterShow()
    {
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
        // The resources panel is lowered only when this is ScreensManager's top screen; the null
        // check covers the case where the manager is gone.
        if (ScreensManager.Instance != null && ReferenceEquals(ScreensManager.Instance.TopScreen, this))
        {
            ScreensManager.Instance.ResourcesPanelUp(false);
        }
    }

    public virtual void ManualHide()
    {
        Hide();
    }

    public virtual void GoBack()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.BackBtn);
        ScreensManager.GoBack();
    }

    public void GoBackAll()
    {
        ScreensManager.HideAllScreens();
    }

    public bool isVisible()
    {
        return gameObject.activeSelf;
    }
}
