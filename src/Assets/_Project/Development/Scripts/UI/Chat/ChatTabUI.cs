/*
 * Chat tab button that shows or hides one IngameChatUI panel and recolors itself to match its
 * selection. It also turns a press held for closeTapDuration seconds into a close request. Pointer
 * down starts a realtime coroutine, and pointer up cancels it. If the coroutine completes, the tab
 * paints itself closeColor and raises onCloseTab with a callback that restores the selection
 * colors. Set must be called before selection changes, since SetSelected dereferences
 * ControlledPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Talnotor.Extensions;
using Talnotor.DataTemplates;
using Talnotor.Network;

public class ChatTabUI : Tab {
	public IngameChatUI ControlledPanel { get; protected set; }
	[SerializeField]
	protected Color closeColor;
	[SerializeField]
	protected Color selectedColor;
	[SerializeField]
	protected Color unselectedColor;
	[SerializeField]
	protected Color selectedTextColor;
	[SerializeField]
	protected Color unselectedTextColor;
	[SerializeField]
	protected bool closeable = true;
	[SerializeField]
	protected float closeTapDuration = 1f;
	[SerializeField]
	protected List<MaskableGraphic> selectGraphics = new List<MaskableGraphic>();

	protected Coroutine delayTimer = null;
	protected ColorBlock oldColors = new ColorBlock();

	public event Action<ChatTabUI, Action> onCloseTab; 

	public override bool Selected {
		get { return base.Selected; }
		// Only a real change reaches SetSelected, so assigning the current value does not re-show
		// or re-hide the panel.
		set { if(base.Selected != value) { base.Selected = value; SetSelected(value); } }
	}

	public void Set(IngameChatUI chat) {
		ControlledPanel = chat;
		titleText.text = ControlledPanel.ChatTitle;
		// Applies the current state right away, because the Selected setter skips unchanged
		// values.
		SetSelected(Selected);
	}

	public void SetSelected(bool selected) {
		if(selected) {
			ControlledPanel.Show();
			selectGraphics.ForEach(x => x.color = selectedColor);
			titleText.color = selectedTextColor;
		}
		else {
			ControlledPanel.Hide();
			selectGraphics.ForEach(x => x.color = unselectedColor);
			titleText.color = unselectedTextColor;
		}
	}

	#region EventTrigger
	public override void OnPointerDown(PointerEventData eventData) {
		base.OnPointerDown(eventData);
		RunDelayTimer();
	}

    public override void OnPointerUp(PointerEventData eventData) {
		base.OnPointerUp(eventData);
		StopDelayTimer();
	}

	protected void RunDelayTimer() {
		// Cancels any earlier timer first so only one hold countdown runs at a time.
		StopDelayTimer();
		delayTimer = StartCoroutine(DelayTimer(closeTapDuration, CloseTab));
	}

	protected void StopDelayTimer() {
		if(delayTimer != null) {
			StopCoroutine(delayTimer);
			delayTimer = null;
		}
	}
	#endregion

	protected void CloseTab() {
		selectGraphics.ForEach(x => x.color = closeColor);
		// The callback given to listeners repaints the tab for its current selection, undoing
		// closeColor when the tab stays open.
		onCloseTab.SafeInvoke(this, () => {
			SetSelected(Selected);
		});
	}

	private IEnumerator DelayTimer(float delay, Action onTimer) {
		// The realtime wait ignores Time.timeScale, and a delay of zero or less fires without
		// waiting.
		if(delay > 0)
			yield return new WaitForSecondsRealtime(delay);
		onTimer.SafeInvoke();
		delayTimer = null;
	}
}
