/*
 * One robot slot on the combat preparation panel. It shows an empty-slot graphic until given robot
 * data, then creates a robot item under itemRoot and displays the data through it. Clicks go to
 * the callback from Init, with this slot and the held robot, or null when the slot is empty; the
 * owner decides whether to fill or clear the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;
using UnityEngine.EventSystems;

public class CPRobotSlot : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private GameObject robotItemPrefab;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private GameObject slotRoot;
    [SerializeField]
    private GameObject itemRoot;
    [SerializeField]
    private Image blurRing;
    [SerializeField]
    private int slotIndex;

    private RobotsListItem item;
    private System.Action<CPRobotSlot, Robot> onClickCallback;

	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public int SlotIndex { get { return this.slotIndex; } }

    public RobotsListItem Item { get { return this.item; } }

    public bool IsEmpty { get { return item == null; } }

    /// <summary>
    /// An index below 0, the default, keeps the serialized slotIndex.
    /// </summary>
    public void Init(System.Action<CPRobotSlot, Robot> clickCallback, int index = -1)
    {
        onClickCallback = clickCallback;
        if (index >= 0)
        {
            slotIndex = index;
        }
    }

    /// <summary>
    /// Destroys the held item, so the next UpdateByData creates a fresh one, and shows the
    /// empty-slot graphic again.
    /// </summary>
    public void RemoveItem()
    {
        if (!IsEmpty)
        {
            Destroy(item.gameObject);
            item = null;
        }
        SetIsVisibleSlot(true);
    }

    /// <summary>
    /// Non-null data hides the empty graphic and creates the item if needed, then passes the data
    /// to it. Null clears the slot.
    /// </summary>
    public void UpdateByData(Robot data)
    {
        if (data != null)
        {
            SetIsVisibleSlot(false);
            ShowItem();
        }
        else
        {
            RemoveItem();
            SetIsVisibleSlot(true);
        }

        if (item != null)
        {
            item.UpdateByData(data);
        }
    }

    public Robot GetRobotData()
    {
        if (item == null)
        {
            return null;
        }

        return item.GetRobotData();
    }

    public void Highlight(Color color)
    {
        // Tints the ring with the given color; Unhighlight resets it to white.
        blurRing.color = color;
	}

    public void Unhighlight()
    {
        blurRing.color = Color.white;
    }

    private void CreateItem()
    {
        if (item == null)
        {
            // The item is created once and kept until RemoveItem. After parenting, it gets zero
            // local position and unit scale so it sits inside itemRoot.
            item = Instantiate(robotItemPrefab).GetComponent<RobotsListItem>();
            item.transform.SetParent(itemRoot.transform);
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

    public void OnPointerClick(PointerEventData eventData)
    {
        // With no callback set, the click is ignored.
        if (onClickCallback != null)
        {
            Robot robotData = null;
            if (item != null)
            {
                robotData = item.GetRobotData();
            }
            onClickCallback.Invoke(this, robotData);
        }
    }

    private void SetIsVisibleSlot(bool value)
    {
        slotRoot.SetActive(value);
    }
}
