using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using Talnotor.Responses;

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

    private static bool Succeeded(SimpleResponse response)
    {
        return response != null && !response.HasErrors && response.Suceeded;
    }

    private static void OnFriendsChanged(bool result, Action<bool> callback)
    {
        if (result)
        {
            GameSparksManager.Instance.GetFriendList(x =>
            {
                if (x != null && !x.HasErrors)
                {
                    FriendList = x.Friends;
                    PendingRequests = x.Pending;
                    onFriendsUpdated.SafeInvoke(FriendList);
                }
            });
        }
        callback.SafeInvoke(result);
    }
}
