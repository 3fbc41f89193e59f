/*
 * Chat input row that reports typing and sending as events tagged with a receiver type. Awake
 * wires the field's value changes to onInput and the send button to onSend, each with the current
 * text, and subclasses choose the receiver by overriding Type.
 */
using System;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class ChatInputUI : MonoBehaviour
{
    public enum EReceiverType
    {
        All,
        Team
    }

    [SerializeField]
    protected InputField input;
    [SerializeField]
    protected Button sendBtn;

    public event Action<EReceiverType, string> onSend;
    public event Action<EReceiverType, string> onInput;

    /// <summary>
    /// Read each time an event fires, so an override changes the tag of both events.
    /// </summary>
    public virtual EReceiverType Type { get { return EReceiverType.All; } }

    protected virtual void Awake()
    {
        input.onValueChanged.AddListener(x => onInput.SafeInvoke(Type, x));
        sendBtn.onClick.AddListener(() => onSend.SafeInvoke(Type, input.text));
    }

    public virtual void SetInputPlaceholder(string placeholderText = null)
    {
        var pt = input.placeholder as Text;
        if (pt != null)
        {
            // A null argument falls back to the localized default text; an empty string is kept as
            // given.
            pt.text = placeholderText ?? LocalizationManager.GetLocalizedString("screen.chat.input.placeholder.text");
        }
    }

    public void ClearInput()
    {
        input.text = string.Empty;
    }
}
