/*
 * Keeps a single-choice selection among child element buttons and reports changes to it. Start
 * indexes each ElementPanelItem under itemsRoot by its element type and applies the default
 * without calling the callback. Later choices come through OnElementSelect, which updates the
 * visuals in SelectElement and then passes the previous and resulting element to the callback.
 * Unknown stands for no element chosen.
 */
using System.Collections.Generic;
using Talnotor.DataTemplates;
using UnityEngine;

public delegate void ElementsPanelSelectAction(EElementType prevElementType, EElementType elementType);

public class ElementsPanel : MonoBehaviour {
    [SerializeField] private GameObject itemsRoot;

    private ElementsPanelSelectAction selectCallback;
    public  EElementType              defaultElement = EElementType.Unknown;
    public  bool                      canShowAll     = true;

    private EElementType selectedElement = EElementType.Unknown;
    public  EElementType SelectedElement => selectedElement;

    private Dictionary<EElementType, ElementPanelItem> elementPanelItems = new Dictionary<EElementType, ElementPanelItem>();

    private void Awake() {
        // Without a show-all option the panel needs a real default, so Water is used.
        if (defaultElement == EElementType.Unknown && !canShowAll) {
            defaultElement = EElementType.Water;
        }
    }

    private void Start() {
        var items = itemsRoot.GetComponentsInChildren<ElementPanelItem>();
        for (var i = 0; i < items.Length; i++) {
            // Dictionary.Add throws if two items share an element type.
            elementPanelItems.Add(items[i].ElementType, items[i]);
            items[i].SetOnSelectCallback(OnElementSelect);
        }

        if (defaultElement == EElementType.Unknown && !canShowAll) {
            SelectElement(EElementType.Water);
        } else {
            SelectElement(defaultElement);
        }
    }

    // Update is called once per frame
    private void Update() {
    }

    public void SetOnSelectCallback(ElementsPanelSelectAction callback) {
        selectCallback = callback;
    }

    public void SetElement(EElementType element) {
        OnElementSelect(element);
    }

    private void OnElementSelect(EElementType elementType) {
        var prevElementType = selectedElement; 
        SelectElement(elementType);
        // Reports the element left after SelectElement, so a toggled-off choice reports Unknown,
        // and a re-click with canShowAll off reports the same element twice.
        selectCallback?.Invoke(prevElementType, selectedElement);
    }

    private void SelectElement(EElementType elementType) {
        if (elementType == EElementType.Unknown) {
            foreach (var item in elementPanelItems) {
                item.Value.SetIsSelected(false);
            }

            selectedElement = EElementType.Unknown;
        } else if (elementType == selectedElement) {
            if (canShowAll) {
                var item = elementPanelItems[elementType];
                item.SetIsSelected(false);
                selectedElement = EElementType.Unknown;
            }
        } else {
            if (selectedElement != EElementType.Unknown) {
                var prevItem = elementPanelItems[selectedElement];
                prevItem.SetIsSelected(false);
            }

            // An element with no child item throws KeyNotFoundException here.
            var item = elementPanelItems[elementType];
            item.SetIsSelected(true);
            selectedElement = elementType;
        }
    }
}
