/*
 * Friend-list row that adds remove-friend and invite-to-battle buttons on top of SearchMessageUI,
 * raising events with the row's sender.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.Extensions;
using Talnotor.DataTemplates;

public class FriendChatMessageUI : SearchMessageUI {
	[SerializeField]
	protected Button remBtn;
	[SerializeField]
	protected Button warBtn;

	public event Action<BasePlayerProfile> onRemoveFriend;
	public event Action<BasePlayerProfile> onInviteToBattle;

	public override void SetInteractible(bool interactible) {
		base.SetInteractible(interactible);
		warBtn.interactable = interactible;
		remBtn.interactable = interactible;
	}

	protected override void Awake() {
		base.Awake();
		remBtn.onClick.AddListener(() => {
			// Reads Message.Sender at click time, so the row must have been Set first.
			onRemoveFriend.SafeInvoke(Message.Sender);
		});
		warBtn.onClick.AddListener(() => {
			onInviteToBattle.SafeInvoke(Message.Sender);
		});
		// The battle button starts hidden, and nothing here shows it.
		warBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Empty override, so friend rows never get the base swap between the invite and back buttons.
	/// </summary>
	public override void LockInvite (bool lck) {
	}
}
