/*
 * Relays pointer clicks on this object to one callback set through the write-only OnClickEvent; if
 * no callback is set, a click does nothing.
 */
using System;
using UnityEngine.EventSystems;

public class ClickCatcher : UnityEngine.MonoBehaviour, IPointerClickHandler
{
    System.Action onclickEvent;

    public System.Action OnClickEvent
    {
        set => onclickEvent = value;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onclickEvent?.Invoke();
    }
}
