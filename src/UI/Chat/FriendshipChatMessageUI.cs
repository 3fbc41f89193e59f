/*
 * Friend-request row with accept and reject buttons that raise events carrying the requester's
 * profile, read from Message.Sender at click time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.Extensions;
using Talnotor.DataTemplates;

public class FriendshipChatMessageUI : SearchMessageUI {
	[SerializeField]
	protected Button accBtn;
	[SerializeField]
	protected Button rejBtn;

	public event Action<BasePlayerProfile> onAcceptFriendship;
	public event Action<BasePlayerProfile> onRejectFriendship;

	protected override void Awake() {
		base.Awake();

		accBtn.onClick.AddListener(() => {
			onAcceptFriendship.SafeInvoke(Message.Sender);
		});
		rejBtn.onClick.AddListener(() => {
			onRejectFriendship.SafeInvoke(Message.Sender);
		});
	}

	public override void SetInteractible(bool interactible) {
		base.SetInteractible(interactible);
		// The base SetMoreOptions calls this, so opening the options enables these buttons and
		// closing disables them.
		accBtn.interactable = interactible;
		rejBtn.interactable = interactible;
	}
}
