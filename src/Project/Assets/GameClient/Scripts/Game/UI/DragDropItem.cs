/*
 * Lets a list item be dragged out as a floating copy, while mostly vertical swipes go to the
 * parent scroll rect instead. The press position stored in OnPointerDown decides, at drag start,
 * which of the two a gesture is. For a scroll gesture, the drag and end handlers keep forwarding
 * to the scroll rect. An item drag spawns a copy from dragItemPrefab on top of the canvas and
 * moves it with the pointer. The copy is destroyed on drag end, or when a slot reports a
 * successful drop.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragDropItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
{
    //
    //- EDITOR
    public GameObject dragItemPrefab;

    private ScrollRect      parentScrollRect;

    private IDragDropItem   selfDragItem;
    private GameObject      draggedItemObj;

    private Vector2         pointerDownPos;
    private bool            isItemDrag = true;

    // Use this for initialization
    void Start()
    {
        selfDragItem = GetComponent<IDragDropItem>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetParentScrollRect(ScrollRect scrollRect)
    {
        parentScrollRect = scrollRect;
    }

    // false while the drag is passed on to the parent scroll rect
    public bool IsItemDrag
    {
        // With no scroll rect, every drag counts as an item drag, even when the direction test set
        // the flag false.
        get { return parentScrollRect == null || isItemDrag; }
    }

    #region DragDrop

    public void OnBeginDrag(PointerEventData eventData)
    {
        isItemDrag = true;

        Vector2 diff = eventData.position - pointerDownPos;

        // Ties go to scrolling: a press at (100, 100) and a drag start at (103, 110) give |10| ≥
        // |3|, so the list scrolls.
        if (Mathf.Abs(diff.y) >= Mathf.Abs(diff.x))
            isItemDrag = false;

        if (parentScrollRect != null && !isItemDrag)
        {
            parentScrollRect.OnBeginDrag(eventData);
            return;
        }

        if (!selfDragItem.IsCanDrag())
            return;

        // instantiate and copy item
        draggedItemObj = GameObject.Instantiate(dragItemPrefab);
        IDragDropItem draggedItemData = draggedItemObj.GetComponent<IDragDropItem>();
        draggedItemData.UpdateByData(selfDragItem.GetData());
        draggedItemData.DisableInteract();

        //
        // setup up
        Canvas parentCanvas = GetComponentInParent<Canvas>();
        if (parentCanvas != null)
        {
			// Moved to the canvas keeping its world position, and placed last so it draws above
			// the list.
			draggedItemObj.transform.SetParent(parentCanvas.transform, true);
            draggedItemObj.transform.SetAsLastSibling();
            RectTransform draggedItemRect = draggedItemObj.GetComponent<RectTransform>();
            if (draggedItemRect != null)
            {
	            draggedItemRect.sizeDelta = draggedItemData.GetSize();
                draggedItemRect.localScale = Vector2.one;
	
	            draggedItemRect.anchorMin = new Vector2(0.5f, 0.5f);
	            draggedItemRect.anchorMax = new Vector2(0.5f, 0.5f);

	            draggedItemRect.localPosition = transform.localPosition;
            }
        }
    }

    public void OnDrag(PointerEventData data)
    {
        if (parentScrollRect != null && !isItemDrag)
        {
            parentScrollRect.OnDrag(data);
            return;
        }

        if (!selfDragItem.IsCanDrag())
            return;

        if (draggedItemObj != null)
        {
            Vector2 pos = Vector2.zero;
			// Converts the pointer's screen position into the working canvas's local space using
			// the UI camera.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(ScreensManager.Instance.WorkingCanvas.transform as RectTransform, data.position, ScreensManager.Instance.uiCamera, out pos);
			draggedItemObj.transform.localPosition = pos;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (parentScrollRect != null && !isItemDrag)
        {
            parentScrollRect.OnEndDrag(eventData);
            return;
        }

        if (!selfDragItem.IsCanDrag())
            return;

        DestroyDraggedItem();
    }

    public void OnDropOutSucces(BaseData outData)
    {
        // A drop onto a slot destroys the copy here and passes the slot's previous content to the
        // item, which lets the two swap.
        DestroyDraggedItem();

        if (selfDragItem != null)
            selfDragItem.OnDropOutSucces(outData);
    }

    private void DestroyDraggedItem()
    {
        if (draggedItemObj != null)
            Destroy(draggedItemObj);
        draggedItemObj = null;
    }

    #endregion

    #region Pointer

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDownPos = eventData.pressPosition;
    }

    #endregion PointerDown
}
