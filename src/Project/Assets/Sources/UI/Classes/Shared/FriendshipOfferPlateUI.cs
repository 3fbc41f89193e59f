/*
 * Shows one incoming friendship request with accept and decline buttons. Set fills the base player
 * display and the offer message. A click on either button disables both buttons and sends the
 * answer by the profile's Id. On success the plate's GameObject is destroyed; on failure a popup
 * is shown, and its callback re-enables both buttons.
 */
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;

public class FriendshipOfferPlateUI : PlayerPlateUI
{
	[SerializeField]
	protected Text offerText;

	[SerializeField]
	protected Button acceptBtn;

	[SerializeField]
	protected Button declineBtn;

	private void Awake()
	{
		acceptBtn.onClick.AddListener(OnFriendshipAccepted);
		declineBtn.onClick.AddListener(OnFriendshipDeclined);
	}

	public override void SetEnabled(bool enabled)
	{
		acceptBtn.interactable = enabled;
		declineBtn.interactable = enabled;
	}

	public override void Set(BasePlayerProfile sps)
	{
		base.Set(sps);
		offerText.text = LocalizationManager.BuildString("server.messages.friends.request.message", sps.VisibleName);
	}

	protected void OnFriendshipAccepted()
	{
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
		// Disabling first blocks a second answer while the request is pending.
		SetEnabled(false);
		FriendsManager.AcceptFriendship(playerObject.Id, delegate(bool x)
		{
			if (!x)
			{
				ScreensManager.ShowOneButtonPopup("server.messages.friends.request.title", LocalizationManager.BuildString("screen.all.player.friends.friendshipoffer.failedtoaccept", playerObject.VisibleName), delegate
				{
					// Re-enabling from the popup's callback lets the player retry the same
					// request.
					SetEnabled(true);
				});
			}
			else
			{
				Object.Destroy(base.gameObject);
			}
		});
	}

	protected void OnFriendshipDeclined()
	{
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
		SetEnabled(false);
		// Follows the same flow as accepting, with the reject call and its own failure message.
		FriendsManager.RejectFriendship(playerObject.Id, delegate(bool x)
		{
			if (!x)
			{
				ScreensManager.ShowOneButtonPopup("server.messages.friends.request.title", LocalizationManager.BuildString("screen.all.player.friends.friendshipoffer.failedtodecline", playerObject.VisibleName), delegate
				{
					SetEnabled(true);
				});
			}
			else
			{
				Object.Destroy(base.gameObject);
			}
		});
	}
}
