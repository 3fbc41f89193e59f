/*
 * Wraps the server's friend, blacklist and mute-list calls and keeps the last fetched friend and
 * pending lists in static properties. Accepting, rejecting or breaking a friendship starts a
 * refetch of both lists on success, then passes the bool result to the caller. ChatManager routes
 * server script messages here; each of the three friend codes starts a refetch. For a request or
 * an acceptance, the event then gets the matching profile from the new lists, or else the one
 * parsed from the message.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using Talnotor.Responses;

// The friends and pending friendship requests (FRIEND_GET_LIST), refreshed after each change and on the server's friend messages.
public static class FriendsManager
{
    public static List<BasePlayerProfile> FriendList { get; private set; } = new List<BasePlayerProfile>();
    public static List<BasePlayerProfile> PendingRequests { get; private set; } = new List<BasePlayerProfile>();

    public static event Action<List<BasePlayerProfile>> onFriendsUpdated;
    public static event Action<BasePlayerProfile> onNewFriend;
    public static event Action<BasePlayerProfile> onFriendshipRequest;

    public static bool HasFriend(string id)
    {
        return FriendList.Exists(x => x.Id == id);
    }

    public static void OfferFriendship(string id, Action<bool> callback)
    {
        // Offering changes neither cached list, so no refetch follows.
        GameSparksManager.Instance.AddFriend(id, x => callback.SafeInvoke(Succeeded(x)));
    }

    public static void AcceptFriendship(string id, Action<bool> callback)
    {
        GameSparksManager.Instance.AcceptFriendship(id, x => OnFriendsChanged(Succeeded(x), callback));
    }

    public static void RejectFriendship(string id, Action<bool> callback)
    {
        GameSparksManager.Instance.DeclineFriendship(id, x => OnFriendsChanged(Succeeded(x), callback));
    }

    public static void BreakFriendship(string id, Action<bool> callback)
    {
        // This call hands back a bool directly, so Succeeded is not applied.
        GameSparksManager.BreakFriendship(id, x => OnFriendsChanged(x, callback));
    }

    public static void AddToBlacklist(string id, Action<FindPlayerResponse> callback = null)
    {
        GameSparksManager.Instance.Blacklist(id, callback);
    }

    public static void GetBlackList(Action<FindPlayerResponse> callback)
    {
        GameSparksManager.Instance.GetBlacklist(callback);
    }

    public static void RemoveFromBlackList(string id, Action<FindPlayerResponse> callback)
    {
        GameSparksManager.Instance.Whitelist(id, callback);
    }

    public static void GetMuteList(Action<FindPlayerResponse> callback)
    {
        GameSparksManager.Instance.GetBanList(callback);
    }

    public static void RemoveFromMuteList(string id, Action<FindPlayerResponse> callback)
    {
        GameSparksManager.Instance.UnBan(id, callback);
    }

    /// <summary>
    /// A null reply, a reply with errors or one not marked Suceeded all count as failure.
    /// </summary>
    private static bool Succeeded(SimpleResponse response)
    {
        return response != null && !response.HasErrors && response.Suceeded;
    }

    public static void Refresh(Action onRefreshed = null)
    {
        GameSparksManager.Instance.GetFriendList(x =>
        {
            if (x != null && !x.HasErrors)
            {
                // The lists are replaced, not merged; a failed fetch keeps the old ones and fires
                // no event.
                FriendList = x.Friends;
                PendingRequests = x.Pending;
                onFriendsUpdated.SafeInvoke(FriendList);
                onRefreshed.SafeInvoke();
            }
        });
    }

    public static void OnScriptMessage(ScriptMessage message)
    {
        if (message == null)
        {
            return;
        }
        var player = new BasePlayerProfile(message.Data);
        switch (message.ExtCode)
        {
            case Constants.GS_FRIEND_REQUEST_MESSAGE:
                // The event waits for the refetch so that listeners get the listed profile with
                // its fresh fields when the server includes it.
                Refresh(() => onFriendshipRequest.SafeInvoke(PendingRequests.Find(x => x.Id == player.Id) ?? player));
                break;
            case Constants.GS_FRIEND_ACCEPTED_MESSAGE:
                Refresh(() => onNewFriend.SafeInvoke(FriendList.Find(x => x.Id == player.Id) ?? player));
                break;
            case Constants.GS_FRIEND_REMOVED_MESSAGE:
                Refresh();
                break;
        }
    }

    private static void OnFriendsChanged(bool result, Action<bool> callback)
    {
        if (result)
        {
            Refresh();
        }
        // The callback also runs on failure; on success it is invoked right after the refetch is
        // started, not from its reply.
        callback.SafeInvoke(result);
    }
}
