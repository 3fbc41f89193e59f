/*
 * A chat message row for a blacklisted sender; its undo button raises onUndo with the message's
 * sender.
 */
using System;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class BlacklistChatMessageUI : ChatMessageUI
{
    [SerializeField]
    protected Button undoBtn;

    public event Action<BasePlayerProfile> onUndo;

    protected override void Awake()
    {
        base.Awake();
        undoBtn.onClick.AddListener(() =>
        {
            onUndo.SafeInvoke(Message.Sender);
        });
    }
}
