/*
 * Keeps a scrolling list of RobotsListItem views in step with a list of Robot data. UpdateList
 * filters robots by allowed site and reuses, creates or destroys item objects to match. It then
 * restores the selection by robot id and reapplies the element filter chosen in the elements
 * panel. The selection is held in selectedItem and shown through each item's highlight, and
 * subclasses decide what a click does through OnItemClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;


public class RobotsListPanel : MonoBehaviour
{
    //
    //- EDITOR

    [SerializeField]
    protected GameObject itemPrefab;

    [SerializeField]
    protected ScrollRect scrollRect;

    [SerializeField]
    protected ElementsPanel elementsPanel;


    protected RobotsListItem selectedItem;
    public RobotsListItem SelectedItem
    {
        get { return selectedItem; }
    }

    [SerializeField]
    protected List<ESiteType> allowedSites = new List<ESiteType>(){ ESiteType.Player };

    /// <summary>
    /// Set from itemPrefab in Awake and cloned by AddItem, so it must be assigned before the first
    /// UpdateList adds items.
    /// </summary>
    protected RobotsListItem overridedItemPrefab;

    protected List<RobotsListItem> robotItems = new List<RobotsListItem>();
    protected EElementType selectedElement = EElementType.Unknown;

    protected virtual void Awake()
    {
        elementsPanel.SetOnSelectCallback(OnSelectedElementChanged);

        overridedItemPrefab = itemPrefab.GetComponent<RobotsListItem>();
    }

    //
    // methods
    public RobotsListItem GetItem(Robot data)
    {
        // A null robot searches for an item whose robot id is null.
        return GetItem(data == null ? null : data.Id);
    }

    public RobotsListItem GetItem(string id)
    {
        return robotItems.Find(x => x.GetRobotData().Id == id);
    }

    public virtual void EnableItem(string id, bool state)
    {
        foreach (RobotsListItem item in robotItems.Where(x => x.GetRobotData().Id.Equals(id)))
        {
            item.SetEnabled(state);
        }
    }

    /// <summary>
    /// Выделяет выбранного робота
    /// </summary>
    /// <param name="id"></param>
    /// <param name="state"></param>
    public virtual void SelectItem(string id, bool state)
    {
        // The old selection is cleared first, so calling with state false leaves nothing selected.
        // If several items share the id, all are highlighted and the last one becomes
        // selectedItem.
        if (selectedItem != null)
        {
            selectedItem.SetHighlighted(false);
            selectedItem = null;
        }

        foreach (var item in robotItems.Where(x => x.GetRobotData().Id.Equals(id)))
        {
            item.SetHighlighted(state);

            if (state)
                selectedItem = item;
        }
    }

    public virtual void UnselectItem()
    {
        if (selectedItem != null)
        {
            selectedItem.SetHighlighted(false);
            selectedItem = null;
        }
    }

    /// <summary>
    /// Отображать только разрешённые сайты
    /// </summary>
    /// <param name="sites"></param>
    public void SetRestriction(IEnumerable<ESiteType> sites)
    {
        allowedSites = new List<ESiteType>(sites);
    }

    /// <summary>
    /// Переопределение префаба
    /// </summary>
    /// <param name="prefab"></param>
    public virtual void SetListItemPrefab(RobotsListItem prefab)
    {
        if(prefab != null)
            overridedItemPrefab = prefab;
    }
    
    public virtual void UpdateList(List<Robot> robotsDataList)
    {
        // Убираем всех ненужных дронов, которые не доступны для расположения
        robotsDataList = robotsDataList.FindAll(x => x != null && allowedSites.Contains(x.Site.SiteType));
        // The selected id is read before items are rebound, because rebinding reuses item objects
        // in order and the selected object may then show another robot.
        string selectedId = selectedItem != null ? selectedItem.GetRobotData().Id : null;

        // убрали лишнее
        while (robotItems.Count > robotsDataList.Count)
        {
            GameObject.Destroy(robotItems[0].gameObject);
            robotItems.RemoveAt(0);
        }

        // дополняем и апдейтим
        for (int i = 0; i < robotsDataList.Count; i++)
        {
            if (i < robotItems.Count)
            {
                robotItems[i].UpdateByData(robotsDataList[i]);
            }
            else
            {
                AddItem(robotsDataList[i]);
            }
        }
        // A null id restores nothing, and an id no longer in the list leaves no item selected.
        SelectItem(selectedId, selectedId != null);
        // New and rebound items are shown or hidden again by the current element filter.
        OnSelectedElementChanged(selectedElement);
    }

    protected virtual RobotsListItem AddItem(Robot data)
    {
        RobotsListItem item = Instantiate(overridedItemPrefab, scrollRect.content, false);
        item.gameObject.transform.localScale = Vector3.one;

        // dataSet
        item.UpdateByData(data);

        // Only new items are subscribed here; reused items keep the handler they got when created.
        item.onClicked += OnItemClicked;

        robotItems.Add(item);

        return item;
    }

    /// <summary>
    /// Two-element overload registered with the elements panel in Awake; only the second element is
    /// used.
    /// </summary>
    protected void OnSelectedElementChanged(EElementType prevElementType, EElementType elementType)
    {
        OnSelectedElementChanged(elementType);
    }

    protected virtual void OnSelectedElementChanged(EElementType selected)
    {
        selectedElement = selected;

        robotItems.ForEach(x =>
        {
            // Unknown means no filter, so every item is shown.
            x.gameObject.SetActive(x.GetRobotData().Element == selectedElement || selectedElement == EElementType.Unknown);
        });
    }

    protected virtual void OnItemClicked(RobotsListItem selected)
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }
}
