/*
 * The base component of chat spacers; it adds no behaviour of its own.
 */
using UnityEngine;

public class ChatMessageSpacer : MonoBehaviour
{
}
