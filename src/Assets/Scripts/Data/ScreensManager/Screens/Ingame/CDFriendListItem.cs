/*
 * A friend-list row built on the squad row that adds an ally-invite button and a click handler for
 * the whole row. Start wires the button and makes sure both events exist. Refresh enables the ally
 * button only for an online player with no pending coop invitation. Clicking the row raises
 * clickItemEvent and then opens that player's statistics popup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CDFriendListItem : SquadListItem, IPointerClickHandler
{
	[SerializeField]
	private Button InviteAllyBtn;

	public SquadListItemEvent clickAllyEvent;
	public SquadListItemEvent clickItemEvent;

	protected override void Start()
	{
		base.Start();

		if (InviteAllyBtn != null)
		{
			// Clears runtime listeners first so the handler is attached only once.
			InviteAllyBtn.onClick.RemoveAllListeners();
			InviteAllyBtn.onClick.AddListener(InviteAllyBtn_Clicked);
		}

		if (clickAllyEvent == null)
		{
			clickAllyEvent = new SquadListItemEvent();
		}

		if (clickItemEvent == null)
		{
			clickItemEvent = new SquadListItemEvent();
		}
	}

	private void Update()
	{
	}

	public override void Refresh()
	{
		base.Refresh();

		if (InviteAllyBtn != null)
		{
			InviteAllyBtn.interactable = playerData != null && !playerData.HasCoopInvitation && playerData.Online;
		}
	}

	private void InviteAllyBtn_Clicked()
	{
		clickAllyEvent.Invoke(this);
	}

	/// <summary>
	/// The inherited invite button raises clickEvent rather than clickAllyEvent, passing this row.
	/// </summary>
	protected override void InviteBtn_Clicked()
	{
		clickEvent.Invoke(this);
	}

	public void SetAllyButtonTitle(string title)
	{
		InviteAllyBtn.GetComponentInChildren<Text>().text = title;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		clickItemEvent.Invoke(this);
		ScreensManager.ShowPlayerStatisticsPopup(playerData, null);
	}
}
