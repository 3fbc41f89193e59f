/*
 * Chat spacer that can display a text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextChatSpacer : ChatMessageSpacer {
	[SerializeField]
	protected Text spacerText;

	public virtual void Set(string text) {
		// Without a label assigned, the call does nothing.
		if(spacerText != null) {
			spacerText.text = text;
		}
	}
}
