/*
 * Lets the editor create a GameSparksSettings asset from a menu entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = ("GameSparksSettings"), menuName= "GameSparks/Create settings")]
public sealed class CustomGameSparksSettings : GameSparksSettings 
{

}
