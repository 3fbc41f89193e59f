/*
 * Shows a one-to-one conversation with ChatUser. InitChat loads that user's stored messages, and
 * while the panel is shown it appends live private messages whose id matches that user. Showing
 * also marks every loaded unread message as read. A date spacer comes before the first message of
 * each later day.
 */
using System.Collections.Generic;
using System.Linq;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Chat;
using UnityEngine;

public class PrivateChatUI : IngameChatUI
{
    protected System.DateTime lastMsgDate = new System.DateTime();

    public BasePlayerProfile ChatUser { get; protected set; }
    public override string ChatTitle { get { return ChatUser == null ? null : ChatUser.VisibleName; } }
    public string ChatId { get { return ChatUser == null ? null : ChatUser.Id; } }

    /// <summary>
    /// Public entry point used by the dialogue panel: sets the partner, then clears and reloads the
    /// rows for that partner.
    /// </summary>
    public virtual void InitChat(BasePlayerProfile player)
    {
        ChatUser = player;
        InitChat();
    }

    public override void Show()
    {
        base.Show();
        ChatManager.onNewPrivateMessage += OnNewMessages;
        // Only rows loaded so far are marked read; messages that arrive later while shown are not
        // marked here.
        var unreaded = messages.Where(x => !x.Message.IsReaded).Select(x => x.MessageId).ToList();
        ChatManager.MarkAsRead(unreaded);
    }

    public override void Hide()
    {
        base.Hide();
        ChatManager.onNewPrivateMessage -= OnNewMessages;
    }

    public void PostMessage(string message)
    {
        PostMessage(ChatInputUI.EReceiverType.All, message);
    }

    protected override void InitChat()
    {
        base.InitChat();
        // Reset so the first reloaded message gets a date spacer.
        lastMsgDate = new System.DateTime();

        if (ChatUser != null)
        {
            OnNewMessages(ChatManager.GetPrivateMessages(ChatUser.Id));
        }
    }

    protected virtual void OnNewMessages(string id, List<ChatMessage> messages)
    {
        // Private-message events carry a conversation id, and batches for other users are ignored.
        if (ChatUser != null && ChatUser.Id == id)
        {
            OnNewMessages(messages);
        }
    }

    protected override void PostMessage(ChatInputUI.EReceiverType sendType, string message)
    {
        if (ChatUser != null)
        {
            // A message is sent only when a partner is set.
            ChatManager.PostMessage(EChatType.Private, message, ChatUser.Id);
        }
    }

    protected override void AddSpacerBeforeMessage(ChatMessage msg)
    {
        if (msg != null)
        {
            var d = msg.Date;
            if (d.Date > lastMsgDate.Date)
            {
                lastMsgDate = d;
                var spacerPrf = spacerPrefabs.Find(x => x is ChatMessageDateSpacer);
                if (spacerPrf != null)
                {
                    var spacer = Instantiate(spacerPrf, scroll.content) as ChatMessageDateSpacer;
                    spacer.transform.localScale = Vector3.one;
                    spacers.Add(spacer);
                    spacer.Set(d);
                }
            }
            else
            {
                base.AddSpacerBeforeMessage(msg);
            }
        }
    }
}
