/*
 * Manages a row of tabs inside the content of a required ScrollRect, creating them from a prefab
 * and keeping at most one selected. Clicks from each tab and calls to SwitchTo both go through
 * OnTabSelectionChanged, which updates the Selected flags and raises onSelectionChanged with the
 * old and new tab.
 */
using System;
using System.Collections.Generic;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[RequireComponent(typeof(ScrollRect))]
public class TabControls : MonoBehaviour
{
	[SerializeField]
	protected Tab				tabPrefab;
	[SerializeField]
	protected GameObject		placeholder;

	public List<Tab> Tabs
	{ get { return new List<Tab>(tabs); } }
	public Tab Selected
	{ get { return selectedTab; } }

	public event Action<Tab, Tab> onSelectionChanged;

	protected ScrollRect		scroll;
	protected RectTransform		tabsContainer;
	protected Tab				selectedTab;
	protected List<Tab>			tabs			= new List<Tab>();

	protected virtual void Awake()
	{
		this.scroll = GetComponent<ScrollRect>();
		// Tabs are parented to the scroll content, which Awake must set before AddTab is called.
		this.tabsContainer = this.scroll.content;
	}

	public virtual Tab AddTab()
	{
		if (this.tabPrefab != null)
		{
			Tab tab = Instantiate(this.tabPrefab, tabsContainer);
			if (tab != null)
			{
				tab.transform.localScale = Vector3.one;
				tab.Selected = false;
				tab.onClick += OnTabSelectionChanged;
				this.tabs.Add(tab);
				if (this.placeholder != null)
				{
					// Keeps the placeholder after every tab.
					this.placeholder.transform.SetAsLastSibling();
				}
				return tab;
			}
		}

		// Null is returned when no prefab is set.
		return null;
	}

	public virtual bool RemoveTab(Tab tab)
	{
		if (tab != null && this.tabs.Remove(tab))
		{
			// A removed selected tab hands selection to the first remaining tab; if none remain,
			// the selection is cleared.
			if (tab.Selected && this.tabs.Count > 0)
			{
				this.SwitchTo(this.tabs[0]);
			}
			else if (this.selectedTab == tab)
			{
				this.selectedTab = null;
			}
			Destroy(tab.gameObject);
			return true;
		}
		return false;
	}

	public virtual void SwitchTo(Tab tab)
	{
		// Tabs not in the list and the tab already selected are ignored.
		if (this.tabs.Contains(tab) && Selected != tab)
		{
			OnTabSelectionChanged(tab);
		}
	}

	protected virtual void OnTabSelectionChanged(Tab tab)
	{
		if (this.selectedTab != tab)
		{
			Tab prev = this.selectedTab;
			this.selectedTab = tab;
			// The new tab is marked before the previous one is cleared; prev is null for the first
			// selection.
			this.selectedTab.Selected = true;
			if (prev != null)
			{
				prev.Selected = false;
			}
			onSelectionChanged.SafeInvoke(prev, tab);
		}
        // The click sound plays even when the clicked tab was already selected.
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1, 1);
    }
}
