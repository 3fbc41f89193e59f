/*
 * Tracks one friend's invitation on a plate and shows or unlocks its buttons to match. Each button
 * goes through Invite, which stores the team, refreshes and raises onInvite with the plate's
 * profile, while SetMode and SetInLock change the other inputs and refresh as well.
 */
using System;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.UI;

// A friend's plate on ChooseDuellingFriendScreen: invite into my team (2 vs 2 only) or the other one, or take the invitation back.
public class PlayerPlateInviteBattleWithFriendsUI : PlayerPlateUI
{
    [SerializeField]
    private Button inviteAllyBtn;
    [SerializeField]
    private Button inviteEnemyBtn;
    [SerializeField]
    private Button cancelInviteBtn;

    private ERTBattleMode mode = ERTBattleMode.OneVsOne;
    private ETeamId team = ETeamId.Unknown;
    private bool inLock;

    public event Action<BasePlayerProfile, ETeamId> onInvite;

    private void Start()
    {
        inviteAllyBtn.onClick.AddListener(() => Invite(ETeamId.TeamA));
        inviteEnemyBtn.onClick.AddListener(() => Invite(ETeamId.TeamB));
        // Withdrawal is reported as an invite to Unknown, so listeners get ETeamId.Unknown for it.
        cancelInviteBtn.onClick.AddListener(() => Invite(ETeamId.Unknown));
        Refresh();
    }

    public void SetMode(ERTBattleMode battleMode)
    {
        mode = battleMode;
        Refresh();
    }

    public void SetInLock(bool locked)
    {
        inLock = locked;
        Refresh();
    }

    private void Invite(ETeamId teamId)
    {
        team = teamId;
        Refresh();
        onInvite.SafeInvoke(playerObject, teamId);
    }

    private void Refresh()
    {
        // Both invite buttons lock while an invitation is pending or the plate is locked, and the
        // cancel button shows only while a team is set; the ally button is hidden outside
        // TwoVsTwo.
        bool canInvite = team == ETeamId.Unknown && !inLock;

        inviteAllyBtn.gameObject.SetActive(mode == ERTBattleMode.TwoVsTwo);
        inviteAllyBtn.interactable = canInvite;
        inviteEnemyBtn.interactable = canInvite;
        cancelInviteBtn.gameObject.SetActive(team != ETeamId.Unknown);
    }
}
