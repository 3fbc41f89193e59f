/*
 * Base chat panel that renders ChatMessage rows and spacers into a scroll view and sends typed
 * text through an overridable PostMessage. Show runs InitChat, which by default clears all rows.
 * Subclasses then add messages through AddMessage, which skips ids that already have a row and
 * calls spacer hooks around each new row. Sending is throttled by a coroutine that blocks input
 * until the antispam delay passes, and each new batch scrolls the view to the bottom at the end of
 * the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Talnotor.Extensions;
using Talnotor.DataTemplates.Chat;

public class IngameChatUI : IngamePanel
{
    [SerializeField]
    protected ChatMessageUI itemPrefab;
    [SerializeField]
    protected List<ChatMessageSpacer> spacerPrefabs = new List<ChatMessageSpacer>();
    [SerializeField]
    protected ScrollRect scroll;
    [SerializeField]
    protected ChatInputUI input;
    [SerializeField]
    protected GameObject chatIcon;

    protected List<ChatMessageUI> messages = new List<ChatMessageUI>();
    protected List<ChatMessageSpacer> spacers = new List<ChatMessageSpacer>();
    [SerializeField]
    protected float antiSpamDelay = Constants.UI_CHAT_ANTISPAM_SECONDS;
    /// <summary>
    /// Non-null while a scroll is pending, so a burst of messages schedules only one scroll.
    /// </summary>
    protected Coroutine scrollRoutne;
    protected Coroutine antispamRoutine;

    public virtual EPanelType Type { get { return EPanelType.Unknown; } }
    public virtual string ChatTitle { get { return string.Empty; } }
    public virtual GameObject ChatIcon { get { return chatIcon; } }

    public virtual ChatMessage GetLatestMessage() { return null; }

    public override void Init()
    {
        input.onSend += OnMessageInput;
    }

    public override void Show()
    {
        base.Show();
        InitChat();

        // Reopening the panel cancels any pending antispam wait, so input is accepted right away.
        if (antispamRoutine != null)
        {
            StopCoroutine(antispamRoutine);
            antispamRoutine = null;
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    protected virtual void PostMessage(ChatInputUI.EReceiverType sendType, string message)
    {

    }

    protected virtual void SortItems()
    {
        // Coroutines cannot start on an inactive object, so no scroll is scheduled while the panel
        // is hidden.
        if (scrollRoutne == null && isActiveAndEnabled)
        {
            scrollRoutne = StartCoroutine(ScrollToBottom());
        }
    }

    protected virtual void InitChat() { Clear(); }

    protected virtual ChatMessageUI AddMessage(ChatMessage newMessage)
    {
        // A message whose id already has a row returns that row and adds nothing.
        var msgUI = messages.Find(x => x.MessageId == newMessage.Id);
        if (newMessage != null && msgUI == null)
        {
            AddSpacerBeforeMessage(newMessage);
            // Subclasses may swap itemPrefab before calling this to get other row types.
            msgUI = Instantiate(itemPrefab, scroll.content);
            msgUI.transform.localScale = Vector3.one;

            msgUI.Set(newMessage);
            messages.Add(msgUI);

            AddSpacerAfterMessage(newMessage);
        }
        return msgUI;
    }

    protected virtual void OnNewMessages(List<ChatMessage> messages)
    {
        // Empty batches neither add rows nor scroll.
        if (messages.Count > 0)
        {
            for (int i = 0; i < messages.Count; i++)
            {
                AddMessage(messages[i]);
            }
            SortItems();
        }
    }

    protected virtual void Clear()
    {
        messages.ForEach(x => Destroy(x.gameObject));
        messages.Clear();

        spacers.ForEach(x => { if (x != null) { Destroy(x.gameObject); } });
        spacers.Clear();
    }

    protected void OnMessageInput(ChatInputUI.EReceiverType sendType, string message)
    {
        // Input is ignored while the antispam coroutine runs or when the text is empty; the input
        // field is cleared only after a send.
        if (antispamRoutine == null && message.Length > 0)
        {
            PostMessage(sendType, message);
            antispamRoutine = StartCoroutine(AntiSpamTimer());
            input.ClearInput();
        }
    }

    protected IEnumerator AntiSpamTimer(System.Action onTimer = null)
    {
        if (antiSpamDelay > 0)
        {
            yield return new WaitForSeconds(antiSpamDelay);
            onTimer.SafeInvoke();
        }else
        {
            onTimer.SafeInvoke();
        }

        // Clearing the field is what lets input through again.
        antispamRoutine = null;
    }

    protected IEnumerator ScrollToBottom()
    {
        // Waits for the end of the frame so new rows are laid out before jumping; a normalized
        // position of 0 is the bottom.
        yield return new WaitForEndOfFrame();
        scroll.verticalNormalizedPosition = 0;
        scrollRoutne = null;
    }

    protected virtual void OnDestroy()
    {

    }

    protected virtual void AddSpacerBeforeMessage(ChatMessage msg)
    {
        // Picks a prefab of exactly ChatMessageSpacer, skipping subclasses such as date spacers.
        var spacerPrf = spacerPrefabs.Find(x => x != null && x.GetType().Equals(typeof(ChatMessageSpacer)));
        if (spacerPrf)
        {
            var spacer = Instantiate(spacerPrf, scroll.content);
            spacer.transform.localScale = Vector3.one;
            spacers.Add(spacer);
        }
    }

    protected virtual void AddSpacerAfterMessage(ChatMessage msg) { }

    protected virtual void Awake()
    {
        if (TalnotorManager.Instance != null)
        {
            antiSpamDelay = TalnotorManager.Instance.IngameSettings.ChatSettings.AntispamDelay;
        }
    }
}
