/*
 * Hosts several private conversations as tabs, each controlling its own PrivateChatUI instance
 * created under chatContainer. The panel itself renders no rows: AddMessage, Clear, OnNewMessages
 * and SortItems are emptied. Typed text goes to ChatWith, the chat of the selected tab, which the
 * tab control's selection event keeps current. Closing a tab asks for confirmation before its chat
 * is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using Talnotor.DataTemplates.Chat;

public class PrivateDialoguePanelUI : IngameChatUI
{
    [SerializeField]
    protected TabControls tabControl;
    [SerializeField]
    protected PrivateChatUI chatPrefab;
    [SerializeField]
    protected RectTransform chatContainer;

    public PrivateChatUI ChatWith { get; protected set; }
    protected List<PrivateChatUI> prvtChats = new List<PrivateChatUI>();

    public override EPanelType Type { get { return EPanelType.PrivateChatPanel; } }
    public override string ChatTitle { get { return LocalizationManager.GetLocalizedString("screen.chat.type.private.title"); } }

    public virtual void Init(BasePlayerProfile player)
    {
        Init();
        OpenChatWith(player, true);
    }

    public void OpenChatWith(BasePlayerProfile player, bool switchTo)
    {
        if (player != null)
        {
            // Looks for an open tab whose chat already belongs to this player, so opening the same
            // player again reuses that tab.
            var tab = tabControl.Tabs.Find(x=> 
                {
                    var t = x as ChatTabUI;
                    return t != null && (t.ControlledPanel as PrivateChatUI).ChatId == player.Id; 
                }) as ChatTabUI;
            if (tab == null)
            {
                // A new tab gets its own chat instance, which is initialized for the player and
                // bound to the tab.
                tab = tabControl.AddTab() as ChatTabUI;
                if (tab != null)
                {
                    tab.onCloseTab += OnCloseTab;
                    var chat = Instantiate(chatPrefab, chatContainer);
                    prvtChats.Add(chat);
                    chat.InitChat(player);
                    tab.Set(chat);
                }
            }

            // With switchTo false, the tab opens without being selected.
            if (switchTo)
            {
                tabControl.SwitchTo(tab);
            }
        }
    }

    protected override void InitChat()
    {
        if (ChatWith != null)
        {
            // Reloads the selected chat instead of this panel's own rows.
            ChatWith.InitChat(ChatWith.ChatUser);
        }
    }

    protected override ChatMessageUI AddMessage(ChatMessage newMessage)
    {
        return null;
    }

    protected override void Clear()
    {
        
    }

    public override void Init()
    {
        base.Init();
        // Keeps ChatWith pointing at the chat of the newly selected tab.
        tabControl.onSelectionChanged += (oldTab, newTab) => ChatWith = (newTab as ChatTabUI).ControlledPanel as PrivateChatUI;
    }

    protected override void OnNewMessages(List<ChatMessage> messages)
    {
        
    }

    protected override void PostMessage(ChatInputUI.EReceiverType sendType, string message)
    {
        if (ChatWith != null)
        {
            ChatWith.PostMessage(message);
        }
    }

    protected override void SortItems()
    {
        
    }

    public override ChatMessage GetLatestMessage() { return null; }

    protected void OnCloseTab(ChatTabUI tab, System.Action onClose)
    {
        ScreensManager.ShowTwoButtonsPopup(LocalizationManager.GetLocalizedString("screen.privatechat.tabclose.prompt.title"), LocalizationManager.GetLocalizedString("screen.privatechat.tabclose.prompt.text"), 
            (x)=> 
            {
                if (x)
                {
                    // On confirm, the chat object is destroyed and the tab removed, then ChatWith
                    // follows the tab control's new selection or becomes null.
                    Destroy(tab.ControlledPanel.gameObject);
                    tabControl.RemoveTab(tab);
                    ChatWith = tabControl.Selected != null ? (tabControl.Selected as ChatTabUI).ControlledPanel as PrivateChatUI : null;
                }else
                {
                    // The callback passed with the close request runs only when the prompt is
                    // declined.
                    onClose.SafeInvoke();
                }
            });
    }

    public override void Show()
    {
        // base.Show runs InitChat, which reloads the selected chat before that chat is shown.
        base.Show();

        if (ChatWith != null)
        {
            ChatWith.Show();
        }
    }
}
