/*
 * A base UI panel. Show activates the object and moves it to the last sibling so it draws above
 * its siblings, Hide deactivates it, and the init and drag handlers are empty hooks for
 * subclasses.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class IngamePanel : MonoBehaviour, IUIPanel, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public virtual void Init()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        gameObject.transform.SetAsLastSibling();
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
    }
}
