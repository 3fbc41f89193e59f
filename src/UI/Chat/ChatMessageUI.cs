/*
 * Views for chat entries. PrivateDialogueButton lists one private-chat sender with a message
 * counter, and ChatMessageUI is the base row that shows a ChatMessage's sender name and text.
 * PrivateDialogueElementUI extends that row with the sender's profile icon but is marked obsolete
 * as an error, so any reference to it fails to compile.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Chat;
using Talnotor.DataTemplates.ProfileIcon;

public class PrivateDialogueButton : MonoBehaviour
{
   
    [SerializeField]
    private Text displayNameText;

    [SerializeField]
    private Text countText;

    private BasePlayerProfile sender;
    public Action<BasePlayerProfile> onBtnClick;

    private int count = 1;
    
    public void Set(BasePlayerProfile sender)
    {
        // A newly assigned sender starts at one message.
        this.count = 1;
        this.sender = sender;
        this.displayNameText.text = this.sender.VisibleName;
        this.countText.text = this.count.ToString();
    }

    public BasePlayerProfile GetSender()
    {
        return this.sender;
    }

    public void AddCounter()
    {
        // Each call bumps the count and refreshes the label.
        ++this.count;
        this.countText.text = this.count.ToString();
    }

    public void BtnClose()
    {
        this.gameObject.SetActive(false);
        // Deactivating first hides the button at once, since Destroy only takes effect at the end
        // of the frame.
        Destroy(this.gameObject);
    }

    public void OnBtnClick()
    {
        Debug.LogWarning("OnBtnClick()");
        if (this.onBtnClick != null)
        {
            this.onBtnClick(this.sender);
        }
        else
        {
            Debug.LogWarning("onBtnClick is null");
        }
        // After the click the counter resets to zero and its label is blanked rather than showing
        // 0.
        this.count = 0;
        this.countText.text = string.Empty;

    }

    
}

[Obsolete("This class is no longer in use", true)]
public class PrivateDialogueElementUI : ChatMessageUI {
	[SerializeField]
	protected Image avatar;

	public override void Set (ChatMessage m) {
		base.Set (m);
		// The sprite is applied whenever the lookup calls back; the bool argument is not checked.
		ProfileIconsManager.Instance.GetIcon(m.Sender, (b, s) => {
			avatar.sprite = s;
		});
	}
}

public class ChatMessageUI : MonoBehaviour
{
    [SerializeField]
    protected Text displayNameText;
    [SerializeField]
    protected Text messageText;

    public ChatMessage Message { get; protected set; }
    public string MessageId { get { return Message != null ? Message.Id : null; } }
    public string SenderId { get { return Message != null && Message.Sender != null ? Message.Sender.Id : null; } }

    protected virtual void Awake()
    {
    }

    public virtual void Set(ChatMessage m)
    {
        Message = m;
        // A message without a sender gets an empty name instead of throwing, but m itself must not
        // be null.
        displayNameText.text = m.Sender != null ? m.Sender.VisibleName : string.Empty;
        messageText.text = m.Text;
    }

    public virtual bool IsMyMessage()
    {
        // Returns false when the message, its sender or the sender id is missing.
        return SenderId != null && SenderId == GameSparksManager.UserId;
    }
}
