/*
 * Keeps a pool of RPListItem entries under the scroll view content for one category of the
 * player's virtual goods. UpdateByData picks Weapons or PowerUp and reads that category's items
 * from the player data. UpdateItemsList then fills the pool in order, creating entries only when
 * the pool is too short and hiding the rest. Clicks on entries come back through OnItemClick,
 * which keeps at most one entry selected and reports it to the callback from
 * SetOnItemSelectCallback. Init clears the current selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System.Collections.Generic;
using Talnotor.DataTemplates;


public class RPListPanel : MonoBehaviour
{
    #region Editor Data

    [SerializeField]
    protected GameObject itemPrefab = null;
    [SerializeField]
    protected ScrollRect scrollRect = null;
    
    #endregion // Editor Data

    #region Fields

    private IList<ItemInfo> itemsData = null;
    private List<RPListItem> itemsList = new List<RPListItem>();

    private EItemType currentCategory = EItemType.Unknown;
    /// <summary>
    /// UpdateByData does not touch this; only Init and OnItemClick change it.
    /// </summary>
    private RPListItem selectedItem = null;

    private System.Action<RPListItem> selectItemCallback = null;
    
    #endregion // Fields


    #region Properties

    public EItemType CurrentCategory
    {
        get { return currentCategory; }
    }
    public RPListItem SelectedItem
    {
        get { return selectedItem; }
    }

    #endregion // Properties


    #region Unity Methods

    private void Start()
    {
    
    }

    private void Update()
    {
    
    }
    
    #endregion // Unity Methods



    #region Public Methods

    public void Init()
    {
        if (selectedItem != null)
        {
            selectedItem.IsSelected = false;
            selectedItem = null;
        }
    }

    public void SetOnItemSelectCallback(System.Action<RPListItem> callback)
    {
        selectItemCallback = callback;
    }

    /// <summary>
    /// Any other category is ignored and leaves both the list and currentCategory as they were. A
    /// category missing from the player's goods leaves itemsData null, which hides every entry.
    /// </summary>
    public void UpdateByData(EItemType categoryType)
    {
        switch (categoryType)
        {
            case EItemType.Weapons:
            case EItemType.PowerUp:
                currentCategory = categoryType;
                itemsData = null;
                GameData.Instance.PlayerData.VirtualGoods.TryGetValue(currentCategory, out itemsData);

                UpdateItemsList();
                break;
        }
    }

    #endregion // Public Methods


    #region Protected Methods

    /// <summary>
    /// index counts shown entries, not data items. For example, five items with two filtered out
    /// and four pooled entries reuse three entries, then clear and hide the fourth.
    /// </summary>
    private void UpdateItemsList()
    {
        int index = 0;
        if (itemsData != null)
        {
            foreach(var itemData in itemsData)
            {
                // Among power-ups only PassiveBuff ones are listed; any item above the profile
                // level is skipped as well.
                if (currentCategory == EItemType.PowerUp)
                {
                    var pwrInfo = itemData as PowerUpInfo;
                    if (pwrInfo.PowerUpType != EPowerUpType.PassiveBuff)
                    {
                        continue;
                    }
                }

                if (GameData.MyProfile.Level < itemData.Level)
                    continue;
                
                if (index < itemsList.Count)
                {
                    itemsList[index].gameObject.SetActive(true);
                    itemsList[index].UpdateByData(itemData);
                }
                else
                {
                    var item = AddItem(itemData);
                    // The callback is attached only when an entry is created; reused entries keep
                    // the one they already have.
                    item.SetClickCallback(OnItemClick);
                    itemsList.Add(item);
                }


                ++index;
            }

            if (index < itemsList.Count)
            {
                for(int i = index; i < itemsList.Count; ++i)
                {
                    itemsList[i].UpdateByData(null);
                    itemsList[i].gameObject.SetActive(false);
                }
            }

        }
        else
        {
            foreach (var item in itemsList)
            {
                item.UpdateByData(null);
                item.gameObject.SetActive(false);
            }
        }
    }

    protected RPListItem AddItem(ItemInfo data)
    {
        // Instantiated under the content with worldPositionStays false, then its scale is reset to
        // one.
        var item = Object.Instantiate(itemPrefab, scrollRect.content, false).GetComponent<RPListItem>();

        item.gameObject.transform.SetParent(scrollRect.content);
        item.gameObject.transform.localScale = Vector3.one;

        item.UpdateByData(data);
        return item;
    }

    /// <summary>
    /// Clicking the selected entry deselects it and reports null; clicking another entry moves the
    /// selection to it.
    /// </summary>
    private void OnItemClick(RPListItem item)
    {
        if (selectedItem != null)
        {
            selectedItem.IsSelected = false;
        }

        if (selectedItem != item)
        {
            selectedItem = item;
            if (selectedItem != null)
            {
                selectedItem.IsSelected = true;
            }
        }
        else
        {
            selectedItem = null;
        }

        if (selectItemCallback != null)
            selectItemCallback(selectedItem);
    }

    #endregion // Protected Methods
}
