/*
 * Lists the player's friends as invite plates for a battle. Show subscribes to FriendsManager
 * updates and fills the list at once from the current friend list; Hide unsubscribes. Each update
 * adds or refreshes plates, sorts them by visible name, reorders them on screen to match, and
 * hides offline friends. Invite events from each plate are forwarded through OnInvite, and
 * LockInvite sets the lock state on every invite plate.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Extensions;

public class BattleFriendsListPanelUI : PlayerListUI
{
    public Action<BasePlayerProfile, ETeamId> OnInvite;

    protected void OnFriendsResponse(List<BasePlayerProfile> friends)
    {
        if (friends != null)
        {
            friends.ForEach(x => 
            {
                AddItem(x); 
            });

            items.Sort((a, b) =>
            {
                return a.playerObject.VisibleName.CompareTo(b.playerObject.VisibleName);
            });

            for (int i = 0; i < items.Count; i++)
            {
                // Sorting the list alone doesn't move the GameObjects; setting the sibling index
                // makes the layout follow the sorted order.
                items[i].transform.SetSiblingIndex(i);
                items[i].gameObject.SetActive(items[i].playerObject.Online);
            }
        }
    }
    
    public override PlayerPlateUI AddItem(BasePlayerProfile p)
    {
        // When the prefab isn't an invite plate, the base class still adds the plate, but this
        // method returns null.
        var plate = base.AddItem(p) as PlayerPlateInviteBattleWithFriendsUI;
        if (plate != null)
        {
            plate.onInvite += OnInviteChanged;
            plate.SetMode(GameData.Instance.selectedDuelMode);
        }

        return plate;
    }
    
    protected virtual void OnInviteChanged(BasePlayerProfile p, ETeamId team)
    {
        OnInvite.SafeInvoke(p, team);
    }

    public void LockInvite(bool locked)
    {
        items.ForEach(x =>
        {
            PlayerPlateInviteBattleWithFriendsUI plate = x as PlayerPlateInviteBattleWithFriendsUI;
            if (plate != null)
            {
                plate.SetInLock(locked);
            }
        });
    }
    
    public override void Show()
    {
        base.Show();
        FriendsManager.onFriendsUpdated += OnFriendsResponse;
        OnFriendsResponse(FriendsManager.FriendList);
    }

    public override void Hide()
    {
        base.Hide();
        FriendsManager.onFriendsUpdated -= OnFriendsResponse;
    }
}
