/*
 * Scrollable list of the robot types available for the player's current GameLevel, which Init
 * reads from robotsSettings. Items are reused by index and trimmed from the end, and each passes
 * its clicks to the callback set by SetOnItemSelectCallback. Picking an element in elementsPanel
 * shows only that element's items, or all of them for Unknown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;

public class RobotConstractionListPanel : MonoBehaviour
{
    [SerializeField]
    protected GameObject itemPrefab;
    [SerializeField]
    protected ScrollRect scrollRect;
    [SerializeField]
    protected ElementsPanel elementsPanel;
    [SerializeField]
    private BattleRobotData robotsSettings;

    private Action<RobotConstractionListItem> onSelectAction;

    private List<RobotConstractionListItem> robotConstractionItemsList = new List<RobotConstractionListItem>();

    private void Start()
    {
        // Registered in Start, so element filtering works only once this component has started.
        elementsPanel.SetOnSelectCallback(OnChangeElement);
    }

    private void Update()
    {

    }

    public void SetOnItemSelectCallback(Action<RobotConstractionListItem> callback)
    {
        onSelectAction = callback;
    }

    public void Init()
    {
        List<RobotModelInfo> robotsInfo = robotsSettings.GetRobotsInfoByWorld(GameData.MyProfile.GameLevel);
        int i = 0;
        foreach(RobotModelInfo info in robotsInfo)
        {
            if (i < robotConstractionItemsList.Count)
            {
                robotConstractionItemsList[i].UpdateByData(info.element, info.type, info.model);
            }
            else
            {
                RobotConstractionListItem item = AddInventoryItem(info.element, info.type, info.model);
                robotConstractionItemsList.Add(item);
            }
            ++i;
        }
        // Surplus items are removed at index i until the count matches. Example: with 4 items and
        // 2 infos, i is 2, so the items at 2 and 3 are destroyed in turn and 2 are left.
        while (robotConstractionItemsList.Count > i)
        {
            Destroy(robotConstractionItemsList[i].gameObject);
            robotConstractionItemsList.RemoveAt(i);
        }
    }

    private void OnChangeElement(EElementType prevElementType, EElementType elementType)
    {
        foreach (RobotConstractionListItem item in robotConstractionItemsList)
        {
            // Unknown works as no filter and shows every item.
            if (elementType == EElementType.Unknown || item.ElementType == elementType)
            {
                item.gameObject.SetActive(true);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    private RobotConstractionListItem AddInventoryItem(EElementType elementType, ERobotType robotType, GameObject modelPrefab)
    {
        RobotConstractionListItem item = Instantiate(itemPrefab, scrollRect.content, false).GetComponent<RobotConstractionListItem>();
        item.gameObject.transform.SetParent(scrollRect.content);
        // Scale is forced to one after parenting, and the click callback routes through
        // OnItemClick to onSelectAction.
        item.gameObject.transform.localScale = Vector3.one;
        item.UpdateByData(elementType, robotType, modelPrefab);
        item.SetClickCallback(OnItemClick);
        return item;
    }

    private void OnItemClick(RobotConstractionListItem item)
    {
        if (onSelectAction != null)
        {
            onSelectAction(item);
        }
    }
}
