/*
 * Keeps a list of player plates inside a scroll view. Init creates the list and must run before
 * AddItem or Filter. Adding a profile reuses the plate with the same Id or instantiates a new one,
 * then refreshes it with the profile. Filter shows only plates whose visible name contains the
 * given text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class PlayerListUI : IngamePanel
{
    [SerializeField]
    protected ScrollRect sr;

    [SerializeField]
    protected PlayerPlateUI itemPrefab;

    protected bool initialized = false;
    protected List<PlayerPlateUI> items { get; private set; }

    public override void Init()
    {
        if (items == null)
        {
            items = new List<PlayerPlateUI>();
        }
    }

    public void SetItemPrefab(PlayerPlateUI newPrefab)
    {
        itemPrefab = newPrefab;
    }

    public virtual void Filter(string criteria)
    {
        items.ForEach(x =>
        {
            x.gameObject.SetActive(x.playerObject.VisibleName.Contains(criteria));
        });
    }

    public virtual PlayerPlateUI AddItem(BasePlayerProfile p)
    {
        return AddItemChecked(p, sr.content);
    }

    public virtual PlayerPlateUI AddItemChecked(BasePlayerProfile p, Transform parent)
    {
        // Matching by Id makes a repeated profile update its existing plate rather than add
        // another.
        PlayerPlateUI item = items.Find(x => x.playerObject.Id == p.Id);
        if(item == null)
        {
            item = Instantiate(itemPrefab, parent);
            if (item != null)
            {
                // Scale is forced to one and the plate is activated, whatever the prefab's state.
                item.transform.localScale = Vector3.one;
                item.gameObject.SetActive(true);

                items.Add(item);
            }
        }

        item.Set(p);

        return item;
    }
}
