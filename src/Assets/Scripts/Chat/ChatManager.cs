using System;
using System.Collections.Generic;
using Talnotor.DataTemplates.Chat;
using Talnotor.Extensions;
using Talnotor.Responses.Chat;
using UnityEngine;

public class ChatManager : MonoBehaviour
{
    private static ChatManager instance;
    private Dictionary<string, List<ChatMessage>> privateMessages = new Dictionary<string, List<ChatMessage>>();

    public static event Action<List<ChatMessage>> onNewGlobalMessage;
    public static event Action<string, List<ChatMessage>> onNewPrivateMessage;

    public static int ViewRadius { get; set; } = Constants.UI_CHAT_RADIUS_OPTIONS[0];

    public List<ChatMessage> GlobalMessages { get; private set; } = new List<ChatMessage>();

    public static ChatManager Instance
    {
        get
        {
            if (instance == null)
            {
                new GameObject("ChatManager").AddComponent<ChatManager>();
            }
            return instance;
        }
    }

    private void Awake()
    {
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

    public static void PostMessage(EChatType type, string message, string receiverId = null)
    {
        if (type == EChatType.Private || type == EChatType.@private)
        {
            GameSparksManager.Instance.PrivateMessageSend(message, receiverId, x => Instance.OnSent(x, receiverId));
        }
        else
        {
            GameSparksManager.Instance.GlobalMessageSend(message, x => Instance.OnSent(x, null));
        }
    }

    public static List<ChatMessage> GetPrivateMessages(string id)
    {
        List<ChatMessage> list;
        return Instance.privateMessages.TryGetValue(id, out list) ? new List<ChatMessage>(list) : new List<ChatMessage>();
    }

    public static void MarkAsRead(List<string> ids)
    {
    }

    private void OnSent(ChatSendResponse response, string receiverId)
    {
        if (response == null || response.HasErrors || response.msg == null)
        {
            return;
        }
        var sent = new List<ChatMessage> { response.msg };
        if (receiverId == null)
        {
            GlobalMessages.Add(response.msg);
            onNewGlobalMessage.SafeInvoke(sent);
        }
        else
        {
            if (!privateMessages.ContainsKey(receiverId))
            {
                privateMessages[receiverId] = new List<ChatMessage>();
            }
            privateMessages[receiverId].Add(response.msg);
            onNewPrivateMessage.SafeInvoke(receiverId, sent);
        }
    }
}
