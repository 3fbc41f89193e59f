/*
 * Chat limits embedded in Settings: an antispam delay that defaults to a shared constant, and
 * message lengths from 1 to 1024.
 */
using UnityEngine;

[System.Serializable]
public class IngameChatSettings
{
	[SerializeField]
	protected float antispamDelay = Constants.UI_CHAT_ANTISPAM_SECONDS;
	public float AntispamDelay { get { return antispamDelay; } }

	[SerializeField]
	protected int minMessageLength = 1;
	public int MinMessageLength { get { return minMessageLength; } }

	[SerializeField]
	protected int maxMessageLength = 1024;
	public int MaxMessageLength { get { return maxMessageLength; } }

}
