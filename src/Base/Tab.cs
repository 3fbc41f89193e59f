/*
 * A Button subclass that reports its own clicks through an event carrying the tab, and keeps a
 * selection flag and an optional title.
 */
using System;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[DisallowMultipleComponent]
public class Tab : Button
{
	[SerializeField]
	protected Text		titleText;

	public event Action<Tab> onClick;

	public virtual bool Selected { get; set; }

	public virtual void SetTitle(string title)
	{
		if (this.titleText != null)
		{
			this.titleText.text = title;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// The Button's own listeners are cleared and replaced by one that raises this class's
		// onClick with the clicked tab.
		base.onClick.RemoveAllListeners();
		base.onClick.AddListener(() => { this.onClick.SafeInvoke(this); });
		// Each tab starts with an empty title until SetTitle is called.
		SetTitle(string.Empty);
	}
}
