/*
 * Keeps one persistent component that caches chat messages in lists sorted by date, and announces
 * what is new through static events. The global list and each dialogue's list are filled by asking
 * the server only for messages after the newest cached date, then merging by id so repeats are
 * dropped. Replies to sent messages come back through OnSent, are marked read and are merged the
 * same way. Start hooks the server's script messages for this class and for FriendsManager, waits
 * for login and begins the repeating global poll.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using Talnotor.DataTemplates.Chat;
using Talnotor.Extensions;
using Talnotor.Responses.Chat;
using UnityEngine;

// The chat's messages: the global log, polled every UI_CHAT_REFRESH_SECONDS, and the private dialogues,
// loaded on demand and added to by the server's CHAT_PRIVATE_MESSAGE.
public class ChatManager : MonoBehaviour
{
    private static ChatManager instance;
    private static int viewRadius = Constants.UI_CHAT_RADIUS_OPTIONS[0];
    private Dictionary<string, List<ChatMessage>> privateMessages = new Dictionary<string, List<ChatMessage>>();

    public static event Action<List<ChatMessage>> onNewGlobalMessage;
    public static event Action<string, List<ChatMessage>> onNewPrivateMessage;

    public static int ViewRadius
    {
        get { return viewRadius; }
        // Changing the radius empties the global log and reloads it, so messages fetched for
        // another radius are not kept; a reply still in flight for the old radius is dropped by
        // the check in RefreshGlobalChat.
        set
        {
            viewRadius = value;
            Instance.GlobalMessages.Clear();
            Instance.RefreshGlobalChat();
        }
    }

    public List<ChatMessage> GlobalMessages { get; private set; } = new List<ChatMessage>();

    public static ChatManager Instance
    {
        get
        {
            if (instance == null)
            {
                // AddComponent runs Awake at once, which sets instance, so the getter returns the
                // new component.
                new GameObject("ChatManager").AddComponent<ChatManager>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        // The first instance survives scene loads; any later one destroys its own object.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        GameSparksManager.Instance.MessageListener += OnScriptMessage;
        GameSparksManager.Instance.MessageListener += FriendsManager.OnScriptMessage;
        WaitForLogin();
        // InvokeRepeating finds the method by its name string, so renaming RefreshGlobalChat stops
        // the poll without a compile error.
        InvokeRepeating("RefreshGlobalChat", Constants.UI_CHAT_REFRESH_SECONDS, Constants.UI_CHAT_REFRESH_SECONDS);
    }

    private void OnDestroy()
    {
        // Only the kept instance unhooks the handlers that its Start added.
        if (instance == this && GameSparksManager.Instance != null)
        {
            GameSparksManager.Instance.MessageListener -= OnScriptMessage;
            GameSparksManager.Instance.MessageListener -= FriendsManager.OnScriptMessage;
        }
    }

    // GameSparksManager drops its login and logout listeners once called, so each adds the other again.
    private void WaitForLogin()
    {
        GameSparksManager.OnLogin += OnLoggedIn;
    }

    private void OnLoggedIn()
    {
        GameSparksManager.onLogout += WaitForLogin;
        FriendsManager.Refresh();
        RefreshGlobalChat();
    }

    public static void PostMessage(EChatType type, string message, string receiverId = null)
    {
        // Both spellings of the private type take the private route. Any other type posts globally
        // and ignores receiverId.
        if (type == EChatType.Private || type == EChatType.@private)
        {
            GameSparksManager.Instance.PrivateMessageSend(message, receiverId, x => Instance.OnSent(x, receiverId));
        }
        else
        {
            GameSparksManager.Instance.GlobalMessageSend(message, x => Instance.OnSent(x, null));
        }
    }

    /// <summary>
    /// Returns a copy of what is cached now, or an empty list for an unknown id, and asks the
    /// server for newer messages. Those arrive later through onNewPrivateMessage, not in the
    /// returned list.
    /// </summary>
    public static List<ChatMessage> GetPrivateMessages(string id)
    {
        List<ChatMessage> list;
        Instance.privateMessages.TryGetValue(id, out list);
        GameSparksManager.Instance.GetPrivateChatLog(id, LastDate(list), x =>
        {
            if (x != null && !x.HasErrors)
            {
                Instance.AddPrivate(id, x.Messages);
            }
        });
        return list != null ? new List<ChatMessage>(list) : new List<ChatMessage>();
    }

    public static void MarkAsRead(List<string> ids)
    {
        foreach (var list in Instance.privateMessages.Values)
        {
            // The |= keeps a message already read from being reset to unread; ids found in no
            // dialogue change nothing.
            list.ForEach(x => x.IsReaded |= ids.Contains(x.Id));
        }
    }

    private void RefreshGlobalChat()
    {
        if (GameSparksManager.IsLogged)
        {
            // The radius is captured so that a reply fetched before ViewRadius changed is dropped
            // and not mixed into the new log.
            int radius = viewRadius;
            GameSparksManager.Instance.GetGlobalChatLog(radius, LastDate(GlobalMessages), x =>
            {
                if (x != null && !x.HasErrors && radius == viewRadius)
                {
                    // This fires on every successful poll, with an empty list when nothing is new.
                    onNewGlobalMessage.SafeInvoke(AddNew(GlobalMessages, x.Messages));
                }
            });
        }
    }

    private void OnScriptMessage(ScriptMessage message)
    {
        // Only private-message codes are handled here; friend codes reach FriendsManager through
        // its own listener.
        if (message != null && message.ExtCode == Constants.GS_PRIVATE_MESSAGE)
        {
            var msg = new ChatMessage(message.Data);
            if (msg.Sender != null)
            {
                // The dialogue is keyed by the sender's id, so the messages a player sends and the
                // ones sent to them share one list.
                AddPrivate(msg.Sender.Id, new List<ChatMessage> { msg });
            }
        }
    }

    private void OnSent(ChatSendResponse response, string receiverId)
    {
        if (response == null || response.HasErrors || response.msg == null)
        {
            return;
        }
        response.msg.IsReaded = true;
        var sent = new List<ChatMessage> { response.msg };
        if (receiverId == null)
        {
            onNewGlobalMessage.SafeInvoke(AddNew(GlobalMessages, sent));
        }
        else
        {
            AddPrivate(receiverId, sent);
        }
    }

    /// <summary>
    /// Creates the dialogue list on first use; listeners hear only when at least one message was
    /// new.
    /// </summary>
    private void AddPrivate(string id, List<ChatMessage> messages)
    {
        if (!privateMessages.ContainsKey(id))
        {
            privateMessages[id] = new List<ChatMessage>();
        }
        var added = AddNew(privateMessages[id], messages);
        if (added.Count > 0)
        {
            onNewPrivateMessage.SafeInvoke(id, added);
        }
    }

    private static List<ChatMessage> AddNew(List<ChatMessage> list, List<ChatMessage> messages)
    {
        // A message whose Id is already cached is skipped, so a poll overlapping the previous one
        // adds nothing twice.
        var added = messages.FindAll(x => !list.Exists(y => y.Id == x.Id));
        list.AddRange(added);
        // The whole list is sorted again after each merge, so LastDate can read the newest message
        // from its end.
        list.Sort((a, b) => a.Date.CompareTo(b.Date));
        return added;
    }

    private static long LastDate(List<ChatMessage> list)
    {
        // Milliseconds from the Unix epoch to the last message's Date; e.g. a Date one second
        // after the epoch gives 1000. A missing or empty list gives 0.
        return list == null || list.Count == 0 ? 0 : (long)(list[list.Count - 1].Date - new DateTime(1970, 1, 1)).TotalMilliseconds;
    }
}
