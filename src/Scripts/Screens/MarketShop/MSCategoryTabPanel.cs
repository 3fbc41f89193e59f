/*
 * Keeps one market category selected among the child tabs and reports each selection through
 * OnClick.
 */
using System;
using UnityEngine;
using Talnotor.DataTemplates;
using Talnotor.Extensions;

public class MSCategoryTabPanel : MonoBehaviour
{
    #region Fields

    private MSCategoryTab[] tabs;
    private EVGType selectedCategory = EVGType.Unknown;

    #endregion

    #region Events

    public Action<EVGType> OnClick;

    #endregion

    #region Properties

    public EVGType SelectedCategory
    {
        get { return selectedCategory; }
        // Every set, even to the same value, re-marks all tabs and invokes OnClick.
        set
        {
            selectedCategory = value;

            // Covers a set made before Awake has gathered the tabs.
            InitTabs();
            foreach (MSCategoryTab tab in tabs)
            {
                tab.SetIsSelected(tab.CategoryType == value);
            }

            OnClick.SafeInvoke(value);
        }
    }

    #endregion

    #region Unity lifecycle

    private void Awake()
    {
        InitTabs();
    }

    #endregion

    #region Methods

    private void InitTabs()
    {
        if (tabs != null)
        {
            return;
        }

        // Includes inactive children; gathered only once, so tabs added later are not wired.
        tabs = GetComponentsInChildren<MSCategoryTab>(true);
        foreach (MSCategoryTab tab in tabs)
        {
            // Assigned rather than added, so each tab reports only to this panel.
            tab.OnClick = OnTabClick;
        }
    }

    private void OnTabClick(EVGType category)
    {
        SelectedCategory = category;
    }

    #endregion
}
