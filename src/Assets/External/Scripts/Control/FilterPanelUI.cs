/*
 * Runs a single-choice filter bar over child FilterElementUI buttons, where All is a real button
 * that is highlighted whenever no specific filter is chosen. Start maps each child by its filter
 * type and selects defaultElement without calling the callback. Clicks go through OnElementSelect,
 * which updates the highlights and reports the previous and resulting filter.
 */
using System.Collections.Generic;
using Talnotor.DataTemplates;
using UnityEngine;

public delegate void FilterSelectAction(EFilterType prevType, EFilterType type);

public class FilterPanelUI : MonoBehaviour {
    private FilterSelectAction selectCallback;
    public  EFilterType        defaultElement = EFilterType.Unknown;
    public  bool               canShowAll     = true;

    private EFilterType selectedElement = EFilterType.Unknown;
    public  EFilterType SelectedElement => selectedElement;

    private Dictionary<EFilterType, FilterElementUI> panelItemsDictionary = new Dictionary<EFilterType, FilterElementUI>();

    private void Awake() {}

    private void Start() {
        var items = GetComponentsInChildren<FilterElementUI>();
        for (var i = 0; i < items.Length; i++) {
            // Duplicate filter types make Dictionary.Add throw, and every type that is later
            // selected, All included, needs a child here.
            panelItemsDictionary.Add(items[i].EFilterType, items[i]);
            items[i].SetOnSelectCallback(OnElementSelect);
        }

        SelectElement(defaultElement);
    }

    // Update is called once per frame
    private void Update() {}

    public void SetOnSelectCallback(FilterSelectAction callback) {
        selectCallback = callback;
    }

    private void OnElementSelect(EFilterType elementType) {
        var prevElementType = selectedElement; 
        SelectElement(elementType);
        // Reports the state after SelectElement, so toggling a filter off reports All.
        selectCallback?.Invoke(prevElementType, selectedElement);
    }

    private void SelectElement(EFilterType elementType) {
        if (elementType == EFilterType.All) {
            foreach (var item in panelItemsDictionary) {
                item.Value.SetIsSelected(false);
            }

            selectedElement = EFilterType.All;
            panelItemsDictionary[EFilterType.All].SetIsSelected(true);
        } else if (elementType == selectedElement) {
            if (canShowAll) {
                var item = panelItemsDictionary[elementType];
                item.SetIsSelected(false);
                selectedElement = EFilterType.All;
                panelItemsDictionary[EFilterType.All].SetIsSelected(true);
            }
        } else {
            // Unknown has no button to clear; any other current value, All included, is
            // unhighlighted.
            if (selectedElement != EFilterType.Unknown) {
                var prevItem = panelItemsDictionary[selectedElement];
                prevItem.SetIsSelected(false);
            }

            var item = panelItemsDictionary[elementType];
            item.SetIsSelected(true);
            selectedElement = elementType;
        }
    }
}
