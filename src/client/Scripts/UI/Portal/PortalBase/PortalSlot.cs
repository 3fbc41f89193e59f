/*
 * Drag-and-drop slot holding at most one PortalItem, which is created from portalItemPrefab on the
 * first UpdateByData and reused after that. UpdateByData always makes that item visible and hands
 * it the data. GetData reads the data back from the item and gives null while no item exists.
 */
using UnityEngine;
using Talnotor.DataTemplates;

public class PortalSlot : MonoBehaviour, IDragDropSlot
{
    [SerializeField]
    private GameObject portalItemPrefab;

    private PortalItem item;
    
    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Returns false only when the prefab yields no PortalItem component.
    /// </summary>
    public virtual bool UpdateByData(BaseData data)
    {
        ShowItem();

        if (item != null)
        {
            item.UpdateByData(data);
            return true;
        }
        return false;
    }

    public virtual BaseData GetData()
    {
        if (item == null)
        {
            return null;
        }
        return item.GetData();
    }

    private void CreateItem()
    {
        if (item == null)
        {
            item = Instantiate(portalItemPrefab).GetComponent<PortalItem>();
            // SetParent keeps the world transform by default, so local position and scale are
            // reset next to centre the item on the slot at unit scale.
            item.transform.SetParent(transform);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
        }
    }

    private void ShowItem()
    {
        CreateItem();

        if (item != null)
        {
            item.gameObject.SetActive(true);
        }
    }

    private void HideItem()
    {
        if (item == null)
        {
            return;
        }
        item.gameObject.SetActive(false);
    }
}
