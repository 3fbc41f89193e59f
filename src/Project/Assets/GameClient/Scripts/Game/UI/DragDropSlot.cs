/*
 * Drop target that takes the data of a dragged DragDropItem. When the slot accepts it, the slot's
 * previous data is handed back to that item so the two can swap.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragDropSlot : MonoBehaviour, IDropHandler {
	private IDragDropSlot	selfDragSlot;
	public bool canSwap		= true;

	//
	// Unity methods
    void Start()
    {
		selfDragSlot = GetComponent<IDragDropSlot>();
	}
	
	// Update is called once per frame
	void Update()
    {
	}

	#region Events

	public void OnDrop(PointerEventData data)
    {
		if (selfDragSlot == null)
			return;
		
		DragDropItem	draggedItemData		= data.pointerDrag.GetComponent<DragDropItem>();
		IDragDropItem	draggedItem			= data.pointerDrag.GetComponent<IDragDropItem>();
		if (draggedItem == null || !draggedItem.IsCanDrag())
			return;

		BaseData	selfData				= selfDragSlot.GetData();
		// With canSwap off, an occupied slot rejects the drop.
		if (!canSwap && selfData != null)
			return;
		
		// Drags handed to a scroll rect are ignored.
		if(draggedItem != null && draggedItemData != null && draggedItemData.IsItemDrag)
		{
			// The slot's own UpdateByData decides whether the drop is accepted.
			if (selfDragSlot.UpdateByData(draggedItem.GetData()))
				draggedItemData.OnDropOutSucces(selfData);
		}
    }

    #endregion
}
