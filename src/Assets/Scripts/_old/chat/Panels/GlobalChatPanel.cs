/*
 * Shows the global chat feed with a dropdown that chooses the view radius ChatManager uses. Show
 * fills the dropdown before the base Show runs InitChat, since InitChat reads the dropdown's
 * selected value. Each InitChat reloads all global messages. A date spacer is inserted whenever a
 * message falls on a later day than the one before it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Talnotor.DataTemplates.Chat;

public class GlobalChatPanelUI : IngameChatUI
{
    [SerializeField]
    private Dropdown viewRadius;

    protected List<int> psbRadiuses = new List<int>();
    /// <summary>
    /// Day of the last date spacer. The default DateTime is the earliest possible value, so after a
    /// reset the first message always gets a date spacer.
    /// </summary>
    protected System.DateTime lastMsgDate = new System.DateTime();

    public override EPanelType Type { get { return EPanelType.GlobalChatPanel; } }
    public override string ChatTitle { get { return LocalizationManager.GetLocalizedString("screen.chat.type.global.title"); } }

    public override void Show()
    {
        SetViewRadiuses();
        base.Show();
        // Live global messages are received only while shown; Hide removes the handler.
        ChatManager.onNewGlobalMessage += OnNewMessages;
    }

    public override void Hide()
    {
        base.Hide();
        ChatManager.onNewGlobalMessage -= OnNewMessages;
    }

    protected void SetViewRadiuses()
    {
        viewRadius.ClearOptions();
        // Clearing old listeners lets repeated Show calls leave a single handler.
        viewRadius.onValueChanged.RemoveAllListeners();
        psbRadiuses = Constants.UI_CHAT_RADIUS_OPTIONS;
        var options = new List<Dropdown.OptionData>();
        for (int i = 0; i < Constants.UI_CHAT_RADIUS_OPTIONS.Count; i++)
        {
            var v = Constants.UI_CHAT_RADIUS_OPTIONS[i];

            // A zero or negative radius is labelled with an infinity sign.
            if (v > 0)
            {
                options.Add(new Dropdown.OptionData(string.Format("{0} {1}", v, string.Empty)));
            }
            else
            {
                options.Add(new Dropdown.OptionData(string.Format("{0} {1}", "∞", string.Empty)));
            }
        }
        viewRadius.AddOptions(options);
        viewRadius.onValueChanged.AddListener(OnViewRadiusChanged);
    }

    protected void OnViewRadiusChanged(int idx)
    {
        if (idx >= 0 && idx < psbRadiuses.Count)
        {
            ChatManager.ViewRadius = psbRadiuses[idx];
            // Reloads the feed so it reflects the new radius.
            InitChat();
        }
    }

    protected override void InitChat()
    {
        base.InitChat();
        lastMsgDate = new System.DateTime();
        OnNewMessages(ChatManager.Instance.GlobalMessages);

        // If ChatManager's radius differs from the selected option, the dropdown moves to that
        // radius's index, or to 0 when the radius is absent. In the absent case 0 differs from -1,
        // so option 0 is applied and the chat reloads again.
        if (ChatManager.ViewRadius != Constants.UI_CHAT_RADIUS_OPTIONS[viewRadius.value])
        {
            var i = Constants.UI_CHAT_RADIUS_OPTIONS.IndexOf(ChatManager.ViewRadius);
            viewRadius.value = i < 0 ? 0 : i;
            viewRadius.RefreshShownValue();
            if (viewRadius.value != i)
            {
                OnViewRadiusChanged(viewRadius.value);
            }
        }
    }

    protected override void PostMessage(ChatInputUI.EReceiverType sendType, string message)
    {
        ChatManager.PostMessage(EChatType.Global, message);
    }

    protected override void AddSpacerBeforeMessage(ChatMessage msg)
    {
        if (msg != null)
        {
            var d = msg.Date;
            // Only calendar days are compared; a later message on the same day gets the base plain
            // spacer instead.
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
