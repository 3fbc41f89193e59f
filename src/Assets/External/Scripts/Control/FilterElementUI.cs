/*
 * One toggle button in a filter bar: it reports its filter type when clicked and shows selection
 * by enlarging itself.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class FilterElementUI : MonoBehaviour {
    [SerializeField] private Text        titleText;
    [SerializeField] private EFilterType filterType;

    private FilterClickAction onSelectCallback;
    private bool              isSelected;

    [SerializeField] private Vector2 baseSize = new Vector2(90, 90);

    public EFilterType EFilterType => filterType;

    // Use this for initialization
    private void Start() {
        // The label is the enum name of the filter type.
        titleText.text = filterType.ToString();
    }

    public void SetOnSelectCallback(FilterClickAction callback) {
        onSelectCallback = callback;
    }

    public void OnElementClick() {
        onSelectCallback?.Invoke(filterType);
    }

    public void SetIsSelected(bool value) {
        // A base size with zero width falls back to 90 by 90.
        if (baseSize.x == 0) {
            baseSize = new Vector2(90, 90);
        }

        isSelected = value;
        var rt = GetComponent<RectTransform>();

        if (rt != null) {
            if (isSelected) {
                // A selected item grows by 10%, for example from 90 to 99 on each side.
                rt.sizeDelta = baseSize * 1.1f;
            } else {
                rt.sizeDelta = baseSize;
            }
        }
    }
}
