/*
 * Shows the list of available upgrades in the robotic factory. Pooled RFUpgradeItem views are
 * reused in order, and more are created from the prefab when needed. Clicks on any item are
 * forwarded to the main factory screen set through SetMainFactoryScreen.
 */
using System.Collections.Generic;
using UnityEngine;
using Talnotor.DataTemplates;
using UnityEngine.UI;

public class ListUpgradesPanel : RoboticFactoryPanel
{
    [SerializeField]
    private GameObject upgradeItemPrefab;
    [SerializeField]
    private ScrollRect scrollList;
    private RoboticFactoryScreen roboticFactoryScreen;
    private List<RFUpgradeItem> upgradeItemsList = new List<RFUpgradeItem>();

    void Start()
    {
    
    }

    void Update()
    {
        
    }

    public override void SetMainFactoryScreen(RoboticFactoryScreen roboticFactoryScreen)
    {
        this.roboticFactoryScreen = roboticFactoryScreen;
    }

    public void UpdateByData(List<UpgradeData> upgrades)
    {
        int i = 0;
        // The list must not be null, because it is iterated without a check.
        foreach (UpgradeData data in upgrades)
        {
            if (i < upgradeItemsList.Count)
            {
                upgradeItemsList[i].gameObject.SetActive(true);
                upgradeItemsList[i].UpdateByData(data);
            }
            else
            {
                // CreateItem fills the new view with data, and the click handler is attached once
                // here.
                RFUpgradeItem item = CreateItem(data);
                item.onClick = OnUpgradeItemClick;
                upgradeItemsList.Add(item);
            }
            i++;
        }

        if (i < upgradeItemsList.Count)
        {
            for (int j = i; j < upgradeItemsList.Count; j++)
            {
                // Surplus views are reset with null data, then hidden. For example, with 5 views
                // and 3 upgrades, views 3 and 4 are reset and hidden.
                upgradeItemsList[j].UpdateByData(null);
                upgradeItemsList[j].gameObject.SetActive(false);
            }
        }
    }

    private RFUpgradeItem CreateItem(UpgradeData data)
    {
        RFUpgradeItem listItem = Instantiate(upgradeItemPrefab, scrollList.content, false).GetComponent<RFUpgradeItem>();
        listItem.gameObject.transform.localScale = Vector3.one;
        listItem.transform.SetParent(scrollList.content);
        listItem.UpdateByData(data);
        return listItem;
    }

    private void OnUpgradeItemClick(RFUpgradeItem item)
    {
        roboticFactoryScreen.OnUpgradeItemClick(item);
    }
}
