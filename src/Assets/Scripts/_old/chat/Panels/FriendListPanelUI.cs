/*
 * Shows a friends panel with two sections in the chat scroll view: pending friendship requests
 * under a request spacer at the top, then friends under a second spacer. FriendsManager events all
 * lead to OnSearchResponse, which rebuilds the requests section first and the friends section
 * second, because friend positions are offset by the request count. Rows are reused through
 * AddMessage's id lookup and pruned by DestroyNotInList when a player leaves the source list. Text
 * typed in the input filters the rows by name instead of being sent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Talnotor.Extensions;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Chat;

public class FriendListPanelUI : SearchPlayersPanelUI
{
    [SerializeField]
    protected ChatMessageUI requestPrefab;
    protected TextChatSpacer requestSpacer;
    protected TextChatSpacer friendsSpacer;
    /// <summary>
    /// The subset of messages that are request rows; its count sets the sibling offsets of the
    /// friends section.
    /// </summary>
    protected List<ChatMessageUI> requests = new List<ChatMessageUI>();
    /// <summary>
    /// Guards the FriendsManager subscriptions so repeated InitChat calls subscribe once; OnDestroy
    /// removes them.
    /// </summary>
    protected bool initialized = false;

    public override EPanelType Type { get { return EPanelType.FriendListPanel; } }
    public override string ChatTitle { get { return LocalizationManager.GetLocalizedString("screen.chat.type.friends.title"); } }

    public override void Init()
    {
        base.Init();
        // Each input change refilters the visible rows by the typed text.
        input.onInput += (t, m) => FilterList(m);
    }

    protected override void InitChat()
    {
        base.InitChat();
        input.SetInputPlaceholder(LocalizationManager.GetLocalizedString("screen.chat.input.friends.placeholder.text"));
        
        if (!initialized)
        {
            FriendsManager.onFriendsUpdated += OnSearchResponse;
            FriendsManager.onNewFriend += OnNewFriend;
            FriendsManager.onFriendshipRequest += OnFriendRequestReceived;
            // Builds both sections from FriendsManager's current lists; OnSearchResponse ignores
            // the empty list passed here.
            OnSearchResponse(new List<BasePlayerProfile>());
        }

        initialized = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        FriendsManager.onFriendsUpdated -= OnSearchResponse;
        FriendsManager.onNewFriend -= OnNewFriend;
        FriendsManager.onFriendshipRequest -= OnFriendRequestReceived;
    }

    protected void AddToBlacklist(BasePlayerProfile p)
    {
        if (p != null)
        {
            FriendsManager.AddToBlacklist(p.Id);
        }
    }

    /// <summary>
    /// Left empty so the InitChat that runs on every Show keeps the existing rows, which are then
    /// updated in place rather than rebuilt.
    /// </summary>
    protected override void Clear()
    {

    }

    protected void OnFriendRequestReceived(BasePlayerProfile data)
    {
        AddRequests(FriendsManager.PendingRequests);
    }

    protected void OnNewFriend(BasePlayerProfile p)
    {
        if (p != null)
        {
            // When a friend is added, request rows for players who are no longer pending are
            // removed from both lists before the friends section is rebuilt.
            DestroyNotInList(ref requests, FriendsManager.PendingRequests, typeof(FriendshipChatMessageUI));
            DestroyNotInList(ref messages, FriendsManager.PendingRequests, typeof(FriendshipChatMessageUI));
        }

        AddFriends(FriendsManager.FriendList);
    }

    protected override void OnSearchResponse(List<BasePlayerProfile> list)
    {
        // The incoming list is ignored. Requests are rebuilt first because AddFriends places its
        // rows after requests.Count.
        OnFriendRequestReceived(null);
        OnNewFriend(null);
    }

    protected void AddRequests(List<BasePlayerProfile> list)
    {
        list = list != null ? list : new List<BasePlayerProfile>();
        var rqstSpcr = GetRequestsSpacer();
        // The request spacer takes index 0, and request rows take indexes 1 to n.
        rqstSpcr.transform.SetAsFirstSibling();

        if (list.Count > 0)
        {
            DestroyNotInList(ref requests, list, typeof(FriendshipChatMessageUI));
            DestroyNotInList(ref messages, list, typeof(FriendshipChatMessageUI));
            list.Sort((a, b) => a.VisibleName.CompareTo(b.VisibleName));

            var temp = itemPrefab;
            itemPrefab = requestPrefab;
            for (int i = 0; i < list.Count; i++)
            {
                var player = list[i];
                var message = LocalizationManager.BuildString("screen.all.level.label", player.Level);
                // The player's Id is the first ChatMessage argument, the value DestroyNotInList
                // matches against MessageId, so an existing row for that player is returned
                // instead of a new one.
                var item = AddMessage(new ChatMessage(player.Id, player, message, GameSparksManager.ServerTime.GetEpochMilliseconds()));

                // Only newly created rows get accept and reject handlers; a reused row already has
                // them, so a rebuild adds no duplicates.
                if (!requests.Contains(item))
                {
                    requests.Add(item);
                    var rqstUI = item as FriendshipChatMessageUI;
                    if (rqstUI != null)
                    {
                        // The callback re-enables the row's buttons once the server answers,
                        // whatever the result.
                        rqstUI.onAcceptFriendship += x => FriendsManager.AcceptFriendship(x.Id, (res) => { rqstUI.SetInteractible(true); });
                        rqstUI.onRejectFriendship += x => FriendsManager.RejectFriendship(x.Id, (res) => { rqstUI.SetInteractible(true); });
                    }
                }

                item.transform.SetSiblingIndex(i + 1);
            }
            // Restores the friend row prefab so later AddMessage calls, including those in
            // AddFriends, create friend rows.
            itemPrefab = temp;
        }
        else
        {
            // With no pending requests, all request rows are removed from messages and destroyed,
            // leaving only the spacer.
            messages.RemoveAll(x => requests.Contains(x));
            requests.ForEach(x => Destroy(x.gameObject));
            requests.Clear();
        }
    }

    protected void AddFriends(List<BasePlayerProfile> list)
    {
        list = list != null ? list : new List<BasePlayerProfile>();
        var frndsSpcr = GetFriendsSpacer();
        // The friends spacer sits right after the requests: with 2 requests it is at index 3, and
        // friends start at index 4.
        frndsSpcr.transform.SetSiblingIndex(requests.Count + 1);

        if (list.Count > 0)
        {
            DestroyNotInList(ref messages, list, typeof(FriendChatMessageUI));
            list.Sort((a, b) => a.VisibleName.CompareTo(b.VisibleName));
            for (int i = 0; i < list.Count; i++)
            {
                var player = list[i];
                var message = LocalizationManager.BuildString("screen.all.level.label", player.Level);
                var item = AddMessage(new ChatMessage(player.Id, player, message, GameSparksManager.ServerTime.GetEpochMilliseconds()));
                var frndUI = item as FriendChatMessageUI;
                if (frndUI != null)
                {
                    // Unsubscribing before subscribing keeps exactly one handler on a row that
                    // AddMessage returned again.
                    frndUI.onRemoveFriend -= RemoveFriend;
                    frndUI.onRemoveFriend += RemoveFriend;
                }
                item.transform.SetSiblingIndex(i + requests.Count + 2);
            }
        }
        else
        {
            // With no friends, every row that is not a request row is removed and destroyed.
            var rmList = messages.FindAll(x => !requests.Contains(x));
            messages.RemoveAll(x => rmList.Contains(x));
            rmList.ForEach(x => Destroy(x.gameObject));
        }
    }

    protected TextChatSpacer GetRequestsSpacer()
    {
        if (requestSpacer == null)
        {
            requestSpacer = CreateSpacer(LocalizationManager.GetLocalizedString("server.messages.friends.request.title"));
        }
        return requestSpacer;
    }

    protected TextChatSpacer GetFriendsSpacer()
    {
        if (friendsSpacer == null)
        {
            friendsSpacer = CreateSpacer(LocalizationManager.GetLocalizedString("screen.chat.type.friends.allfriendsspacer.title"));
        }
        return friendsSpacer;
    }

    protected TextChatSpacer CreateSpacer(string title)
    {
        // Uses the first spacer prefab that is a TextChatSpacer; if there is none, null is
        // returned.
        var spacerPrf = spacerPrefabs.Find(x => x is TextChatSpacer);
        var spacer = spacerPrf ? Instantiate(spacerPrf, scroll.content) as TextChatSpacer : null;
        if (spacer != null)
        {
            spacer.transform.localScale = Vector3.one;
            spacer.Set(title);
            return spacer;
        }
        return null;
    }

    protected int DestroyNotInList(ref List<ChatMessageUI> dstList, List<BasePlayerProfile> srcList, System.Type msgType)
    {
        // Selects rows of exactly msgType, excluding subclasses, whose MessageId matches no
        // profile Id in srcList; these are removed from the list and their objects destroyed.
        var rmList = dstList.FindAll(x => x.GetType() == msgType && !srcList.Exists(y => y.Id == x.MessageId));
        if (rmList != null && rmList.Count > 0)
        {
            dstList.RemoveAll(x => rmList.Contains(x));
            rmList.ForEach(x => Destroy(x.gameObject));
        }

        return 0;
    }

    protected void RemoveFriend(BasePlayerProfile p)
    {
        if (p != null)
        {
            FriendsManager.BreakFriendship(p.Id, (x) =>
            {
                if (x)
                {
                    // On success, both sections are rebuilt from FriendsManager's lists.
                    OnSearchResponse(FriendsManager.FriendList);
                }
            });
        }
    }

    protected void FilterList(string filter)
    {
        // Case-insensitive substring match on the sender's name; an empty filter matches every
        // row. Spacers are never hidden.
        messages.ForEach(x => x.gameObject.SetActive(x.Message.Sender.VisibleName.ToLower().Contains(filter.ToLower())));
    }

    /// <summary>
    /// Left empty, because input in this panel only filters.
    /// </summary>
    protected override void PostMessage(ChatInputUI.EReceiverType sendType, string message)
    {

    }
}
