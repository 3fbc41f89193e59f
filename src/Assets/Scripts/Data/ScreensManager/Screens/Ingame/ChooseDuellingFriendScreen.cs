/*
 * Builds a duel invitation with friends. Show puts the local player on TeamA with the selected
 * robots, and the invite panel then adds or removes friends per team through OnInviteFriend. Every
 * change goes through CheckState, which lights one toggle per invited friend and enables sending
 * only when the player count fits the mode. Awake creates the panel from its prefab. Sending
 * starts the server invite and moves straight to matchmaking without waiting for the reply.
 */
using Talnotor.DataTemplates;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChooseDuellingFriendScreen : IngameScreen
{
	[Space(20)]
	[SerializeField]
	protected ScreenHeaderPanel		header;
	[SerializeField]
	protected GameObject			icon;
	[SerializeField]
	protected List<Toggle>			toggles = new List<Toggle>();
	[SerializeField]
	protected PlayerPlateInviteBattleWithFriendsUI	inviteItemPrefab;
	[SerializeField]
	protected RectTransform			inviteListContainer;
	[SerializeField]
	protected BattleFriendsListPanelUI inviteListUIPrefab;
	[SerializeField]
	protected Button				inviteButton;

	protected BattleFriendsListPanelUI invitePanel;
	/// <summary>
	/// Kept across Show calls, so it holds whatever players were added before.
	/// </summary>
	protected PrecombatInvitationData invite = new PrecombatInvitationData();

	public override void Show()
	{
		base.Show();

		GameData data = GameData.Instance;

		invite.mode = data.selectedDuelMode;
		invite.AddPlayer(
			GameData.MyProfile.Id,
			ETeamId.TeamA,
			data.SelectedRobots);

		inviteButton.interactable = false;
		invitePanel.Show();

		// Toggle
		toggles.ForEach(x => x.gameObject.SetActive(false));
		switch (GameData.Instance.selectedDuelMode)
		{
			case ERTBattleMode.OneVsOne:
				toggles.Take(1).ToList().ForEach(x => x.gameObject.SetActive(true));
				break;
			case ERTBattleMode.TwoVsTwo:
				toggles.Take(3).ToList().ForEach(x => x.gameObject.SetActive(true));
				break;
		}
		CheckState();
	}

	public void CheckState()
	{
		bool isReady = false;

		// Clear		
		toggles.ForEach(x =>
		{
			x.isOn = false;
		});

		// Update
		toggles.Take(invite.players.Count - 1).ToList().ForEach(x =>
		{
			x.isOn = true;
		});

		// Check
		switch (GameData.Instance.selectedDuelMode)
		{
			case ERTBattleMode.OneVsOne:
				// Ready means the local player plus one friend; for TwoVsTwo it means all four
				// seats are filled.
				isReady = (invite.players.Count == 2);
				break;

			case ERTBattleMode.TwoVsTwo:
				isReady = (invite.players.Count == 4);
				break;
		}

		if (inviteButton != null)
		{
			inviteButton.interactable = isReady;
		}

		// The same ready flag goes to the panel's LockInvite.
		invitePanel.LockInvite(isReady);
	}

	public override void Init()
	{
		base.Init();
		invitePanel.Init();
		invitePanel.OnInvite += OnInviteFriend;
	}

	public void InviteSelectedClick()
	{
		GameSparksManager.Instance.BattleWithFriendsInvite(invite, (x) =>
		{
		});

		ScreensManager.ShowScreen(EScreenType.MatchmakingScreen);
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	protected override void Awake()
	{
		base.Awake();

		header.Header.Set(LocalizationManager.GetLocalizedString("screen.combatpreparation.title"), icon);
		header.onBack.AddListener(GoBack);

		// Invite panel
		invitePanel = Instantiate(inviteListUIPrefab, inviteListContainer);
		invitePanel.Init();
		inviteButton.onClick.AddListener(InviteSelectedClick);
	}

	protected void BuildFriendsList()
	{
		List<BasePlayerProfile> friends = FriendsManager.FriendList;
	}

	private void Start()
	{
		// Assignment replaces any handlers added with += in Init, leaving OnInviteFriend as the
		// only subscriber.
		invitePanel.OnInvite = OnInviteFriend;
		CheckState();
	}

	protected void OnInviteFriend(BasePlayerProfile p, ETeamId team)
	{
		switch (team)
		{
			// A team of Unknown means the friend was deselected and is removed. TeamA or TeamB
			// adds the friend to that side.
			case ETeamId.Unknown:
				invite.RemovePlayer(p.Id);
				break;

			case ETeamId.TeamA:
			case ETeamId.TeamB:
				invite.AddPlayer(p.Id, team);
				break;
		}

		CheckState();
	}
}
