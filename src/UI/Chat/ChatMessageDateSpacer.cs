/*
 * A chat spacer that shows a date in the current culture's short date form.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChatMessageDateSpacer : ChatMessageSpacer
{
    [SerializeField]
    protected Text dateText;

    public virtual void Set(DateTime date)
    {
        dateText.text = date.ToShortDateString();
    }
}
