/*
 * Screen that lists the player's friends and starts a squad with one of them. Start asks the
 * GameSparks manager for the friend list, and the reply resizes the pool of SquadListItem rows and
 * fills them in order. Pressing a row's invite creates a squad with that friend, shows a waiting
 * screen and listens on the squad for a join or a dismissal. Either event removes this screen.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Coop;
using Talnotor.Responses;
using UnityEngine;
using UnityEngine.EventSystems;

public class CreateSquad : IngameScreen
{
    //
    //- EDITOR
    [SerializeField]
    private GameObject      ItemPrefab;

    [SerializeField]
    private Transform       ItemsContainer;

    private static Action   OnScreenClosedAction;

    protected string                itemsButtonTitle    = "Invite";
    protected List<SquadListItem>   Items               = new List<SquadListItem>();

    //
    // Panel
    public void Back()
    {
        ScreensManager.GoBack();
        ScreensManager.RemoveScreen(EScreenType.CreateSquadScreen);
    }


    //
    // private methods
    private void OnListReceived(GetPlayerFriendsResponse response)
    {
        CheckItemsCount(response.RawList.Count);

        for (int i = 0; i < response.RawList.Count; i++)
        {
            // Parse fills the existing profile in place, so the PlayerData setter's refresh does
            // not run and the row is refreshed by hand.
            Items[i].PlayerData.Parse(response.RawList[i]);
            Items[i].Refresh();
        }
    }

    /// <summary>
    /// Rows are pooled. Missing rows are cloned from the prefab with an empty profile, the invite
    /// title and the click handler, and extra rows are destroyed from the front.
    /// </summary>
    protected virtual void CheckItemsCount(int count)
    {
        if (Items.Count < count)
        {
            while (Items.Count < count)
            {
                GameObject g = Instantiate(ItemPrefab);
                g.transform.SetParent(ItemsContainer);
                g.transform.localScale = Vector3.one;
                g.transform.localPosition = Vector3.zero;

                SquadListItem item = g.GetComponent<SquadListItem>();
                item.PlayerData = new FriendProfile();
                item.SetButtonTitle(itemsButtonTitle);

                item.clickEvent.AddListener(OnFriendItemClick);
                Items.Add(item);
            }
        }
        else if (Items.Count > count)
        {
            while (Items.Count > count)
            {
                SquadListItem item = Items[0];
                Items.RemoveAt(0);
                Destroy(item.gameObject);
            }
        }
    }

    public void Refresh()
    {
        GameSparksManager.Instance.GetPlayerFriends(OnListReceived);
    }

    public virtual void Start()
    {
        Refresh();
    }

    //
    // events
    protected virtual void OnFriendItemClick(SquadListItem item)
    {
        List<string> ids    = new List<string>();
        ids.Add(item.PlayerData.Id);

        SquadData.CreateSquad(ids, (x) =>
        {
            // The callback passed here hides the waiting screen and updates the squad data.
            WaitingScreenManager.ShowGlobal(60, "Waiting for ally", () =>
            {
                WaitingScreenManager.HideGlobal();
                GameData.Instance.UpdateSquadData();
            });

            GameData.Instance.Squad.Reset();
            GameData.Instance.Squad.Parse(x.Data);
            // Both handlers are removed again in OnSquadFinished, so a join or a dismissal ends
            // the wait only once.
            GameData.Instance.Squad.OnDissmissed += OnSquadFinished;
            GameData.Instance.Squad.OnMemberJoined += OnSquadCreated;
        });
    }

    private void OnSquadFinished(SquadData squad)
    {
        squad.OnDissmissed      -= OnSquadFinished;
        squad.OnMemberJoined    -= OnSquadCreated;

        ScreensManager.RemoveScreen(EScreenType.CreateSquadScreen);
        WaitingScreenManager.HideGlobal();
    }


    private void OnSquadCreated(List<PlayerProfile> member)
    {
        OnSquadFinished(GameData.Instance.Squad);
        GameMapManager.Instance.CheckPartyMode();
    }
}
