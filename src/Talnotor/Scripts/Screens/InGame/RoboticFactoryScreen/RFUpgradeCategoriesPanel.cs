/*
 * Keeps one upgrade category selected across a set of clickable category items. Start routes every
 * item's click to this panel, and a click on a different category updates each item's highlight
 * and then raises OnCategorySelected. Setting SelectedCategory or calling UnselectedAll changes
 * the highlights without raising the event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Responses;
using Talnotor.Extensions;

public class RFUpgradeCategoriesPanel : MonoBehaviour
{
	[SerializeField]
	List<RFUpgradeCategoryItem> categoryItems;

	private RoboticFactoryScreen.ERFUpgradeItemType selectedCategory;

	public Action<RoboticFactoryScreen.ERFUpgradeItemType> OnCategorySelected;
	public RoboticFactoryScreen.ERFUpgradeItemType SelectedCategory { get { return selectedCategory; } set { SelectCategory(value); } }

	void Start()
	{
		foreach (var item in categoryItems)
		{
			item.OnClick = OnCategoryClick;
		}
	}

	void Update()
	{
		
	}

	public void UnselectedAll()
	{
		SelectCategory(RoboticFactoryScreen.ERFUpgradeItemType.Unknown);
	}

	private void SelectCategory(RoboticFactoryScreen.ERFUpgradeItemType category)
	{
		selectedCategory = category;

		foreach (var item in categoryItems)
		{
			if(item.CategoryType == category)
			{
				item.SetIsSelected(true);
			}else
			{
				item.SetIsSelected(false);
			}
		}
	}

	private void OnCategoryClick(RoboticFactoryScreen.ERFUpgradeItemType category)
	{
		// A repeat click on the current category is ignored, so listeners hear only real changes.
		if(category == selectedCategory)
		{
			return;
		}

		SelectCategory(category);

		OnCategorySelected.SafeInvoke(selectedCategory);
	}
}
