/*
 * A chat panel reused as a player search: the typed text goes to GameSparksManager.FindPlayer
 * instead of being posted, and the results are listed as message rows. Each SearchMessageUI row
 * gets handlers that open a private chat, ban, blacklist or offer friendship, and only one row at
 * a time keeps its extra options open. OnItemAdded attaches these handlers, and AddMessage calls
 * it only for ids not yet listed.
 */
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Chat;
using Talnotor.Responses;
using Talnotor.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SearchPlayersPanelUI : IngameChatUI
{
	protected SearchMessageUI selected;
	public override EPanelType Type
	{
		get
		{
			return EPanelType.PlayerListPanel;
		}
	}
	public override string ChatTitle
	{
		get
		{
			return LocalizationManager.GetLocalizedString("screen.chat.type.search.title");
		}
	}
	public override void Init()
	{
		base.Init();
	}
	protected override void PostMessage(ChatInputUI.EReceiverType sendType, string message)
	{
		// The input text is used as the search query; sendType plays no part.
		GameSparksManager.Instance.FindPlayer(message, new Action<FindPlayerResponse>(this.OnSearchResponse));
	}
	protected void OnSearchResponse(FindPlayerResponse rsp)
	{
		// A null or failed response leaves the current list as it is.
		if (rsp != null && !rsp.HasErrors)
		{
			this.OnSearchResponse(rsp.List);
		}
	}
	protected override void InitChat()
	{
		this.input.SetInputPlaceholder(LocalizationManager.GetLocalizedString("screen.chat.input.search.placeholder.text"));
	}
	protected virtual void OnSearchResponse(List<BasePlayerProfile> list)
	{
		// Results are sorted by visible name, then the old list is cleared and rebuilt without the
		// player's own profile.
		list.Sort((BasePlayerProfile a, BasePlayerProfile b) => a.VisibleName.CompareTo(b.VisibleName));
		this.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].Id != GameData.MyProfile.Id)
			{
				string levelText = LocalizationManager.BuildString("screen.all.level.label", new object[]
				{
					list[i].Level
				});
				// Each row uses the player's id as its message id and a localized level label as
				// its text, stamped with the current server time.
				this.AddMessage(new ChatMessage(list[i].Id, list[i], levelText, GameSparksManager.ServerTime.GetEpochMilliseconds()));
			}
		}
	}
	protected override ChatMessageUI AddMessage(ChatMessage newMessage)
	{
		// Checked before base.AddMessage, so an id that is already shown does not get a second set
		// of handlers.
		bool alreadyAdded = this.messages.Find((ChatMessageUI x) => x.MessageId == newMessage.Id) != null;
		ChatMessageUI chatMessageUI = base.AddMessage(newMessage);
		if (!alreadyAdded)
		{
			this.OnItemAdded(chatMessageUI);
		}
		return chatMessageUI;
	}
	protected virtual void OnItemAdded(ChatMessageUI msg)
	{
		if (msg is SearchMessageUI)
		{
			SearchMessageUI searchMessageUI = msg as SearchMessageUI;
			// The invite is locked for players who are already friends.
			if (FriendsManager.HasFriend(searchMessageUI.SenderId))
			{
				searchMessageUI.LockInvite(true);
			}
			searchMessageUI.onChat += new Action<BasePlayerProfile>(this.OnChatBtn);
			searchMessageUI.onMute += new Action<BasePlayerProfile>(this.OnBan);
			searchMessageUI.onLock += new Action<BasePlayerProfile>(this.OnBlacklist);
			searchMessageUI.onInvite += new Action<BasePlayerProfile>(this.OnFriendAdd);
			searchMessageUI.onShowMoreOptions += delegate(SearchMessageUI x)
			{
				// Opening the options on a new row closes them on the row that had them before.
				if (this.selected != null && this.selected != x)
				{
					this.selected.ShownMoreOptions = false;
				}
				this.selected = x;
				SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
			};
		}
	}
	private void OnChatBtn(BasePlayerProfile p)
	{
		Debug.LogWarning("OnChatBtn:" + p.ToString());
		ChatUI chatUI = ScreensManager.GetScreen(EScreenType.ChatScreen) as ChatUI;
		if (chatUI != null)
		{
			chatUI.ShowPrivateChat(p, true);
		}
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
	}
	private void OnBan(BasePlayerProfile p)
	{
		GameSparksManager.Instance.Ban(p.Id, null);
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
	}
	private void OnBlacklist(BasePlayerProfile p)
	{
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
		// The blacklist call is made only when the player confirms the popup.
		ScreensManager.ShowTwoButtonsPopup("Blacklist?", "Are you shure that you wanna ban this user? He would not be able to reach you in any way.", delegate(bool x)
		{
			if (x)
			{
				FriendsManager.AddToBlacklist(p.Id, null);
			}
		}, ScreensManager.EPopupLayer.UI, "screen.all.button.ok", "screen.all.button.cancel");
	}
	private void OnFriendAdd(BasePlayerProfile p)
	{
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
		FriendsManager.OfferFriendship(p.Id, delegate(bool x)
		{
			// The result flag picks the success or failure text, and each is filled with the
			// player's visible name.
			ScreensManager.ShowOneButtonPopup("server.messages.friends.request.title", (!x) ? LocalizationManager.BuildString("screen.chat.type.search.friendshipoffer.fail.text", new object[]
			{
				p.VisibleName
			}) : LocalizationManager.BuildString("screen.chat.type.search.friendshipoffer.success.text", new object[]
			{
				p.VisibleName
			}), null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
		});
	}
	private void OnShowMoreOptionsClick(PlayerPlateUI sender)
	{
	}
}
